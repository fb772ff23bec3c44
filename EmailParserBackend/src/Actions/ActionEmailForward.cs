/*
 * Sends a new email over SMTP with MailBee, built from the configured settings after field
 * placeholders are replaced, and carrying the processed email's attachments. RunSpecific first
 * requires a server, sender, recipient and subject. It then sets up one SMTP server entry with
 * optional credentials, port and SSL mode, plus the addresses and subject. The bodies come from
 * the fields "SendMailBee_Body_Html" and "SendMailBee_Body_Plain". Attachments are copied through
 * the system temp folder. It connects, greets, logs in and sends, then removes the temp copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using EmailParserBackend.Static;
using MailBee.Mime;
using HtmlAgilityPack;
using AngleSharp;
using AngleSharp.Html.Parser;
using Microsoft.Win32;
using System.Xml.Serialization;
using MailBee.SmtpMail;
using MailBee;
using MailBee.Security;

#pragma warning disable CS1591

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionEmailForward : Action
    {
        /// <summary>
        /// Selects both the default port and the SslMode that RunSpecific applies.
        /// </summary>
        public enum SMTPSecurityProtocolForward
        {
            None = 0,
            SSL = 1,
            TLS = 2
        }

        /// <summary>
        /// Defaults are SSL on port 465 with the default port in use. The subject default is
        /// non-empty, so the subject check passes without configuration.
        /// </summary>
        public ActionEmailForward()
        {
            this.SMTP_server = "";
            this.SMTP_user_name = "";
            this.SMTP_password = "";
            this.SMTP_security = SMTPSecurityProtocolForward.SSL;
            this.SMTP_use_default_port = true;
            this.SMTP_server_port = 465;
            this.email_From = "";
            this.email_To = "";
            this.email_Subject = "Automated email from EmailParser";
            this.email_CC = "";
            this.email_BCC = "";
        }

        [DataMember]
        public String SMTP_server { get; set; }
        [DataMember]
        public String SMTP_user_name { get; set; }
        [DataMember]
        public String SMTP_password { get; set; }
        [DataMember]
        public SMTPSecurityProtocolForward SMTP_security { get; set; }
        [DataMember]
        public bool SMTP_use_default_port { get; set; }
        [DataMember]
        public int SMTP_server_port { get; set; }
        [DataMember]
        public String email_From { get; set; }
        [DataMember]
        public String email_To { get; set; }
        [DataMember]
        public String email_Subject { get; set; }
        [DataMember]
        public String email_CC { get; set; }
        [DataMember]
        public String email_BCC { get; set; }

        
        /// <summary>
        /// Restores the constructor defaults for any null string, so validation and placeholder
        /// replacement always receive strings.
        /// </summary>
        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (SMTP_server == null)
            {
                SMTP_server = "";
            }
            if (SMTP_user_name == null)
            {
                SMTP_user_name = "";
            }
            if (SMTP_password == null)
            {
                SMTP_password = "";
            }
            if (email_From == null)
            {
                email_From = "";
            }
            if (email_To == null)
            {
                email_To = "";
            }
            if (email_Subject == null)
            {
                email_Subject = "Automated email from EmailParser";
            }
            if (email_CC == null)
            {
                email_CC = "";
            }
            if (email_BCC == null)
            {
                email_BCC = "";
            }
        }

        /// <summary>
        /// Only these four settings are required; user name, password, CC and BCC may stay empty.
        /// The check runs on the raw settings before placeholders are replaced, so a value that is
        /// only a placeholder passes even if it later resolves to empty.
        /// </summary>
        private void ValidateRequiredSettings()
        {
            if (this.SMTP_server == null || this.SMTP_server.Trim().Length == 0)
            {
                throw new Exception("Need to set the SMTP server to be used.");
            }
            if (this.email_From == null || this.email_From.Trim().Length == 0)
            {
                throw new Exception("Need to set the Sender Email Address.");
            }
            if (this.email_To == null || this.email_To.Trim().Length == 0)
            {
                throw new Exception("Need to set the Email Recipient Address.");
            }
            if (this.email_Subject == null || this.email_Subject.Trim().Length == 0)
            {
                throw new Exception("Need to set the Email Subject.");
            }

        }

        protected override bool RunSpecific()
        {
            ValidateRequiredSettings();
            // These locals shadow the properties with the same names. From here on, the bare names
            // mean the resolved values, while SMTP_security, SMTP_use_default_port and
            // SMTP_server_port still read the properties.
            string email_From = ReplacePlaceHoldersWithFieldValues(this.email_From, EmailProcessor.email_being_processed.fields);
            string email_To = ReplacePlaceHoldersWithFieldValues(this.email_To, EmailProcessor.email_being_processed.fields);
            string email_Subject = ReplacePlaceHoldersWithFieldValues(this.email_Subject, EmailProcessor.email_being_processed.fields);
            string email_CC = ReplacePlaceHoldersWithFieldValues(this.email_CC, EmailProcessor.email_being_processed.fields);
            string email_BCC = ReplacePlaceHoldersWithFieldValues(this.email_BCC, EmailProcessor.email_being_processed.fields);
            string SMTP_server = ReplacePlaceHoldersWithFieldValues(this.SMTP_server, EmailProcessor.email_being_processed.fields);
            string SMTP_user_name = ReplacePlaceHoldersWithFieldValues(this.SMTP_user_name, EmailProcessor.email_being_processed.fields);
            string SMTP_password = ReplacePlaceHoldersWithFieldValues(this.SMTP_password, EmailProcessor.email_being_processed.fields);

            MailBee.SmtpMail.Smtp mySmtpObj = new MailBee.SmtpMail.Smtp();

            //Add SMTP server
            if (SMTP_user_name.Length > 0 && SMTP_password.Length > 0)
            {
                // Credentials are attached only when both the resolved user name and password are
                // non-empty; otherwise the server is added without authentication.
                mySmtpObj.SmtpServers.Add(SMTP_server, SMTP_user_name, SMTP_password, MailBee.AuthenticationMethods.SaslAutoSelect);
            }
            else
            {
                mySmtpObj.SmtpServers.Add(SMTP_server);
            }

            //Port of SMTP server
            mySmtpObj.SmtpServers[0].Port = !SMTP_use_default_port ? SMTP_server_port : SMTP_security == SMTPSecurityProtocolForward.SSL ? 465 : SMTP_security == SMTPSecurityProtocolForward.TLS ? 587 : 25;

            // None sets only SslProtocol and leaves SslMode unchanged. SSL negotiates encryption
            // as soon as it connects, while TLS upgrades the plain connection through STARTTLS.
            switch (SMTP_security)
            {
                case ActionEmailForward.SMTPSecurityProtocolForward.None:
                    mySmtpObj.SmtpServers[0].SslProtocol = SecurityProtocol.Auto;
                    break;
                case ActionEmailForward.SMTPSecurityProtocolForward.SSL:
                    mySmtpObj.SmtpServers[0].SslProtocol = SecurityProtocol.Auto;
                    mySmtpObj.SmtpServers[0].SslMode = SslStartupMode.OnConnect;
                    break;
                case ActionEmailForward.SMTPSecurityProtocolForward.TLS:
                    mySmtpObj.SmtpServers[0].SslProtocol = SecurityProtocol.Auto;
                    mySmtpObj.SmtpServers[0].SslMode = SslStartupMode.UseStartTls;
                    break;
                default:
                    break;
            }
            


            //From address
            mySmtpObj.From.AsString = email_From;

            //To address
            mySmtpObj.To.AsString = email_To;
            mySmtpObj.Cc.AsString = email_CC;
            mySmtpObj.Bcc.AsString = email_BCC;

            //Subject of the message
            mySmtpObj.Subject = email_Subject;

            MailMessage mySmtpMessage = new MailMessage();
            // The bodies are read from these two named fields, not from the original email, so an
            // earlier step must fill them for the message to have content.
            mySmtpObj.BodyHtmlText = EmailProcessor.email_being_processed.fields.GetValue("SendMailBee_Body_Html");
            mySmtpObj.BodyPlainText = EmailProcessor.email_being_processed.fields.GetValue("SendMailBee_Body_Plain");

            // Copying all attachments
            foreach (Attachment att in EmailProcessor.email_being_processed.mailbee_email.Attachments)
            {
                // Save attachments
                bool retSaveFolder = att.SaveToFolder(Path.GetTempPath(), true);
                // AddAttachment takes the path that SaveToFolder recorded in SavedAs, so each
                // attachment must be saved before it is added.
                bool retAddAttachment = mySmtpObj.AddAttachment(att.SavedAs);

            }


            //Connect and log in
            OutputHandler.SendMessage("Connecting", OutputHandler.MessageType.general, null, null, null, -1, "", false);
            // The SMTP session runs in this order: connect, greeting, login, then send.
            mySmtpObj.Connect();
            bool retHello = mySmtpObj.Hello();
            OutputHandler.SendMessage("Logging in", OutputHandler.MessageType.general, null, null, null, -1, "", false);
            bool retLogin = mySmtpObj.Login();

            //Set encoding for the message
            OutputHandler.SendMessage("Sending email", OutputHandler.MessageType.general, null, null, null, -1, "", false);
            // UTF-8 is used for both the message charset and the request encoding, so non-ASCII
            // subjects, names and bodies keep their characters.
            mySmtpObj.Message.Charset = "UTF-8";
            mySmtpObj.RequestEncoding = System.Text.Encoding.UTF8;

            //Send message
            bool retSend = mySmtpObj.Send();

            // Deleting used attachments
            foreach (Attachment att in EmailProcessor.email_being_processed.mailbee_email.Attachments)
            {
                // Each temp copy is removed after sending. A failed delete is ignored so it cannot
                // turn a sent email into a failed action.
                try
                {
                    File.Delete(att.SavedAs);
                }
                catch {}
            }
            
            return true;
        }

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
