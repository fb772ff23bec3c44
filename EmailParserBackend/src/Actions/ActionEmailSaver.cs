/*
 * Saves the processed email as an EML or MSG file named after its uid field, inside the folder
 * given by save_emails_to after placeholders are replaced. EML is written directly. MSG is
 * produced by saving EML to a temp file and converting it with MailBee's MsgConvert; the temp file
 * is deleted whether or not conversion succeeds. The saved file name and full path are stored in
 * the fields "saved_email_file_name" and "saved_email_file_path", which ActionGetAddedFields
 * declares.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using EmailParserBackend.Static;
using MailBee.Mime;
using HtmlAgilityPack;
using AngleSharp;
using AngleSharp.Html.Parser;
using Microsoft.Win32;
using System.Xml.Serialization;
using MailBee.Outlook;

#pragma warning disable CS1591

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionEmailSaver : Action
    {
        /// <summary>
        /// EML is the first member, so an unset save_as_format saves as EML.
        /// </summary>
        public enum EmailFormat
        {
            EML,
            MSG
        }

        public ActionEmailSaver()
        {
            
        }

        [DataMember]
        public String save_emails_to { get; set; }
        [DataMember]
        public EmailFormat save_as_format { get; set; }


        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.save_emails_to == null)
            {
                this.save_emails_to = "";
            }
        }

        protected override bool RunSpecific()
        {
            string emails_path = ReplacePlaceHoldersWithFieldValues(this.save_emails_to, EmailProcessor.email_being_processed.fields);
            
            // Removes < > : ; , " | ? * % / and \ from the uid so it can serve as a file name; for
            // example, a uid of 12/34 becomes 1234.
            string invalidRegStr = @"([<>:;,""""\|?*%\/\\])";
            string remote_id_saved = Regex.Replace(EmailProcessor.email_being_processed.fields.GetValue(ExtractedFieldNames.uid), invalidRegStr, "");

            // The folder and name are joined with '/'. An empty folder setting gives a path such
            // as "/1234.eml".
            string file_path = emails_path + "/" + remote_id_saved;
            if (this.save_as_format == EmailFormat.MSG)
            {
                // Initializing variables.
                string file_saved = file_path + ".msg";
                // GetTempFileName creates an empty temp file and returns its path; the finally
                // block below removes it.
                string str_tmp = Path.GetTempFileName();
                try
                {
                OutputHandler.SendMessage("Saving file in path: " + file_saved, OutputHandler.MessageType.general, null, null, null, -1, "", false);

                // Saving the email as EML so we can convert it to MSG in the next step.
                bool retSaveTemp = EmailProcessor.email_being_processed.mailbee_email.SaveMessage(str_tmp);

                // Converting from EML to MSG
                MailBee.Outlook.MsgConvert Converter = new MailBee.Outlook.MsgConvert();
                
                // Deleting any previous file to avoid bugs
                if(File.Exists(file_saved))
                {
                    File.Delete(file_saved);
                }
               
                Converter.EmlToMsg(str_tmp, file_saved);
                }
                finally
                {
                // Deleting temp file
                File.Delete(str_tmp);
                }

                // These fields are set only after conversion returns; an exception from it leaves
                // them unchanged.
                EmailProcessor.email_being_processed.fields.SetValue("saved_email_file_name", Path.GetFileName(file_saved));
                EmailProcessor.email_being_processed.fields.SetValue("saved_email_file_path", file_saved);

            }
            else
            {
                string file_saved = file_path + ".eml";
                OutputHandler.SendMessage("Saving file in path: " + file_saved, OutputHandler.MessageType.general, null, null, null, -1, "", false);
                bool retSave = EmailProcessor.email_being_processed.mailbee_email.SaveMessage(file_saved);
                EmailProcessor.email_being_processed.fields.SetValue("saved_email_file_name", Path.GetFileName(file_saved));
                EmailProcessor.email_being_processed.fields.SetValue("saved_email_file_path", file_saved);
            }

            return true;
        }
        public override List<string> ActionGetAddedFields()
        {
            // These two fields are declared here so that later actions can use them.
            return new List<string>() { "saved_email_file_name", "saved_email_file_path" };
        }

        public override void ClearCachedPropertiesSpecific()
        {

        }

        public override void ClearStateBetweenEmailsSpecific()
        {

        }
    }
}
