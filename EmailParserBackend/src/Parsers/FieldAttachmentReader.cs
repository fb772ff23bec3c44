/*
 * Extracts the text of one email attachment; the input text is the attachment's file name.
 * ParseSpecific can reject names that fail the ';'-separated wildcard filter, then builds an
 * option string for an external extractor. It finds the file by exact name among the processed
 * email's attachments, or, when no email is being processed, in the test attachment store under
 * test_file_checksum. ReadFile picks by file extension between reading the file directly and
 * running the extractor program from the Tools folder. Read errors are logged and give an empty
 * string instead of an exception.
 */
using EmailParserBackend.Static;
using MailBee.Mime;
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace EmailParserBackend.Parsers
{
    [Serializable]
    [DataContract]
    public class FieldAttachmentReader : Field
    {
        [DataMember]
        public bool pdf_auto_spacing { get; set; } = true;
        /// <summary>
        /// Used only in the form N or N-M, such as "3" or "2-5". Any other value, including an
        /// empty one, is left out of the extractor options.
        /// </summary>
        [DataMember]
        public string pdf_page_range { get; set; } = "";
        [DataMember]
        public string excel_cell_range { get; set; } = "";

        public FieldAttachmentReader() { }

        [DataMember]
        public string file_filter { get; set; }

        [DataMember]
        public bool use_file_filter { get; set; }

        [DataMember]
        public bool pdf_sort_text_by_position { get; set; }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.pdf_page_range == null)
            {
                this.pdf_page_range = "";
            }
            if (this.excel_cell_range == null)
            {
                this.excel_cell_range = "";
            }
        }

        protected override FieldParsingResults ParseSpecific(string attached_file_name)
        {
            FieldParsingResults results = new FieldParsingResults();

            if (use_file_filter == true)
            {
                // Each ';'-separated pattern is tried, ignoring case, against the file name
                // without its directory; the first match accepts the file.
                string[] filters = this.file_filter.Split(new char[] { ';' });
                bool any_match = false;
                foreach (string filter in filters)
                {
                    Regex regex = new Regex(FilterToRegex(filter), RegexOptions.IgnoreCase);
                    if (regex.IsMatch(Path.GetFileName(attached_file_name)))
                    {
                        any_match = true;
                        break;
                    }
                }
                // A rejected file gives a NoMatches result with no values, after a message that
                // names the filter.
                if (any_match == false)
                {
                    ulong seq = EmailParserBackend.Static.OutputHandler.SendMessage("Attachment \"" + attached_file_name + "\" was not read as its file name does not comply with the file filter: " + this.file_filter, Static.OutputHandler.MessageType.general);
                    results.result_type = FieldParsingResults.ResultType.NoMatches;
                    return results;
                }
            }

            // the text extractor's options, name:value
            string pdf_reader_options = "pdf_sort_text_by_position:" + pdf_sort_text_by_position.ToString().ToLowerInvariant()
                + " pdf_auto_spacing:" + pdf_auto_spacing.ToString().ToLowerInvariant();

            // With default settings and a range of "2-5", the options become
            // "pdf_sort_text_by_position:false pdf_auto_spacing:true pdf_page_range:2-5".
            // bool.ToString gives "True"/"False", which is why the values are lowercased.
            if (Regex.IsMatch(pdf_page_range, "^(\\d+\\-)?(\\d+)$"))
            {
                pdf_reader_options += " pdf_page_range:" + pdf_page_range;
            }

            // With an email being processed, the attachment comes from that email. Otherwise the
            // stored test file under test_file_checksum is read.
            if (EmailParserBackend.Static.EmailProcessor.email_being_processed != null)
            {
                MailBee.Mime.Attachment attachment = null;
                foreach (MailBee.Mime.Attachment email_attachment in EmailParserBackend.Static.EmailProcessor.email_being_processed.mailbee_email.Attachments)
                {
                    // The comparison is exact and case-sensitive; among duplicate names the first
                    // attachment is used.
                    if (email_attachment.Filename.Equals(attached_file_name))
                    {
                        attachment = email_attachment;
                        break;
                    }
                }

                // If no attachment matches, the default NoMatches result with no values is
                // returned.
                if (attachment == null)
                {
                    ulong seqsi = EmailParserBackend.Static.OutputHandler.SendMessage("Trying to read an attachment that does not exist.", Static.OutputHandler.MessageType.general);
                    return results;
                }
                else
                {
                    EmailParserBackend.Static.OutputHandler.SendMessage("Reading attachment " + attached_file_name + ".", Static.OutputHandler.MessageType.general);
                    // GetTempFileName creates an empty file. The name with the attachment's
                    // extension appended is a second file, so ReadFile can choose its reader by
                    // extension. Both files are deleted afterwards.
                    string temp_base_file = Path.GetTempFileName();
                    string temp_file = temp_base_file + Path.GetExtension(attached_file_name);
                    attachment.Save(temp_file, true);
                    results.result_type = FieldParsingResults.ResultType.SingleMatch;
                    // Reported as SingleMatch even when ReadFile returns an empty string for an
                    // unlisted extension or a read error.
                    results.field_values.Add(ReadFile(temp_file, pdf_reader_options));
                    File.Delete(temp_file);
                    File.Delete(temp_base_file);
                }
            }
            else
            {
                if (EmailParserBackend.Static.TestingAttachmentsFileStore.IsFileAvailable(this.test_file_checksum) == false)
                {
                    // Field.Parse does not catch this exception, so it reaches Parse's caller.
                    throw new Exception("Cannot find temp file of test attachment.");
                }
                else
                {
                    // The stored test file is read where it is and is not deleted.
                    string temp_file = EmailParserBackend.Static.TestingAttachmentsFileStore.GetAttachmentPath(this.test_file_checksum);
                    results.result_type = FieldParsingResults.ResultType.SingleMatch;
                    results.field_values.Add(ReadFile(temp_file, pdf_reader_options));
                }
            }
            return results;
        }

        private string FilterToRegex(string input)
        {
            // Turns a wildcard into an anchored regex. "*.pdf" is escaped to "\*\.pdf" and becomes
            // "^.*\.pdf$", and '?' stands for one character. An empty pattern, such as one after a
            // trailing ';', gives "^$", which matches no non-empty name.
            return "^" + Regex.Escape(input).Replace(@"\*", @".*").Replace(@"\?", @".") + "$";
        }

        private string ReadFile(string file_path, string pdf_reader_options = "")
        {
            string text_from_attachment = "";

            try
            {
                // The reader is chosen by the path's extension, ignoring case. ".htm", ".html",
                // ".txt" and ".csv" files are read as they are, and any extension not listed in
                // either branch returns an empty string.
                if (Regex.IsMatch(file_path, @"(\.htm)$", RegexOptions.IgnoreCase) == true || Regex.IsMatch(file_path, @"(\.html)$", RegexOptions.IgnoreCase) == true || 
                    Regex.IsMatch(file_path, @"(\.txt)$", RegexOptions.IgnoreCase) == true || Regex.IsMatch(file_path, @"(\.csv)$", RegexOptions.IgnoreCase) == true)
                {
                    try
                    {
                        text_from_attachment = File.ReadAllText(file_path);
                    }
                    catch (Exception e)
                    {
                        ulong seq = Static.OutputHandler.SendMessage(e.Message, Static.OutputHandler.MessageType.error);
                    }
                }
                else if (Regex.IsMatch(file_path, @"(\.doc)$", RegexOptions.IgnoreCase) == true ||
                    Regex.IsMatch(file_path, @"(\.docx)$", RegexOptions.IgnoreCase) == true ||
                    Regex.IsMatch(file_path, @"(\.pdf)$", RegexOptions.IgnoreCase) == true ||
                    Regex.IsMatch(file_path, @"(\.xlsx)$", RegexOptions.IgnoreCase) == true ||
                    Regex.IsMatch(file_path, @"(\.xls)$", RegexOptions.IgnoreCase) == true)
                {
                    string temp_filename = null;
                    string temp_base_filename = null;

                    try
                    {
                        temp_base_filename = System.IO.Path.GetTempFileName();
                        temp_filename = temp_base_filename + ".txt";

                        // The extractor gets the quoted input path, the quoted output path and the
                        // option words. It writes its text to the output file, which is read after
                        // the process exits.
                        System.Diagnostics.ProcessStartInfo startinfo = new System.Diagnostics.ProcessStartInfo(GetPDFTotextExePath(), "\"" + file_path + "\" \"" + temp_filename + "\" " + pdf_reader_options)
                        {
                            CreateNoWindow = false,
                            WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
                        };

                        System.Diagnostics.Process pro = System.Diagnostics.Process.Start(startinfo);
                        pro.WaitForExit();

                        // If the extractor wrote no output file, this read throws; the error is
                        // logged and the result stays empty.
                        text_from_attachment += System.IO.File.ReadAllText(temp_filename).Trim();
                    }
                    catch (Exception e)
                    {
                        ulong seq = Static.OutputHandler.SendMessage(e.Message, Static.OutputHandler.MessageType.error);
                    }
                    finally
                    {
                        // Runs after success or failure. Both names are still null if
                        // GetTempFileName itself threw, and then nothing is deleted.
                        if (temp_filename != null)
                        {
                            if (File.Exists(temp_filename) == true)
                            {
                                File.Delete(temp_filename);
                            }
                        }
                        if (temp_base_filename != null)
                        {
                            File.Delete(temp_base_filename);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ulong seq = Static.OutputHandler.SendMessage(e.Message, Static.OutputHandler.MessageType.error);
            }

            return text_from_attachment;
        }

        string GetPDFTotextExePath()
        {
            // The extractor is looked for in a Tools folder beside the running assembly. A missing
            // file throws, which ReadFile catches and logs.
            string path_to_pdftotext = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Tools", "FileTextExtractor.exe");
            if (System.IO.File.Exists(path_to_pdftotext) == false)
            {
                throw new Exception("Cannot find executable file at: " + path_to_pdftotext);
            }
            return path_to_pdftotext;
        }

        public override void ClearCachedPropertiesSpecific()
        {
            ;
        }
    }
}
