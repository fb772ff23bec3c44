/*
 * Appends the processed email's selected field values to a worksheet in an .xlsx file through
 * EPPlus (OfficeOpenXml). RunSpecific resolves and checks the file path and sheet name. It reuses
 * the package and sheet cached by an earlier run when both still match; otherwise it opens the
 * file and creates the sheet if it is missing. Each selected column's values are written down a
 * worksheet column, starting below the last used row, with short columns padded by empty strings.
 * The package is saved on every run. ClearCachedPropertiesSpecific disposes the cached objects.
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
using OfficeOpenXml;

#pragma warning disable CS1591

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionExcel : Action
    {
        public ActionExcel()
        {
            this.columns = new List<string>();
        }

        [DataMember]
        public String excel_file_path { get; set; }
        [DataMember]
        public String excel_sheet_name { get; set; }
        [DataMember]
        public List<String> columns { get; set; }

        /// <summary>
        /// package and worksheet are not serialised and persist between runs, so successive emails
        /// that target the same file and sheet share one open package.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        ExcelPackage package;
        [XmlIgnore]
        [IgnoreDataMember]
        ExcelWorksheet worksheet;


        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.columns == null)
            {
                this.columns = new List<string>();
            }
        }

        protected override bool RunSpecific()
        {
            // As in the CSV action, placeholders are replaced before environment variables are
            // expanded.
            string excel_file = Environment.ExpandEnvironmentVariables(ReplacePlaceHoldersWithFieldValues((this.excel_file_path ?? "").Trim(), EmailProcessor.email_being_processed.fields));
            
            string sheet_name = ReplacePlaceHoldersWithFieldValues(this.excel_sheet_name ?? "", EmailProcessor.email_being_processed.fields);
            
            if (excel_file.Trim().Length == 0)
            {
                throw new Exception("Empty Excel file path");
            }

            // Same path rule as the CSV action: a drive-letter or UNC path, or, where the
            // separator is '/', a path starting with '/'.
            if (!Regex.IsMatch(excel_file, @"^([a-zA-Z]:|\\\\[a-z0-9_.$-]+\\[a-z0-9_.$-]+)(||\\(?:[^\\/:*?""<>|\r\n]+\\)*[^\\/:*?""<>|\r\n]*)$", RegexOptions.IgnoreCase) && !(Path.DirectorySeparatorChar == '/' && excel_file.StartsWith("/")))
            {
                throw new Exception("Invalid Excel file path");
            }
            if (sheet_name.Trim().Length == 0)
            {
                throw new Exception("Empty Excel sheet name path");
            }
            if (this.columns.Count() == 0)
            {
                throw new Exception("No CSV columns selected");
            }


            OutputHandler.SendMessage("Creating Excel file <" + WebUtility.UrlEncode(excel_file) + "> (<a href=\"" + WebUtility.HtmlEncode(excel_file) + "\">Open</a>).", OutputHandler.MessageType.general, null, null, null, -1, "", true);

            try
            {
                excel_file = Path.GetFullPath(excel_file);
            }
            catch
            {
                throw new Exception(excel_file + " is not a valid CSV filepath");
            }

            // Reopens when nothing is cached or when the resolved full path or sheet name differs
            // from the cached one. The comparison is case-sensitive, so "Data" and "data" force a
            // reopen.
            if(this.package == null || !package.File.FullName.Equals(excel_file) || !worksheet.Name.Equals(sheet_name))
            {
                // Creating our excel file
                if (this.package != null)
                {
                    this.package.Dispose();
                }
                FileInfo excel_file_obj = new FileInfo(excel_file);
                this.package = new ExcelPackage(excel_file_obj);
                // An existing sheet is reused and later rows are added below its data; only a
                // missing sheet is added, so other sheets in the file are kept.
                this.worksheet = package.Workbook.Worksheets[sheet_name];
                if (this.worksheet == null)
                {
                    this.worksheet = package.Workbook.Worksheets.Add(sheet_name);
                }
            }
            // Columns
            int current_column = 0;

            // Determine the next available row
            int current_empty_row;
            // Dimension is null for an empty sheet, so writing starts at row 1. If the used range
            // ends at row 5, writing starts at row 6.
            if (worksheet.Dimension != null)
            {
                current_empty_row = worksheet.Dimension.End.Row + 1;
            }
            else
            {
                current_empty_row = 1;
            }

            // Gathering needed data from the list of fields 
            List<List<string>> rows = new List<List<string>>();
            // As in the CSV action, the longest column sets how many rows are written, and shorter
            // columns are padded with "".
            int sheet_longest_row_column = 0;
            foreach(var col_name in this.columns)
            {
                int length = EmailProcessor.email_being_processed.fields.GetValues(col_name).Count;
                
                if(length > sheet_longest_row_column)
                {
                    sheet_longest_row_column = length;
                }
            }
            
            foreach(var col_name in this.columns)
            {
                // Getting all field values from each column, it should already have separated them based 
                // on the applied transformations
                int number_of_values = EmailProcessor.email_being_processed.fields.GetValues(col_name).Count;
                List<string> values = new List<string>();
                values.AddRange(EmailProcessor.email_being_processed.fields.GetValues(col_name));

                // If this column has less length, create empty values
                if (number_of_values < sheet_longest_row_column)
                {
                    for(int i = 0; i < sheet_longest_row_column - number_of_values;i++)
                    {
                        values.Add("");
                    }
                }

                // Adding the values to our list for further use later
                rows.Add(values);
            }

            // Writing all values to the Excel
            foreach(var values in rows)
            {
                // Next column
                current_column++;
                // Counts the rows written in this column and resets for each column, so every
                // column starts on the same first row. Starting at row 6, a column with 3 values
                // fills rows 6 to 8. current_column is 1-based, so the first selected column goes
                // to column A.
                int current_empty_row_tmp = 0;

                // Writing the values
                foreach(var v in values)
                {
                    int target_row = current_empty_row + current_empty_row_tmp++;
                    try
                    {
                        this.worksheet.Cells[target_row, current_column].Value = v;
                    }
                    catch
                    {
                        // A value that cannot be set is replaced by an empty string.
                        this.worksheet.Cells[target_row, current_column].Value = "";
                    }
                }
            }


            try
            {
                OutputHandler.SendMessage("Data extracted in this action:", OutputHandler.MessageType.general, null, null, null, -1, "", false);
                // Columns are transposed into rows only for display; the worksheet was already
                // filled column by column.
                OutputHandler.SendMessage("", OutputHandler.MessageType.table_extracted_fields, null, TransposeRowsAndColumns(rows), null, -1, "", false);
            }
            catch { }
            try
            {
                package.Save();
            }
            catch (Exception ex)
            {
                // Only a wrapped inner exception is checked for a locked file. A save failure
                // without one is always rethrown.
                if (ex.InnerException != null)
                {
                    if (ex.InnerException.Message.Contains("being used by another process"))
                    {
                        OutputHandler.SendMessage("Error opening Excel file, close before appending.", OutputHandler.MessageType.error, null, null, null, -1, "", false);

                        return false;
                    }
                }
                throw;
            }

            return true;
        }

        /// <summary>
        /// Same transposition as in the CSV action; arr must be non-empty and its lists of equal
        /// length.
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

        public override List<string> ActionGetAddedFields()
        {
            return new List<string>();
        }

        /// <summary>
        /// Disposes and drops the cached package and sheet so the next run reopens the file from
        /// disk. If nothing is cached, the resulting exception is swallowed.
        /// </summary>
        public override void ClearCachedPropertiesSpecific()
        {
            try
            {
                this.package.Dispose();
                this.package = null;
                this.worksheet.Dispose();
                this.worksheet = null;
            }
            catch{}
        }

        public override void ClearStateBetweenEmailsSpecific()
        {

        }
    }
}
