using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EmailParserBackend.Static;

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionStaticFields : Action
    {
        public ActionStaticFields()
        {
            this.field_names = new List<string>();
            this.field_values = new List<string>();
        }

        [DataMember]
        public List<String> field_names { get; set; }

        [DataMember]
        public List<String> field_values { get; set; }

        [DataMember]
        public Boolean replace_existing_fields { get; set; }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            //DATA
            if (this.field_names == null) this.field_names = new List<string>();
            if (this.field_values == null) this.field_values = new List<string>();
        }

        protected override bool RunSpecific()
        {
            //VALIDATE SETTINGS

            if (this.field_names.Count == 0)
            {
                //PROBLEM WITH YOUR SETTINGS
                OutputHandler.SendMessage("You have not selected any fields in the settings of this action: (Static Fields)", OutputHandler.MessageType.error);
                return false;
            }

            //HANDLE FIELDS
            FieldValueList fieldValueList = new FieldValueList();

            //CLEAR EXISTING FIELDS IF REQUESTED
            if (this.replace_existing_fields == true)
            {
                foreach (String name in this.field_names)
                {
                    EmailProcessor.email_being_processed.fields.RemoveField(name);
                }
            }

            for (Int32 i = 0; i < field_names.Count; i++)
            {
                if (field_names[i] != null)
                {
                    if (field_values[i] == null)
                    {
                        fieldValueList.AddValue(field_names[i], ""); //there is no value, but field name was there, well, add it nonetheless
                        EmailProcessor.email_being_processed.fields.AddValue(field_names[i], ""); //and add it to the processed email - so that it's going to be used in this context, if need be
                        continue;
                    }

                    String processedValue = ReplacePlaceHoldersWithFieldValues(field_values[i], EmailProcessor.email_being_processed.fields);
                    fieldValueList.AddValue(field_names[i], processedValue);
                    EmailProcessor.email_being_processed.fields.AddValue(field_names[i], processedValue); //and add it to the processed email - so that it's going to be used in this context, if need be
                }
            }

            //SHOW IN STATS VIEW THE PARSED VALUES
            OutputHandler.SendMessage("Static fields added after filling placeholders with existing fields:", OutputHandler.MessageType.general);
            OutputHandler.SendMessage("", OutputHandler.MessageType.table_extracted_fields, fieldValueList, null, EmailProcessor.email_being_processed, -1);

            return true;
        }

        public override List<String> ActionGetAddedFields()
        {
            List<String> FieldNames = new List<String>();

            foreach (String name in this.field_names)
            {
                if (FieldNames.Exists(J => J.Equals(name)) == true)
                {
                }
                else
                {
                    FieldNames.Add(name);
                }
            }

            return FieldNames;
        }

        public override void ClearCachedPropertiesSpecific()
        {
            //NOOPE
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
            //NOOPE
        }
    }
}
