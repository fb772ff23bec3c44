/*
 * Extracts a field's values from text with a user-supplied regular expression and records where
 * each value sits in the text. ParseSpecific builds the pattern with Multiline, adds IgnoreCase
 * when ignore_case is set, and gives each match a 10-second timeout. Depending on
 * has_multiple_values, it then takes every match or only the first. For each match,
 * ExtractGroupsFromMatch returns the captures of the group named like the field, or else the whole
 * matched text, and ExtractTextCapturePositionsFrom returns the matching character ranges. Any
 * exception, including a match timeout, becomes an Error result carrying a message instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using EmailParserBackend.ScriptingInterface;

namespace EmailParserBackend.Parsers
{
    /// <summary>
    /// Of this class's own members, only expression is a DataMember.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class FieldRegExp : Field
    {
        /// <summary>
        /// The pattern applied to the text; it goes to Regex unchanged, so it uses .NET regular
        /// expression syntax.
        /// </summary>
        [DataMember()] public string expression { get; set; } = "";

        public FieldRegExp()
            : base()
        {

        }

        /// <summary>
        /// DataContract deserialization does not run property initializers, so a deserialized field
        /// can carry a null expression; this resets it to an empty string before Regex receives it.
        /// </summary>
        protected override void CheckAndFixNullPropertiesSpecific()
        {
            try
            {
                if (expression == null) expression = "";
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

                Regex expr;

                // Multiline makes ^ and $ match at each line break instead of only at the ends of
                // the text; the timeout raises RegexMatchTimeoutException when one match runs past
                // 10 seconds.
                if (ignore_case)
                {
                    expr = new Regex(expression, RegexOptions.IgnoreCase | RegexOptions.Multiline, new TimeSpan(0, 0, 10));
                }
                else
                {
                    expr = new Regex(expression, RegexOptions.Multiline, new TimeSpan(0, 0, 10));
                }

                if (has_multiple_values)
                {
                    // Each successful match adds its values and ranges in text order; one match
                    // can add several values when the named group captured more than once, e.g.
                    // inside a quantifier.
                    foreach (Match a_match in expr.Matches(source_text))
                    {
                        result.field_values.AddRange(ExtractGroupsFromMatch(expr, a_match));
                        result.field_values_text_ranges.AddRange(ExtractTextCapturePositionsFrom(a_match));
                    }

                    // The value count is tested rather than the match count, because a named group
                    // that took no part in any match adds no value at all.
                    if (result.field_values.Count == 0)
                    {
                        result.result_type = FieldParsingResults.ResultType.NoMatches;
                        return result;
                    }
                    else
                    {
                        result.result_type = FieldParsingResults.ResultType.MultipleMatches;
                        return result;
                    }
                }
                else
                {
                    // Only the first match is used; later occurrences in the text are ignored.
                    Match match_results = expr.Match(source_text);
                    result.field_values.AddRange(ExtractGroupsFromMatch(expr, match_results));
                    result.field_values_text_ranges.AddRange(ExtractTextCapturePositionsFrom(match_results));

                    // Success is tested as well because a failed match still yields one empty
                    // string from ExtractGroupsFromMatch, which would make the count 1 and report
                    // a SingleMatch.
                    if (!match_results.Success || result.field_values.Count == 0)
                    {
                        result.result_type = FieldParsingResults.ResultType.NoMatches;
                        return result;
                    }
                    else
                    {
                        result.result_type = FieldParsingResults.ResultType.SingleMatch;
                        return result;
                    }

                }
            }
            catch (Exception exc)
            {
                result.result_type = FieldParsingResults.ResultType.Error;
                // A timeout keeps the engine's message and adds a hint about backtracking; every
                // other exception keeps only its own message.
                if (exc is RegexMatchTimeoutException) result.error_message = exc.Message + "\r\nCustomized message: this error occurs when it takes more than 10 seconds to evaluate the regular expression, perhaps because your regular expression is doing excessive backtracking. (This is a known bug of regular expressions that you can find in nearly all regular expressions implementations.) Please adjust your expression so that it evaluates faster.";
                else result.error_message = exc.Message; // show the original exception message
            }

            return result;
        }
        /// <summary>
        /// Returns the values one match contributes: every capture of the field-named group when
        /// the pattern has such a group, otherwise the whole matched text. A failed match returns a
        /// single empty string. An exception inside ends the method with whatever was collected so
        /// far.
        /// </summary>
        private List<String> ExtractGroupsFromMatch(Regex regular_expression, Match match_text)
        {
            List<String> values = new List<String>();

            try
            {
                if (match_text.Success == true)
                {
                    if (regular_expression.GetGroupNames().ToList().Exists(IsGroupIdentifierString) == true)
                    {
                        if (match_text.Groups[name] != null)
                        {
                            foreach (Capture capt in match_text.Groups[name].Captures)
                            {
                                values.Add(capt.Value);
                            }
                        }
                        else
                        {
                            values.Add("");
                        }
                    }
                    else // the automatic group : also add all the individual captures 
                    {
                        // A Match's own Captures holds the single capture of the whole match, so
                        // this adds exactly the matched text.
                        foreach (Capture capt in match_text.Captures)
                        {
                            values.Add(capt.Value);
                        }
                    }
                }
                else
                {
                    // This placeholder is why callers must check Success, not only the list's
                    // count.
                    values.Add("");
                }
            }
            catch
            {
            }

            return values;
        }
        /// <summary>
        /// Returns the half-open range of each value a match contributed, e.g. a capture at index 5
        /// of length 3 gives 5 to 8. Named-group captures are used when that group captured text;
        /// otherwise the range of the whole match is used. A failed match gives an empty list.
        /// </summary>
        private List<FieldParsingResults.TextRange> ExtractTextCapturePositionsFrom(Match match_text)
        {
            List<FieldParsingResults.TextRange> result = new List<FieldParsingResults.TextRange>();

            try
            {
                if (match_text.Success == true)
                {
                    if (match_text.Groups[name] != null)
                    {
                        // Group.Length is the length of the group's last capture, so an unmatched
                        // group or an empty last capture falls through to the whole-match range
                        // below.
                        if (match_text.Groups[name].Length > 0)
                        {
                            foreach (Capture capt in match_text.Groups[name].Captures)
                            {
                                result.Add(new FieldParsingResults.TextRange(capt.Index, capt.Index + capt.Length));
                            }

                            return result; // return here: so that the position won't be captured twice           
                        }
                    }
                }

                if (match_text.Success == true)
                {
                    foreach (Capture capt in match_text.Captures)
                    {
                        result.Add(new FieldParsingResults.TextRange(capt.Index, capt.Index + capt.Length));
                    }
                }
            }
            catch
            {
            }
            return result;
        }
        /// <summary>
        /// Nothing is cached: the Regex is built again on every ParseSpecific call.
        /// </summary>
        public override void ClearCachedPropertiesSpecific()
        {

            // actually there are no cached properties
        }

        /// <summary>
        /// Predicate for List.Exists over the pattern's group names, compared ignoring case under
        /// the invariant culture; numbered groups appear in that list as digit strings such as "0".
        /// </summary>
        private bool IsGroupIdentifierString(string group_identifier)
        {
            if (group_identifier.Equals(name, StringComparison.InvariantCultureIgnoreCase))
            {
                return true; // the regular expression has the desired regular expression group identifier
            }

            return false; // not found
        }
    }
}
