/*
 * A field type that extracts nothing. ParseSpecific returns an error message, but result_type
 * stays at its default NoMatches and no values are added.
 */
using System.Runtime.Serialization;

namespace EmailParserBackend.Parsers
{
    [System.Serializable]
    [DataContract]
    public class FieldEmpty : Field
    {
        public FieldEmpty() : base()
        {
        }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
        }

        protected override FieldParsingResults ParseSpecific(string source_text)
        {
            return new FieldParsingResults { error_message = "Expected field type violation." };
        }

        public override void ClearCachedPropertiesSpecific()
        {
        }
    }
}
