using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EmailParserBackend.Actions
{
    /// <summary>
    /// Appends the values of the columns' fields as rows to a sheet of a Google spreadsheet. This holds
    /// the action's settings; writing the rows is not part of this build yet.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ActionInsertToGoogleSheet : Action
    {
        [DataMember] public List<String> columns { get; set; } = new List<String>();
        [DataMember] public String email_address { get; set; } = "";
        [DataMember] public String google_drive_file_id { get; set; } = "";
        [DataMember] public String google_drive_file_name { get; set; } = "";
        [DataMember] public String sheet_name { get; set; } = "";

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.columns == null) this.columns = new List<String>();
            if (this.email_address == null) this.email_address = "";
            if (this.google_drive_file_id == null) this.google_drive_file_id = "";
            if (this.google_drive_file_name == null) this.google_drive_file_name = "";
            if (this.sheet_name == null) this.sheet_name = "";
        }

        protected override bool RunSpecific()
        {
            throw new NotSupportedException("Inserting into a Google sheet is not available in this build");
        }

        public override List<String> ActionGetAddedFields()
        {
            return new List<String>();
        }

        public override void ClearCachedPropertiesSpecific()
        {
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
        }
    }
}
