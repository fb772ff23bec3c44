namespace EmailParserBackend
{
    /// <summary>Names of the fields that Email(...) stores for every email.</summary>
    public static class ExtractedFieldNames
    {
        public const string uid = "Message_ID";
        public const string raw_from = "Return_Path";
        public const string subject = "Subject";
        public const string processing_started_at = "processing_started_at";
    }

    public static class Constants
    {
        /// <summary>The field that holds the uid an email has in its source's inbox.</summary>
        public const string EMAIL_FIELD_NAME_FOR_INBOX_UID = ExtractedFieldNames.uid;
    }

    public static class Exceptions
    {
        public const string ep_feature_is_not_supported = "This feature is not supported by this email source.";
    }
}
