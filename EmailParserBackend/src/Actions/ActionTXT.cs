/*
 * Appends a placeholder-filled text template to a file for the email being processed, creating the
 * file if it does not exist. RunSpecific resolves the path and opens a StreamWriter held in fields
 * for the duration of the call. It then converts line endings to CRLF, optionally adds one more
 * CRLF, writes once and closes the writer in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Web;
using System.Runtime.Serialization;
using EmailParserBackend.Static;

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionTXT : Action
    {
        public ActionTXT()
        {
            this.TXT_file_path = "";
            this.text_template = "";
            this.insert_line_break = true; //this is default enabled
            this.text_file_encoding_index = 1; //index 0 is ASCII, index 1 is UTF-8 with BOM
        }

        //DATA
        [IgnoreDataMember]
        [System.Xml.Serialization.XmlIgnore]
        StreamWriter fs;

        /// <summary>
        /// Set only when the file is newly created; the writer wraps this stream, so closing the
        /// writer closes it too.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [IgnoreDataMember]
        FileStream fl = null;

        [DataMember]
        public String TXT_file_path { get; set; }

        [DataMember]
        public String text_template { get; set; }

        [DataMember]
        public bool insert_line_break { get; set; }

        [DataMember]
        public int text_file_encoding_index { get; set; }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            //DATA
            if (this.TXT_file_path == null) this.TXT_file_path = "";
            if (this.text_template == null) this.text_template = "";
        }

        protected override bool RunSpecific()
        {
            Encoding enc;

            // Any index other than 0 selects UTF-8.
            if (text_file_encoding_index == 0) enc = Encoding.ASCII;
            else enc = Encoding.UTF8; //not writing BOM, but on next .Write it will detect that file is empty, and write the BOM first

            // Field placeholders are filled first and environment variables are expanded
            // afterwards, so a path can mix a field value with something like %TEMP%.
            String text_file_path_processed = Environment.ExpandEnvironmentVariables(ReplacePlaceHoldersWithFieldValues(this.TXT_file_path, EmailProcessor.email_being_processed.fields));

            if (text_file_path_processed.Trim().Length == 0)
            {
                throw new Exception("Text file path is empty");
            }

            // The path is logged in two encoded forms so that unusual characters stay readable in
            // the output.
            OutputHandler.SendMessage("Writing to file path: " + System.Net.WebUtility.UrlEncode(text_file_path_processed) + " or htmlencoded view " + System.Net.WebUtility.HtmlEncode(text_file_path_processed), OutputHandler.MessageType.general, null, null, null, -1, "", true);

            if (File.Exists(text_file_path_processed))
            {
                // An existing file is opened in append mode, so its previous contents are kept.
                fs = new StreamWriter(text_file_path_processed, true, enc);
            }
            else
            {
                fl = File.Create(text_file_path_processed);
                fs = new StreamWriter(fl, enc);
            }

            try
            {
            OutputHandler.SendMessage("Text file to write to created.", OutputHandler.MessageType.general);

            //PROCESS THE PLACE HOLDERS
            String TXT_write_processed = ReplacePlaceHoldersWithFieldValues(this.text_template, EmailProcessor.email_being_processed.fields);

            //REPLACE INVALID WITH VALID LINE BREAKS, IN THAT CASE - UNIX TO WINDOWS FORMAT LINE ENDINGS
            TXT_write_processed = TXT_write_processed.Replace("\r\n", "\n").Replace("\n", "\r\n");

            //ADD AN EXTRA LINE BREAK, IF ENABLED
            if (this.insert_line_break == true)
            {
                TXT_write_processed = TXT_write_processed + "\r\n";
            }

            // By this point every line ending is CRLF: "a\nb\r\nc" has become "a\r\nb\r\nc", plus
            // a trailing CRLF when insert_line_break is on.
            fs.Write(TXT_write_processed);

            OutputHandler.SendMessage("Text file writing actually complete.", OutputHandler.MessageType.general);

            }
            finally
            {
                // Closing in finally flushes the text and releases the file even when writing
                // throws.
                fs.Close();
            }

            return true;
        }

        public override List<String> ActionGetAddedFields()
        {
            return new List<String>();
        }

        public override void ClearCachedPropertiesSpecific()
        {
            //NOOPE
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
            //NOOPE
        }
    }
}
