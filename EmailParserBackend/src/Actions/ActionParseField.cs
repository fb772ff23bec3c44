using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using EmailParserBackend.Parsers;
using EmailParserBackend.Static;

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionParseField : Action
    {
        [DataMember]
        public Field field { get; set; }

        public ActionParseField()
        {
        }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.field == null)
            {
                this.field = new Parsers.FieldEmpty();
            }
        }

        protected override bool RunSpecific()
        {
            try
            {
                if (this.field == null)
                {
                    return true;
                }
                if (this.field.field_values == null)
                {
                    this.field.field_values = new List<string>();
                }

                if (EmailProcessor.email_being_processed.fields.ContainsFieldName(this.field.get_field_from))
                {
                    foreach (string search_text in EmailProcessor.email_being_processed.fields.GetValues(this.field.get_field_from))
                    {
                        FieldParsingResults fpr = this.field.Parse(search_text);
                        if (fpr.result_type == FieldParsingResults.ResultType.Error)
                        {
                            OutputHandler.SendMessage($"Parsing error processing field {this.field.name}", OutputHandler.MessageType.error);
                            string[] lines = fpr.error_message.Split("\r\n".ToCharArray());
                            foreach (string line in lines)
                            {
                                OutputHandler.SendMessage(line, OutputHandler.MessageType.error);
                            }
                            return false;
                        }
                        this.field.field_values.AddRange(fpr.field_values);
                    }
                    this.field.has_been_run = true;
                }

                if (this.field.field_values.Count > 0)
                {
                    FieldValueList rows = new FieldValueList();
                    foreach (string value in this.field.field_values)
                    {
                        rows.AddValue(this.field.name, value);
                    }
                    OutputHandler.SendMessage("Setting field values as follows:", OutputHandler.MessageType.general);
                    OutputHandler.SendMessage("", OutputHandler.MessageType.table_extracted_fields, rows, email_to_show: EmailProcessor.email_being_processed); // the value we want is on the table, not the main text section of the message.
                }
                else
                {
                    OutputHandler.SendMessage("Field values were not set after parsing the source field, either because it was blank or because the filters removed it all.", OutputHandler.MessageType.general);

                }

                // we always want to set the field, even when there are no values
                EmailProcessor.email_being_processed.fields.SetValues(this.field.name, this.field.field_values);

                return true;
            }
            catch
            {
                throw;
            }
        }

        public override List<string> ActionGetAddedFields()
        {
            List<string> fields_that_will_be_added = new List<string>();

            // this is used for checking that required fields have been set before
            // running (certain actions, like parsing a specific field value or looking
            // thru the email for a list of values, add a specific field; so if
            // these field parsing/extraction actions occur before an action that
            // requires those fields, the program knows the requirement has been
            // satisified).

            if (this.field.name.Trim().Length>0)
            {
                fields_that_will_be_added.Add(this.field.name);
            }

            return fields_that_will_be_added;
        }

        public override void ClearCachedPropertiesSpecific()
        {
            //nothing added
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
            if (this.field != null)
            {
                if (this.field.field_values != null)
                {
                    this.field.field_values = null;
                }
            }
        }

    }
}
