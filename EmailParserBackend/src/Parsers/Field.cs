/*
 * Abstract base of every field extraction step. Parse wraps the subclass's ParseSpecific: it
 * checks that the item may run, optionally strips line breaks or blank lines from the input, calls
 * ParseSpecific, then optionally trims each returned value and converts it from HTML to text. The
 * serialized settings say where the input comes from and how to treat it. field_values and
 * has_been_run are per-email state kept out of serialization and driven by Parser.Run. The
 * KnownType and XmlInclude lists let both serializers read and write a Field as any of the seven
 * listed subclasses.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace EmailParserBackend.Parsers
{
    [System.Serializable]
    [KnownType(typeof(FieldScript))]
    [KnownType(typeof(FieldFilteringAndReplacing))]
    [KnownType(typeof(FieldAttachmentReader))]
    [KnownType(typeof(FieldHTMLTag))]
    [KnownType(typeof(FieldEmpty))]
    [KnownType(typeof(FieldStartsWithContinuesUntil))]
    [KnownType(typeof(FieldRegExp))]
    [XmlInclude(typeof(FieldScript))]
    [XmlInclude(typeof(FieldFilteringAndReplacing))]
    [XmlInclude(typeof(FieldAttachmentReader))]
    [XmlInclude(typeof(FieldHTMLTag))]
    [XmlInclude(typeof(FieldEmpty))]
    [XmlInclude(typeof(FieldStartsWithContinuesUntil))]
    [XmlInclude(typeof(FieldRegExp))]
    [DataContract]
    abstract public class Field : Item
    {
        /// <summary>
        /// Name of the source this field parses. Parser.Run first looks for a field of that name on
        /// the email, then for a field of that name in the same parser.
        /// </summary>
        [DataMember]
        public string get_field_from { get; set; } = "";
        [DataMember]
        public string test_input_text { get; set; } = "";
        [DataMember]
        public string test_file_checksum;
        /// <summary>
        /// Values produced for the current email. Parser.Run clears this list at the start of each
        /// run and copies it onto the email at the end.
        /// </summary>
        [IgnoreDataMember, XmlIgnore]
        public List<string> field_values = new List<string>();
        /// <summary>
        /// Set by Parser.Run once this field has been parsed for the current email, and reset by
        /// ClearStateBetweenEmails.
        /// </summary>
        [IgnoreDataMember, XmlIgnore]
        public bool has_been_run;

        protected Field() { }

        [DataMember]
        public int belongs_to_the_parser_id { get; set; }
        [DataMember]
        public bool remove_line_breaks_from_input { get; set; }
        [DataMember]
        public bool remove_empty_lines { get; set; }
        [DataMember]
        public bool trim_output { get; set; }
        [DataMember]
        public bool convert_html_to_plain_text { get; set; }
        [DataMember]
        public bool has_multiple_values { get; set; }
        [DataMember]
        public bool ignore_case { get; set; }

        /// <summary>
        /// Replaces null strings and a null value list with empty ones, then lets the subclass do
        /// the same for its own members. Data contract deserialization does not run field
        /// initializers, so members can arrive null.
        /// </summary>
        protected override void CheckAndFixNullProperties()
        {
            if (field_values == null)
            {
                field_values = new List<string>();
            }
            if (name == null)
            {
                name = "";
            }
            if (get_field_from == null)
            {
                get_field_from = "";
            }
            if (test_input_text == null)
            {
                test_input_text = "";
            }
            CheckAndFixNullPropertiesSpecific();
        }
        abstract protected void CheckAndFixNullPropertiesSpecific();

        public FieldParsingResults Parse(string source_text)
        {
            try
            {
                // A refusal becomes an Error result carrying the exception's message, and
                // ParseSpecific is not reached.
                this.ThrowExceptionIfThisItemIsNotAuthorizedToRun();
            }
            catch (System.Exception ex)
            {
                return new FieldParsingResults
                { 
                    error_message = ex.Message,
                    result_type = FieldParsingResults.ResultType.Error
                };
            }

            string source_text_processed = source_text;

            // HTML tag and script fields get the raw text; the input clean-up below applies only
            // to the other field types.
            if(!(this is FieldHTMLTag) && !(this is FieldScript))
            {
                // CRLF pairs are replaced first so that each pair becomes a single space. For
                // example "a\r\nb" gives "a b", whereas replacing lone CR first would give "a  b".
                if (this.remove_line_breaks_from_input)
                {
                    // For some reason the text can contain different kinds of
                    // MS-DOS or Macintosh line break symbols, and we need to 
                    // remove all.
                    source_text_processed = source_text_processed
                        .Replace("\r\n", " ")
                        .Replace("\x0D", " ")
                        .Replace("\x0A", " ");
                }
                if (this.remove_empty_lines)
                {
                    // In multiline mode the pattern removes each whitespace-only line together
                    // with its LF, plus every CR anywhere. For example "a\r\n\r\nb" becomes
                    // "a\nb".
                    source_text_processed =
                        System.Text.RegularExpressions.Regex.Replace(source_text_processed, "^\\s*$\\n|\\r", "", System.Text.RegularExpressions.RegexOptions.Multiline);
                }
            }

            // Only this call sees the processed text. Its result object is what Parse returns,
            // with field_values possibly replaced below.
            FieldParsingResults parsing_results = ParseSpecific(source_text_processed);

            if (this.trim_output || this.convert_html_to_plain_text)
            {
                List<string> trimmed_field_values = new List<string>();
                foreach (string output in parsing_results.field_values)
                {
                    string ret = output;
                    if (this.trim_output)
                    {
                        // Only LF, CR, tab and space are stripped from both ends. Trimming runs
                        // before HTML conversion, so line breaks the conversion adds are kept.
                        ret = output.Trim(new char[] { '\n', '\r', '\t', ' ' });
                    }
                    if (this.convert_html_to_plain_text)
                    {
                        // A new converter is created for each value.
                        EmailParserBackend.Parsers.HtmlToText htt = new EmailParserBackend.Parsers.HtmlToText();
                        ret = htt.ConvertHtml(ret);
                    }
                    trimmed_field_values.Add(ret);
                }
                parsing_results.field_values = trimmed_field_values;
            }

            return parsing_results;
        }
        abstract protected FieldParsingResults ParseSpecific(string source_text);

        /// <summary>
        /// Field adds nothing of its own; clearing is left entirely to the subclass.
        /// </summary>
        public override void ClearCachedProperties()
        {
            ClearCachedPropertiesSpecific();
        }
        abstract public void ClearCachedPropertiesSpecific();

        public override void ClearStateBetweenEmails()
        {
            // field_values is not cleared here; Parser.Run clears it when the next run starts.
            this.has_been_run = false;
        }

        /// <summary>
        /// Fields are not linked in the item graph. Dependencies between fields go by name through
        /// get_field_from and are resolved by Parser.Run.
        /// </summary>
        public override List<Item> GetDirectDescendants()
        {
            List<Item> ret = new List<Item>();
            return ret;
        }

        public override List<Item> GetDirectAscendants()
        {
            List<Item> ret = new List<Item>();
            return ret;
        }
    }
}
