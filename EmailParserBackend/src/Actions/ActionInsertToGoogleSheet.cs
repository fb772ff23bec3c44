/*
 * Appends the email's field values to a sheet of a Google spreadsheet, with one column per field
 * named in columns and one row per value index. The rows are built in memory from the fields of
 * the email being processed. GoogleClient, authorized for email_address, sends them in one call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EmailParserBackend.Google;
using EmailParserBackend.Static;

namespace EmailParserBackend.Actions
{
    /// <summary>
    /// Appends the values of the columns' fields as rows (the rows the CSV action writes) to the sheet sheet_name
    /// of the Google spreadsheet google_drive_file_id, with the token that email_address granted.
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
            // A missing spreadsheet or an empty column list throws, and Action.Run turns that into
            // a failure.
            if (string.IsNullOrWhiteSpace(this.google_drive_file_id))
                throw new Exception("No Google spreadsheet chosen");
            if (this.columns.Count == 0)
                throw new Exception("No columns selected");
            FieldValueList fields = EmailProcessor.email_being_processed.fields;
            // The number of rows follows the field with the most values, and shorter fields are
            // padded with empty strings. For example, columns A (x, y) and B (z) give the rows [x,
            // z] and [y, ""]. If no column has a value, zero rows are sent.
            int row_count = this.columns.Max(column => fields.GetValues(column).Count());
            var rows = Enumerable.Range(0, row_count)
                .Select(row => this.columns.Select(column => fields.GetValues(column).ElementAtOrDefault(row) ?? "").ToList()).ToList();
            string sheet = string.IsNullOrWhiteSpace(this.sheet_name) ? "Sheet1" : this.sheet_name;
            OutputHandler.SendMessage("Appending " + rows.Count + " row(s) to the sheet " + sheet + " of the Google spreadsheet " + this.google_drive_file_name, OutputHandler.MessageType.general);
            new GoogleClient(OAuthServiceType.GoogleSheets, this.email_address).AppendRowsToSheet(this.google_drive_file_id, sheet, rows);
            return true;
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
