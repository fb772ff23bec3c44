/*
 * Appends the current email's selected field values to a CSV file, one line per value index.
 * RunSpecific builds the target path from the setting by replacing field placeholders and
 * expanding environment variables, checks it, and rejects an empty column selection. It then reads
 * each selected column's values from EmailProcessor.email_being_processed and pads shorter columns
 * with empty strings. The columns are turned into rows, and each cell is escaped and joined with
 * the configured separator. It sends the table to OutputHandler and appends the text to the file.
 * A file locked by another process gives a false result; other failures throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using EmailParserBackend.Static;
using MailBee.Mime;
using HtmlAgilityPack;
using AngleSharp;
using AngleSharp.Html.Parser;
using Microsoft.Win32;
using System.Xml.Serialization;
using MailBee.SmtpMail;
using MailBee;
using System.Text;
using static EmailParserBackend.Actions.ActionCSV;

#pragma warning disable CS1591

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionCSV : Action
    {
        public ActionCSV()
        {
            this.columns = new List<string>();
        }

        [DataMember]
        public String csv_file_path { get; set; }
        [DataMember]
        public List<String> columns { get; set; }
        [DataMember]
        public char separator { get; set; }


        /// <summary>
        /// Keeps columns non-null, so the Count() check and the loops in RunSpecific never meet a
        /// null list.
        /// </summary>
        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.columns == null)
            {
                this.columns = new List<string>();
            }
        }

        protected override bool RunSpecific()
        {
            // Placeholders are replaced before environment variables are expanded, so a field
            // value containing %NAME% is expanded too. A null setting becomes "" and is rejected
            // just below.
            string csv_file = Environment.ExpandEnvironmentVariables(ReplacePlaceHoldersWithFieldValues((this.csv_file_path ?? "").Trim(), EmailProcessor.email_being_processed.fields));

            if (csv_file.Trim().Length == 0)
            {
                throw new Exception("Empty CSV file path");
            }

            // Accepts a drive-letter path such as C:\data\out.csv, or a UNC path starting with
            // \\server\share. Later segments may not contain \ / : * ? " < > |. Where the
            // separator is '/', any path starting with '/' is also accepted. A relative path such
            // as data\out.csv is rejected.
            if (!Regex.IsMatch(csv_file, @"^([a-zA-Z]:|\\\\[a-z0-9_.$-]+\\[a-z0-9_.$-]+)(||\\(?:[^\\/:*?""<>|\r\n]+\\)*[^\\/:*?""<>|\r\n]*)$", RegexOptions.IgnoreCase) && !(Path.DirectorySeparatorChar == '/' && csv_file.StartsWith("/")))
            {
                throw new Exception("Invalid CSV file path");
            }

            if (this.columns.Count() == 0)
            {
                throw new Exception("No CSV columns selected");
            }

            OutputHandler.SendMessage("Creating and appending CSV file <" + WebUtility.UrlEncode(csv_file) + "> (<a href=\"" + WebUtility.HtmlEncode(csv_file) + "\">Open</a>).", OutputHandler.MessageType.general, null, null, null, -1, "", true);

            try
            {
                // GetFullPath normalises the path, for example resolving ".." segments. Any
                // exception it raises is replaced by one that names the path.
                csv_file = Path.GetFullPath(csv_file);
            }
            catch
            {
                throw new Exception(csv_file + " is not a valid CSV filepath");
            }
            // Gathering needed data from the list of fields 
            List<List<string>> rows = new List<List<string>>();
            // The longest selected column sets the number of output lines. For example, if column
            // A has 3 values and column B has 1, there are 3 lines and B gets two "" entries.
            int sheet_longest_row_column = 0;
            foreach (var col_name in this.columns)
            {
                int length = EmailProcessor.email_being_processed.fields.GetValues(col_name).Count;

                if (length > sheet_longest_row_column)
                {
                    sheet_longest_row_column = length;
                }
            }

            // Despite its name, rows holds one list per column until it is transposed below.
            foreach (var col_name in this.columns)
            {
                // Getting all field values from each column, it should already have separated them based 
                // on the applied transformations
                int number_of_values = EmailProcessor.email_being_processed.fields.GetValues(col_name).Count;
                List<string> values = new List<string>();
                values.AddRange(EmailProcessor.email_being_processed.fields.GetValues(col_name));

                // If this column has less length, create empty values
                if (number_of_values < sheet_longest_row_column)
                {
                    for (int i = 0; i < sheet_longest_row_column - number_of_values; i++)
                    {
                        values.Add("");
                    }
                }

                // Adding the values to our list for further use later
                rows.Add(values);
            }

            StringBuilder builder = new StringBuilder();
            // table[r][c] is value r of selected column c. Transposing is safe here because every
            // column list was padded to the same length and at least one column exists.
            string[][] table = TransposeRowsAndColumns(rows);

            foreach (string[] row in table)
            {
                // A separator follows every cell except the last, so a line of n cells has n-1
                // separators.
                for (int i = 0, count = row.Count(); i < count; i++)
                {
                    try
                    {
                        String obj_to_write = EscapeCsvValue(row[i], this.separator);
                        if (i == count - 1)
                        {
                            builder.Append(obj_to_write);
                        }
                        else
                        {
                            builder.Append(obj_to_write).Append(this.separator);
                        }
                    }
                    catch
                    {
                        // If escaping or appending fails, only the separator is written, which
                        // keeps the cell count of the line intact.
                        builder.Append(this.separator);
                    }
                }
                builder.Append(Environment.NewLine);
            }

            // Reporting is best-effort: its failures are swallowed so they cannot stop the file
            // write.
            try
            {
                OutputHandler.SendMessage("Data extracted in this action:", OutputHandler.MessageType.general, null, null, null, -1, "", false);
                OutputHandler.SendMessage("", OutputHandler.MessageType.table_extracted_fields, null, table, null, -1, "", false);
            }
            catch { }
            try
            {
                // AppendAllText creates the file when it is missing. No header line is ever
                // written, so each run adds data lines only.
                File.AppendAllText(csv_file, builder.ToString());
            }
            catch (Exception ex)
            {
                // The wrapped inner exception is checked when there is one. A sharing violation,
                // recognised by its message text, becomes an error message and a false result.
                // Anything else is rethrown unchanged.
                Exception cause = ex.InnerException ?? ex;
                if (cause.Message.Contains("being used by another process"))
                {
                    OutputHandler.SendMessage("Error opening CSV file, close before appending.", OutputHandler.MessageType.error, null, null, null, -1, "", false);

                    return false;
                }
                throw;
            }

            return true;
        }

        /// <summary>
        /// Quotes a value only when it contains the separator, a double quote, CR or LF, and
        /// doubles any quotes inside it. With ',' the value a,"b" becomes "a,""b""". Null and plain
        /// values are returned as they are; a null cell appends nothing.
        /// </summary>
        private static string EscapeCsvValue(string value, char separator)
        {
            if (value == null || value.IndexOfAny(new[] { separator, '"', '\r', '\n' }) < 0)
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Turns n column lists of equal length m into m rows of n cells: [[1,2],[x,y]] becomes
        /// [[1,x],[2,y]]. arr must be non-empty, and no inner list may be shorter than arr[0], or
        /// indexing throws.
        /// </summary>
        public String[][] TransposeRowsAndColumns(List<List<string>> arr)
        {
            int nCols = arr.Count;
            int nRows = arr[0].Count;

            String[][] jaggedArr = new String[nRows][];

            for (int i = 0; i < nRows; ++i)
            {
                jaggedArr[i] = new String[nCols];
                for (int j = 0; j < nCols; ++j)
                {
                    jaggedArr[i][j] = arr[j][i];
                }
            }
            return jaggedArr;
        }

        /// <summary>
        /// Writing a CSV adds no new fields to the email.
        /// </summary>
        public override List<string> ActionGetAddedFields()
        {
            return new List<string>();
        }

        public override void ClearCachedPropertiesSpecific()
        {

        }

        public override void ClearStateBetweenEmailsSpecific()
        {

        }
    }
}
