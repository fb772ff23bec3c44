/*
 * Names of the fields a field can capture its text from. Where the backend's Email stores the
 * value, the name is the one it stores it under (Email's constructor: "Subject", "To",
 * "Return_Path", "Received_date", "SendMailBee_Body_Html", "SendMailBee_Body_Plain",
 * "Attachments_filenames"). The others name no field of the email; the backend then reads the
 * value of an earlier field of the same parser with that name.
 */
namespace EmailParserUI.Tabs.Fields
{
    public static class Constants
    {
        public const string FIELD_SUBJECT = "Subject";
        public const string FIELD_TO = "To";
        public const string FIELD_FROM = "Return_Path";
        public const string FIELD_RECEIVED_TIMESTAMP_UTC = "Received_date";
        public const string FIELD_RECEIVED_TIMESTAMP_UTC_ISO = "Received_date_ISO";
        public const string FIELD_BODY_HTML = "SendMailBee_Body_Html";
        public const string FIELD_BODY_PLAIN_TEXT = "SendMailBee_Body_Plain";
        public const string FIELD_ATTACHMENT_ARRAY = "Attachments_filenames";
        public const string FIELD_RESULTS = "Results";
        public const string FIELD_FORMAT = "Format";
        public const string FIELD_COMMAND = "Command";
    }
}
