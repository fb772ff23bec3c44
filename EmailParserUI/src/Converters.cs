/*
 * Two one-way WPF value converters turn back-end objects into display text. FieldToDescription
 * tests the runtime type of the bound value against each field-rule type in turn and builds a
 * one-line summary from that rule's settings. GetEPItemName does the same for mailboxes, filters,
 * parsers, fields and actions, and returns the item's own name or a fixed label when the name is
 * null or empty. Neither converter turns text back into an object.
 */
using System;
using System.Linq;
using System.Windows.Data;
using EmailParserUI.Backend;

namespace EmailParserUI {
    /// <summary>
    /// Rule types are checked in the order written, and the first match returns at once; a value
    /// that matches none ends with an empty string.
    /// </summary>
    public class FieldToDescription : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            string r = "";
            if (value is FieldEmpty) return "Empty";
            if (value is FieldStartsWithContinuesUntil) {
                FieldStartsWithContinuesUntil f = value as FieldStartsWithContinuesUntil;
                // Only the sources "Title" and "Body" are shown exactly as stored; any other
                // source name gets a '#' appended inside the quotes.
                if (f.field_from.Equals("Title") || f.field_from.Equals("Body")) {
                    r = "Copy '" + f.field_from + "' (";
                } else {
                    r = "Copy '" + f.field_from + "#' (";
                }

                // Maps the start delimiter to a phrase. Both bydefault and none read "bof". For
                // regular expression, text and wildcard, a delimiter that is blank after trimming
                // drops the quoted part, so a text delimiter of "  " shows just "text".
                switch (f.start_delimiter_type) {
                    case FieldStartsWithContinuesUntil.DelimiterType.any_of_these_chars: r = r + "any of the following chars"; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.bydefault: r = r + "bof"; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.end_of_line: r = r + "eol"; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.none: r = r + "bof"; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.regular_expression:
                        if (f.start_delimiter.Trim().Length == 0) r += "regular expression"; else r += "regular expression '" + f.start_delimiter + "'"; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.specific_position:
                        r += "position: line " + f.start_line_pos + " char " + f.start_char_pos + ""; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.text:
                        if (f.start_delimiter.Trim().Length == 0) r += "text"; else r += "text '" + f.start_delimiter + "'"; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.wildcard_expression:
                        if (f.start_delimiter.Trim().Length == 0) r += "wildcard expression"; else r += "wildcard expression '" + f.start_delimiter + "'"; break;
                }

                // The end delimiter follows " - ". Unlike the start, the delimiter text is always
                // quoted even when blank, and bydefault and none both read "eof". For example,
                // source "Body", start text "Dear" and end end_of_line give "Copy 'Body' (text
                // 'Dear' - eol".
                switch (f.end_delimiter_type) {
                    case FieldStartsWithContinuesUntil.DelimiterType.any_of_these_chars: r = r + " - any of the following chars: " + f.end_delimiter; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.bydefault: r += " - eof"; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.end_of_line: r += " - eol"; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.none: r += " - eof"; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.regular_expression:
                        r = r + " - regular expression '" + f.end_delimiter + "'"; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.specific_position:
                        r += " - position: line " + f.end_line_pos + " char " + f.end_char_pos + ""; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.text:
                        r = r + " - text '" + f.end_delimiter + "'"; break;
                    case FieldStartsWithContinuesUntil.DelimiterType.wildcard_expression:
                        r = r + " - wildcard expression '" + f.end_delimiter + "'"; break;
                    default: break;
                }

                return r;
            }

            if (value is FieldFilteringAndReplacing) {
                FieldFilteringAndReplacing f = value as FieldFilteringAndReplacing;
                // The empty string is returned only when every option is off; the upper and lower
                // case flags are tested together in one condition.
                if (f.remove_blank_lines == false) {
                    if (f.remove_all_line_breaks == false) {
                        if (f.replace_the_following_text == false) {
                            if (f.replace_any_of_the_following_characters == false) {
                                if (f.uppercase_the_text == false && f.lowercase_the_text == false) {
                                    if (f.trim_output == false) {
                                        if (f.convert_html_to_plain_text == false) {
                                            return "";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Each enabled option appends its phrase in a fixed order. Every phrase ends with
                // a comma except the HTML one, so a trailing comma left when HTML conversion is
                // off is trimmed.
                r = "Grab content and";
                if (f.remove_blank_lines == true) r = r + " remove blank lines,";
                if (f.remove_all_line_breaks == true) r = r + " remove all line breaks,";
                if (f.replace_the_following_text == true) r = r + " replace the following text,";
                if (f.replace_any_of_the_following_characters == true) r = r + " replace any of the following characters,";
                if (f.uppercase_the_text == true) r = r + " uppercase the text,";
                if (f.lowercase_the_text == true) r = r + " lowercase the text,";
                if (f.trim_output == true) r = r + " trim output,";
                if (f.convert_html_to_plain_text == true) r = r + " convert HTML to plain text";
                if (r.Length > 2) {
                    if (r.Substring(r.Length - 1, 1).Equals(",")) r = r.Substring(0, r.Length - 1);
                }

                // The sentence closes with the field_from name, whatever options were listed
                // before it.
                r = r + " and put the result to the '" + f.field_from + "'";
                return r;
            }

            if (value is FieldRegExp) {
                FieldRegExp f = value as FieldRegExp;
                // An expression that is blank after trimming gets the "Search for any" wording;
                // otherwise it reads "Grab". The expression is quoted either way.
                if (f.expression.Trim().Length == 0) r = "Search for any regular expression '" + f.expression + "' from '" + f.field_from + "'";
                else r = "Grab regular expression '" + f.expression + "' from '" + f.field_from + "'";
                return r;
            }

            if (value is FieldWildcardExp) {
                FieldWildcardExp f = value as FieldWildcardExp;
                // Same wording rule as the regular-expression case, applied to wildcard
                // expressions.
                if (f.expression.Trim().Length == 0) r = "Search for any wildcard expression '" + f.expression + "' from '" + f.field_from + "'";
                else r = "Grab wildcard expression '" + f.expression + "' from '" + f.field_from + "'";
                return r;
            }

            // Script rules always get this fixed text, with no detail from the rule itself.
            if (value is FieldScript) return @"Cut/Paste text from a field";


            // A null value also ends here, because every type test above is false for null.
            return "";
        }

        /// <summary>
        /// Summaries cannot be turned back into rules, so any two-way binding through this
        /// converter fails on write.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
    }

    public class GetEPItemName : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            try {
                object e = value;
                // Each branch returns the item's own name only when it is non-null and non-empty;
                // otherwise it returns a fixed label such as "Email". For a mailbox, that name is
                // the e-mail address.
                if (e is EmailSourceBase) { EmailSourceBase item = e as EmailSourceBase; if (item.email_address != null) if (item.email_address.Length > 0) return item.email_address; return "Email"; }
                if (e is EmailFilter) { EmailFilter item = e as EmailFilter; if (item.name != null) if (item.name.Length > 0) return item.name; return "Filter"; }
                if (e is EmailParser) { EmailParser item = e as EmailParser; if (item.name != null) if (item.name.Length > 0) return item.name; return "Parser"; }
                if (e is FieldBase) { FieldBase item = e as FieldBase; if (item.field_name != null) if (item.field_name.Length > 0) return item.field_name; return "New field"; }
                if (e is ActionBase) { ActionBase item = e as ActionBase; if (item.name != null) if (item.name.Length > 0) return item.name; return "Action"; }
            } catch { }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Returns null instead of throwing, unlike the other converter.
            return null;
        }
    }
}
