/*
 * Extracts the text between a start delimiter and the next end delimiter after it, for one
 * occurrence or for many. Each delimiter is described by a DelimiterType with its text or line and
 * character position. FindNextDelimPos turns that into a half-open character range found from a
 * given offset, or null. ParseSpecific cuts the value between the delimiters, or across both when
 * include_delimiters_in_result is set, then optionally trims it and converts it from HTML. In
 * multiple mode, each search restarts where the previous end delimiter ended.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using EmailParserBackend.ScriptingInterface;

namespace EmailParserBackend.Parsers
{
    [Serializable]
    [DataContract()]
    public class FieldStartsWithContinuesUntil : Field
    {
        /// <summary>
        /// Either this or has_multiple_values switches ParseSpecific to the repeated search.
        /// </summary>
        [DataMember()] public Boolean this_field_may_appear_multiple_times_in_the_same_email { get; set; } = false;
        [DataMember()] public Boolean convert_field_value_from_HTML_to_plain_text { get; set; } = false;
        [DataMember()] public Boolean include_delimiters_in_result { get; set; } = false;
        [DataMember()] public DelimiterType start_delimiter_type { get; set; } = DelimiterType.text;
        [DataMember()] public string start_delimiter { get; set; } = "";
        /// <summary>
        /// Line and character positions are 1-based and used only by specific_position delimiters;
        /// zero is raised to 1, while a negative value makes the delimiter an empty range at the
        /// search offset.
        /// </summary>
        [DataMember()] public int start_line_pos { get; set; } = 1;
        [DataMember()] public int start_char_pos { get; set; } = 1;
        /// <summary>
        /// By default a value runs to the end of its line.
        /// </summary>
        [DataMember()] public DelimiterType end_delimiter_type { get; set; } = DelimiterType.end_of_line;
        [DataMember()] public string end_delimiter { get; set; } = "";
        [DataMember()] public int end_line_pos { get; set; } = 1;
        [DataMember()] public int end_char_pos { get; set; } = 1;

        public FieldStartsWithContinuesUntil()
            : base()
        {

        }

        /// <summary>
        /// none and bydefault have no branch in FindNextDelimPos, so a delimiter of either type is
        /// never found and the field yields no value.
        /// </summary>
        public enum DelimiterType { regular_expression, wildcard_expression, text, any_of_these_chars, end_of_line, end_of_text, none, bydefault, specific_position };

        /// <summary>
        /// Line and character pair returned by FoundLineCharPosInString.
        /// </summary>
        private class wishedPosition
        {
            public int line;
            public int character;
        }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            try
            {
                // A null delimiter would make IndexOf, Regex or the Length read throw, so
                // deserialized nulls become empty strings.
                if (this.start_delimiter == null) this.start_delimiter = "";
                if (this.end_delimiter == null) this.end_delimiter = "";
            }
            catch
            {
                throw;
            }
        }

        protected override FieldParsingResults ParseSpecific(string source_text)
        {

            FieldParsingResults result = new FieldParsingResults();

            try
            {

                if (this.has_multiple_values == false && this.this_field_may_appear_multiple_times_in_the_same_email == false)
                {
                    // Single mode uses only the first start delimiter in the text and the first
                    // end delimiter after it; if either is missing, the result is returned as it
                    // was created.
                    FieldParsingResults.TextRange start_delim_position_range = FindNextDelimPos(0, this.start_delimiter, this.start_line_pos, this.start_char_pos, this.start_delimiter_type, source_text);
                    if (start_delim_position_range == null)
                    {
                        return result;
                    }

                    // The end search begins where the start delimiter ends, so the two ranges
                    // never overlap.
                    FieldParsingResults.TextRange end_delim_position_range = FindNextDelimPos(start_delim_position_range.offset_end_position, this.end_delimiter, this.end_line_pos, this.end_char_pos, this.end_delimiter_type, source_text);
                    if (end_delim_position_range == null)
                    {
                        return result;
                    }

                    // E.g. "Name: Bob\r\n" with start text "Name: " (0 to 6) and end_of_line (9 to
                    // 9): without delimiters the value starts at 6 with length 3, giving "Bob";
                    // with delimiters it spans 0 to 9, giving "Name: Bob".
                    int value_start = this.include_delimiters_in_result ? start_delim_position_range.offset_start_position : start_delim_position_range.offset_end_position;
                    int length_of_value = (this.include_delimiters_in_result ? end_delim_position_range.offset_end_position : end_delim_position_range.offset_start_position) - value_start;
                    // Clamped so Substring never receives a negative length.
                    if (length_of_value < 0)
                    {
                        length_of_value = 0;
                    }

                    string value = source_text.Substring(value_start, length_of_value);

                    // Length is tested before trimming, so a whitespace-only value still counts as
                    // a match and is stored as an empty string when trim_output is set.
                    if (value.Length > 0)
                    {
                        // add the results
                        if (this.trim_output == true) result.field_values.Add(value.Trim(new[] { '\r', '\n', '\t', ' ' }));
                        else result.field_values.Add(value);

                        result.result_type = FieldParsingResults.ResultType.SingleMatch;
                        // The recorded range is the untrimmed span in source_text.
                        result.field_values_text_ranges.Add(new FieldParsingResults.TextRange()
                        {
                            offset_start_position = value_start,
                            offset_end_position = value_start + length_of_value
                        });
                    }
                    else
                    {
                        result.result_type = FieldParsingResults.ResultType.NoMatches;
                    }
                }
                else
                { // this field must appear multiple times in the email

                    // there_are_more becomes true when a start or end delimiter is missing, and
                    // that ends the loop.
                    int offset = 0;
                    bool there_are_more = false;
                    int counter = 0;
                    // The loop runs at most 10000 times, which also caps the number of values at
                    // 10000.
                    do
                    {
                        counter++;
                        there_are_more = false;
                        FieldParsingResults.TextRange start_delim_position_range = FindNextDelimPos(offset, this.start_delimiter, this.start_line_pos, this.start_char_pos, this.start_delimiter_type, source_text);

                        if (start_delim_position_range == null) there_are_more = true;

                        FieldParsingResults.TextRange end_delim_position_range = null;
                        if (start_delim_position_range != null)
                        {
                            end_delim_position_range = FindNextDelimPos(start_delim_position_range.offset_end_position, this.end_delimiter, this.end_line_pos, this.end_char_pos, this.end_delimiter_type, source_text);
                        }
                        if (end_delim_position_range == null) there_are_more = true;

                        if (there_are_more == false)
                        {

                            // The next search starts where this end delimiter ends; for a
                            // zero-width end such as end_of_line, that is the line break itself.
                            offset = end_delim_position_range.offset_end_position;

                            // calculate the length
                            int value_start = this.include_delimiters_in_result ? start_delim_position_range.offset_start_position : start_delim_position_range.offset_end_position;
                            int length_of_value = (this.include_delimiters_in_result ? end_delim_position_range.offset_end_position : end_delim_position_range.offset_start_position) - value_start;
                            if (length_of_value < 0)
                            {
                                length_of_value = 0;
                            }

                            string value = source_text.Substring(value_start, length_of_value);

                            // Empty values are skipped, but the loop continues with the next
                            // occurrence.
                            if (value.Length > 0)
                            {
                                if (this.trim_output == true) result.field_values.Add(value.Trim(new[] { '\r', '\n', '\t', ' ' }));
                                else result.field_values.Add(value);

                                result.field_values_text_ranges.Add(new FieldParsingResults.TextRange()
                                {
                                    offset_start_position = value_start,
                                    offset_end_position = value_start + length_of_value
                                });
                            }
                        }
                    } while (there_are_more == false && counter < 10000);

                    if (result.field_values.Count > 0)
                        result.result_type = FieldParsingResults.ResultType.MultipleMatches;
                    else
                        result.result_type = FieldParsingResults.ResultType.NoMatches;
                }
            }
            catch (Exception exc)
            {
                // Values found before the exception stay in field_values.
                result.result_type = FieldParsingResults.ResultType.Error;
                result.error_message = "There was an exception extracting the text for this field: " + exc.Message;
            }

            // Runs after the catch, so it also converts values kept from a failed parse; text
            // ranges are not adjusted to the converted values.
            if (this.convert_field_value_from_HTML_to_plain_text)
                result.field_values = result.field_values.Select(value => new HtmlToText().ConvertHtml(value)).ToList();

            return result;
        }

        /// <summary>
        /// Finds the delimiter at or after offset and returns its half-open range, e.g. "ab;c"
        /// searched from 0 for any_of_these_chars ";" gives 2 to 3. Zero-width ranges mark a
        /// position rather than text. Returns null when the delimiter is not found or its type has
        /// no branch.
        /// </summary>
        private FieldParsingResults.TextRange FindNextDelimPos(int offset, string user_specified_text, int user_specified_line, int user_specified_character, DelimiterType delim_type, string source_text)
        {

            FieldParsingResults.TextRange result = new FieldParsingResults.TextRange();

            // search the delimiter in the portion of text after the offset
            switch (delim_type)
            {

                case DelimiterType.any_of_these_chars:
                    // An empty character set never matches, so such a delimiter is never found.
                    var any_of_the_chars = new char[user_specified_text.Length];
                    {
                        int i = 0;
                        foreach (var each_char in user_specified_text)
                        any_of_the_chars[i++] = each_char;
                    }
                    result.offset_start_position = source_text.IndexOfAny(any_of_the_chars, offset);
                    result.offset_end_position = result.offset_start_position + 1;

                    if (result.offset_start_position < 0) return null;
                    return result;
                case DelimiterType.end_of_line:
                    char[] delims = new char[2];
                    delims[0] = '\r';
                    delims[1] = '\n';
                    try
                    {
                        // The search starts one past offset, so a break sitting exactly at offset
                        // is skipped: start "Name:" ending at the "\r" of "Name:\r\n" leads to the
                        // "\n", giving the value "\r". A start index past the text's end throws
                        // and counts as not found.
                        result.offset_start_position = source_text.IndexOfAny(delims, offset + 1);
                    }
                    catch
                    {
                        return null;
                    }

                    // not found
                    if (result.offset_start_position < 0)
                    {
                        // A last line without a break ends at the end of the text.
                        result.offset_start_position = source_text.Length; // end of email 
                        result.offset_end_position = source_text.Length;
                        return result;
                    }

                    // The range is zero-width at the break, so the break stays out of the value
                    // even with include_delimiters_in_result.
                    result.offset_end_position = result.offset_start_position;
                    return result;
                case DelimiterType.end_of_text:
                    // Zero-width at the end, so the value runs to the end of the text.
                    result.offset_start_position = source_text.Length; // end of email 
                    result.offset_end_position = source_text.Length;
                    return result;
                case DelimiterType.regular_expression:
                    Regex expr;
                    if (this.ignore_case == true)
                    {
                        // 15-second timeout per match; reading Count below evaluates every match
                        // after offset, although only the first is used.
                        expr = new Regex(user_specified_text, RegexOptions.IgnoreCase | RegexOptions.Multiline, new TimeSpan(0, 0, 15));
                    }
                    else
                    {
                        expr = new Regex(user_specified_text, RegexOptions.Multiline, new TimeSpan(0, 0, 15));
                    }

                    MatchCollection matches = expr.Matches(source_text, offset);
                    if (matches.Count == 0) return null;
                    result.offset_start_position = matches[0].Index;
                    result.offset_end_position = result.offset_start_position + matches[0].Length;
                    return result;
                case DelimiterType.text:
                    // find "user_specified_text"
                    if (this.ignore_case == true)
                    {
                        // Invariant-culture comparison when ignoring case; the overload in the
                        // else branch compares with the current culture.
                        result.offset_start_position = source_text.IndexOf(user_specified_text, offset, StringComparison.InvariantCultureIgnoreCase);
                    }
                    else
                    {
                        result.offset_start_position = source_text.IndexOf(user_specified_text, offset);
                    }

                    // string not found
                    if (result.offset_start_position < 0)
                    {
                        return null;
                    }

                    // string found
                    result.offset_end_position = result.offset_start_position + user_specified_text.Length;
                    return result;
                case DelimiterType.wildcard_expression:
                    // E.g. "ID?-*;" is escaped to "ID\?-\*;" and becomes "ID.-.*?;", so * matches
                    // as few characters as possible and ? exactly one. Unlike the
                    // regular_expression branch, this Regex has no timeout.
                    string wildcard_translated_to_regular_expression = Regex.Escape(user_specified_text).Replace(@"\*", ".*?").Replace(@"\?", ".");
                    Regex expr_wildcard;
                    if (this.ignore_case == true)
                    {
                        expr_wildcard = new Regex(wildcard_translated_to_regular_expression, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                    }
                    else
                    {
                        expr_wildcard = new Regex(wildcard_translated_to_regular_expression, RegexOptions.Multiline);
                    }
                    MatchCollection matches_wildcard = expr_wildcard.Matches(source_text, offset);
                    if (matches_wildcard.Count == 0) return null;
                    result.offset_start_position = matches_wildcard[0].Index;
                    result.offset_end_position = result.offset_start_position + matches_wildcard[0].Length;
                    return result;
                case DelimiterType.specific_position:
                    // A negative line or character makes the delimiter an empty range right at
                    // offset, so the value starts or ends at the search position.
                    if ((user_specified_line < 0) || (user_specified_character < 0))
                    {
                        result.offset_start_position = offset;
                        result.offset_end_position = offset;
                        return result;
                    }

                    int line_for_c_string = user_specified_line < 1 ? 1 : user_specified_line;
                    int character_for_c_string = user_specified_character < 1 ? 1 : user_specified_character;
                    if (offset > source_text.Length)
                    {
                        result.offset_start_position = source_text.Length;
                        result.offset_end_position = source_text.Length;
                    }

                    // The position is computed over the whole text, not relative to offset.
                    int expected_offset = FoundCharPosInString(line_for_c_string, character_for_c_string, source_text);

                    // A position before offset counts as not found, e.g. an end position on an
                    // earlier line than the start delimiter.
                    if ((expected_offset >= 0) && (offset <= expected_offset))
                    {
                        result.offset_start_position = expected_offset;
                        result.offset_end_position = expected_offset;

                        return result;
                    }
                    else
                    {
                        return null;
                    }

                default:
                    return null;
            }

        } 

        private Int32 FoundCharPosInString(Int32 wished_line, Int32 wished_char_offset, string in_string)
        {
            Int32 line_offset = wished_line;
            // length is the last valid index, and every bound check below compares against it, so
            // the result never exceeds that index.
            var length = in_string.Length - 1;
            Int32 count = 0;

            // A line below 1 or a negative character gives offset 0.
            if ((wished_line <= 0) || (wished_char_offset < 0)) return 0;

            //Line loop
            while (line_offset > 1)
            {
                if (count >= length) return count;

                if ((in_string[count] == '\r') || (in_string[count] == '\n'))
                {
                    // Skips the second character of a two-character break so it is not counted as
                    // another line.
                    if ((in_string[count] == '\r') && ((count + 1) < length) && (in_string[count + 1] == '\n')) count++;
                    else if ((in_string[count] == '\n') && ((count + 1) < length) && (in_string[count + 1] == '\r')) count++;

                    line_offset--;

                    if (count >= length) return count;
                }
                count++;
            }
            //char loop
            for (Int32 j = wished_char_offset - 1; j > 0; j--, count++)
            {
                if (count >= length) return count;
                // A column past the end of its line lands on that line's break.
                if (in_string[count] == '\r') break;
                if (in_string[count] == '\n') break;
            }

            return count;
        }

        /// <summary>
        /// Function created for testing purpose : to find line and char pos in string from position
        /// </summary>
        /// <param name="in_pos">Pos in string</param>
        /// <param name="in_string">String to search</param>
        /// <returns>Line and char pos, -1 if not found</returns>
        private wishedPosition FoundLineCharPosInString(Int32 in_pos, string in_string)
        {
            wishedPosition result = new wishedPosition();
            var length = in_string.Length - 1;

            if ((in_pos > (in_string.Length - 1)) || (in_pos < 0))
            {
                result.line = -1;
                result.character = -1;
            }

            result.line = 1;
            result.character = 1;
            for (Int32 i = 0; i < in_pos; i++)
            {
                if (i > length)
                {
                    result.line = -1;
                    result.character = -1;
                    return result;
                }

                if (in_string[i] == '\r')
                {
                    result.line++;
                    result.character = 1;
                }
                else
                {
                    result.character++;
                }
            }
            return result;
        }

        /// <summary>
        /// Nothing is cached; delimiters are searched again on every parse.
        /// </summary>
        public override void ClearCachedPropertiesSpecific()
        {

            // actually there are no cached properties

        }
    }
}
