/*
 * Applies a configurable chain of text transformations to the field's source text and returns the
 * outcome as one value. ParseSpecific runs the enabled steps in a fixed order: text replacement,
 * per-character replacement, line-break removal, blank-line removal, upper-casing, lower-casing,
 * then HTML-to-text conversion. Each step works on the output of the step before it.
 * CheckAndFixNullPropertiesSpecific turns null strings into empty ones, and the Length checks in
 * ParseSpecific rely on that.
 */
using HtmlAgilityPack;
using System;

namespace EmailParserBackend.Parsers
{
    #region FieldFlteringAndRemplacing
    [System.Serializable()]
    [System.Runtime.Serialization.DataContract()]
    public class FieldFilteringAndReplacing : Field
    {
        [System.Runtime.Serialization.DataMember()]
        public bool remove_blank_lines { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool remove_all_line_breaks { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool replace_the_following_text { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public string replace_the_following_text_text { get; set; } = "";

        [System.Runtime.Serialization.DataMember()]
        public string replace_the_following_text_with_this_text { get; set; } = "";

        /// <summary>
        /// When true, the search text is used as a .NET regular expression in Multiline mode, so ^
        /// and $ match at each line and the replacement may use group references such as $1. When
        /// false, the search text is replaced literally.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public bool replace_the_following_text_text_is_wildcard_expression { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool replace_any_of_the_following_characters { get; set; }

        /// <summary>
        /// Each character of this string is a separate target, not a sequence: "-/" with
        /// replacement "" turns "a-b/c" into "abc".
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        public string replace_any_of_the_following_characters_text { get; set; } = "";

        [System.Runtime.Serialization.DataMember()]
        public string replace_any_of_the_following_characters_with_this_text { get; set; } = "";

        [System.Runtime.Serialization.DataMember()]
        public bool uppercase_the_text { get; set; }

        [System.Runtime.Serialization.DataMember()]
        public bool lowercase_the_text { get; set; }

        #region GenericMethods
        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.replace_the_following_text_text == null) { this.replace_the_following_text_text = ""; }
            if (this.replace_the_following_text_with_this_text == null) { this.replace_the_following_text_with_this_text = ""; }
            if (this.replace_any_of_the_following_characters_text == null) { this.replace_any_of_the_following_characters_text = ""; }
            if (this.replace_any_of_the_following_characters_with_this_text == null) { this.replace_any_of_the_following_characters_with_this_text = ""; }
        }

        protected override FieldParsingResults ParseSpecific(string source_text)
        {
            // Initialize
            FieldParsingResults parsing_results = new FieldParsingResults();
            string text = source_text;

            // Each Filters and Replacements

            try
            {
                if (this.replace_the_following_text == true)
                {
                    // An empty search string is skipped because String.Replace throws on an empty
                    // old value.
                    if (this.replace_the_following_text_text.Length > 0)
                    {
                        if (this.replace_the_following_text_text_is_wildcard_expression == true)
                        {
                            text = System.Text.RegularExpressions.Regex.Replace(text, this.replace_the_following_text_text, this.replace_the_following_text_with_this_text, System.Text.RegularExpressions.RegexOptions.Multiline);
                        }
                        else
                        {
                            text = text.Replace(this.replace_the_following_text_text, this.replace_the_following_text_with_this_text);
                        }
                    }
                }

                if (this.replace_any_of_the_following_characters == true)
                {
                    if (this.replace_any_of_the_following_characters_text.Length > 0)
                    {
                        // Characters are replaced one after another on the running result, so
                        // replacement text that holds a later character is replaced again:
                        // characters "ab" with "bb" turn "a" into "bb" and then "bbbb".
                        foreach (char char_to_replace in this.replace_any_of_the_following_characters_text)
                        {
                            text = text.Replace(char_to_replace.ToString(), this.replace_any_of_the_following_characters_with_this_text);
                        }
                    }
                }

                if (this.remove_all_line_breaks == true)
                {
                    // CRLF is handled first so that it becomes one space rather than two.
                    text = text.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
                }

                if (this.remove_blank_lines == true)
                {
                    // Multiline makes ^ and $ match per line, so the first branch removes a
                    // whitespace-only line with its \n, and the second removes every \r anywhere.
                    // This runs after line-break removal, so when both flags are set no \n is left
                    // for it.
                    text = System.Text.RegularExpressions.Regex.Replace(text, "^\\s*$\\n|\\r", "", System.Text.RegularExpressions.RegexOptions.Multiline);
                }

                if (this.uppercase_the_text == true)
                {
                    text = text.ToUpper();
                }

                if (this.lowercase_the_text == true)
                {
                    // This runs after upper-casing, so when both flags are set the text ends up
                    // lower-case.
                    text = text.ToLower();
                }

                if (this.convert_html_to_plain_text == true)
                {
                    // The flag is inherited. Conversion is the last step, so the replacements
                    // above act on the raw markup.
                    HtmlToText html_to_text = new HtmlToText();
                    text = html_to_text.ConvertHtml(text);
                }
            }
            catch (Exception ex)
            {
                // A bad regular expression or any other failure gives an Error result with the
                // exception message and no value.
                parsing_results.result_type = FieldParsingResults.ResultType.Error;
                parsing_results.error_message = ex.Message;
                return parsing_results;
            }

            // Return the Results
            parsing_results.result_type = FieldParsingResults.ResultType.SingleMatch;
            parsing_results.field_values.Add(text);
            return parsing_results;
        }

        public override void ClearCachedPropertiesSpecific()
        {
        }
        #endregion
    }
    #endregion
}
