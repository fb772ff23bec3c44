/*
 * Carries one field's parsing outcome from ParseSpecific through Field.Parse to Parser.Run: a
 * result kind, the values, messages and optional text offsets.
 */
using System.Collections.Generic;

namespace EmailParserBackend.Parsers
{
    public class FieldParsingResults
    {
        /// <summary>
        /// Defaults to NoMatches, the first enum member, when the producer does not set it.
        /// </summary>
        public ResultType result_type;
        public string error_message;
        public string warning_message;
        public List<string> field_values = new List<string>();
        public string transformed_input;
        public List<TextRange> field_values_text_ranges = new List<TextRange>();

        public FieldParsingResults()
        {
            field_values = new List<string>();
            field_values_text_ranges = new List<TextRange>();
            error_message = "";
            warning_message = "";
            // Messages start as empty strings; Parser.Run splits error_message, so it must not be
            // null.
            transformed_input = null;
        }

        public class TextRange
        {
            public int offset_start_position;
            public int offset_end_position;
            public TextRange(int offset_start_position, int offset_end_position)
            {
                this.offset_start_position = offset_start_position;
                this.offset_end_position = offset_end_position;
            }
            public TextRange()
            {
            }
        }

        public enum ResultType
        {
            NoMatches,
            SingleMatch,
            MultipleMatches,
            Error
        }
    }
}
