/*
 * Sends one email over SMTP with MailBee for the email being processed, using settings stored on
 * the action. RunSpecific validates the raw settings and fills field placeholders into every text
 * setting. It then configures server, port and encryption mode, attaches a file or a folder's
 * files, and connects, greets, logs in and sends, disconnecting afterwards. The hide_sent_data
 * flag is shared with the DataSent handler so the login exchange is masked in the debug log, while
 * other outgoing traffic is logged and cut to 256 bytes per chunk. A failed send or attachment
 * raises an exception rather than returning false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EmailParserBackend.Static;
using MailBee;
using MailBee.Mime;
using MailBee.SmtpMail;
using MailBee.Security;
using System.Runtime.Serialization;

namespace EmailParserBackend.Actions
{
    [Serializable]
    [DataContract]
    public class ActionSendEmail : Action
    {
        /// <summary>
        /// The defaults mean implicit SSL with the default-port rule, and every text setting starts
        /// empty, so validation fails until server, from, to and subject are filled in.
        /// </summary>
        public ActionSendEmail() 
        {
            SMTP_server = "";
            SMTP_user_name = "";
            SMTP_password = "";
            SMTP_security = SMTPSecurityProtocolSendEmail.SSL;
            SMTP_use_default_port = true;
            SMTP_server_port = 465;
            from = "";
            to = "";
            cc = "";
            bcc = "";
            subject = "";
            body_plain_text = "";
            body_html = "";
            attach_files_at = "";
        }

        /// <summary>
        /// Serialized as the integers 0, 1 and 2; the chosen value drives both the default port and
        /// how MailBee starts encryption.
        /// </summary>
        public enum SMTPSecurityProtocolSendEmail
        {
            None = 0,
            SSL = 1,
            TLS = 2
        }

        /// <summary>
        /// True only while Login runs, telling SMTPDataSent to log a placeholder instead of the
        /// outgoing bytes so the credentials sent during login are not written to the debug log; it
        /// is not a data member, so it is not serialized.
        /// </summary>
        private bool hide_sent_data;

        [DataMember]
        public string SMTP_server { get; set; }

        [DataMember]
        public string SMTP_user_name { get; set; }

        [DataMember]
        public string SMTP_password { get; set; }

        [DataMember]
        public SMTPSecurityProtocolSendEmail SMTP_security { get; set; }

        [DataMember]
        public bool SMTP_use_default_port { get; set; }

        /// <summary>
        /// Used only when SMTP_use_default_port is false; otherwise RunSpecific derives the port
        /// from SMTP_security.
        /// </summary>
        [DataMember]
        public int SMTP_server_port { get; set; }

        [DataMember]
        public string from { get; set; }

        [DataMember]
        public string to { get; set; }

        [DataMember]
        public string cc { get; set; }

        [DataMember]
        public string bcc { get; set; }

        [DataMember]
        public string subject { get; set; }

        [DataMember]
        public string body_plain_text { get; set; }

        [DataMember]
        public string body_html { get; set; }

        /// <summary>
        /// May name a single file or a folder; placeholders are filled before the path is checked,
        /// and an empty result means no attachments.
        /// </summary>
        [DataMember]
        public string attach_files_at { get; set; }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            //DATA
            if (this.SMTP_server == null) SMTP_server = "";
            if (this.SMTP_user_name == null) SMTP_user_name = "";
            if (this.SMTP_password == null) SMTP_password = "";
            // Zero is treated as unset and replaced with the implicit-SSL port, so a custom-port
            // setting loaded without a value does not connect to port 0.
            if (SMTP_server_port == 0) SMTP_server_port = 465;
            if (this.from == null) from = "";
            if (this.to == null) to = "";
            if (this.cc == null) cc = "";
            if (this.bcc == null) bcc = "";
            if (this.subject == null) subject = "";
            if (this.body_plain_text == null) body_plain_text = "";
            if (this.body_html == null) body_html = "";
            if (this.attach_files_at == null) attach_files_at = "";
    }

        /// <summary>
        /// Checks the raw templates before placeholders are filled, so a value consisting only of a
        /// placeholder passes here even if it later expands to nothing; cc, bcc, bodies and
        /// credentials may be empty.
        /// </summary>
        private void DoValidation()
        {
            if (String.IsNullOrWhiteSpace(SMTP_server)) throw new Exception("Invalid SMTP server name/IP address entered.");
            if (String.IsNullOrWhiteSpace(from)) throw new Exception("Invalid from address (which can be a name) entered.");
            if (String.IsNullOrWhiteSpace(to)) throw new Exception("Invalid to address (which can be name(s)) entered.");
            if (String.IsNullOrWhiteSpace(subject)) throw new Exception("Invalid subject entered.");
        }

        protected override bool RunSpecific()
        {
            DoValidation();

            // Every setting, including server and credentials, may contain field placeholders
            // resolved against the current email's fields, so one action can send differently for
            // each email.
            String server = ReplacePlaceHoldersWithFieldValues(SMTP_server, EmailProcessor.email_being_processed.fields);
            String server_user_name = ReplacePlaceHoldersWithFieldValues(SMTP_user_name, EmailProcessor.email_being_processed.fields);
            String server_passord = ReplacePlaceHoldersWithFieldValues(SMTP_password, EmailProcessor.email_being_processed.fields);
            String fromProcessed = ReplacePlaceHoldersWithFieldValues(from, EmailProcessor.email_being_processed.fields);
            String toProcessed = ReplacePlaceHoldersWithFieldValues(to, EmailProcessor.email_being_processed.fields);
            String subjectProcessed = ReplacePlaceHoldersWithFieldValues(subject, EmailProcessor.email_being_processed.fields);
            String ccProcessed = ReplacePlaceHoldersWithFieldValues(cc, EmailProcessor.email_being_processed.fields);
            String bccProcessed = ReplacePlaceHoldersWithFieldValues(bcc, EmailProcessor.email_being_processed.fields);
            String bodyPlainProcessed = ReplacePlaceHoldersWithFieldValues(body_plain_text, EmailProcessor.email_being_processed.fields);
            String bodyHtmlProcessed = ReplacePlaceHoldersWithFieldValues(body_html, EmailProcessor.email_being_processed.fields);
            String attachProcessed = ReplacePlaceHoldersWithFieldValues(attach_files_at, EmailProcessor.email_being_processed.fields);

            using (Smtp smtp = new MailBee.SmtpMail.Smtp())
            {
                smtp.DataReceived += new DataTransferEventHandler(SMTPDataReceived);
                smtp.DataSent += new DataTransferEventHandler(SMTPDataSent);

                // Credentials are registered only when both expanded values are non-empty; if
                // either is missing, the server is added without authentication data.
                if ((server_user_name.Length > 0) && (server_passord.Length > 0))
                {
                    smtp.SmtpServers.Add(server, server_user_name, server_passord, AuthenticationMethods.Auto);
                }
                else
                {
                    smtp.SmtpServers.Add(server);
                }

                // The custom port wins when the default-port option is off; otherwise SSL maps to
                // 465, TLS to 587 and None to 25. For example, SMTP_use_default_port false with
                // port 2525 connects to 2525 whatever the security choice.
                smtp.SmtpServers[0].Port = !this.SMTP_use_default_port ? this.SMTP_server_port : SMTP_security == SMTPSecurityProtocolSendEmail.SSL ? 465 : SMTP_security == SMTPSecurityProtocolSendEmail.TLS ? 587 : 25;

                // SSL encrypts from the moment of connecting, while TLS connects in plain text and
                // upgrades with STARTTLS; None sets only the protocol and leaves the startup mode
                // unchanged.
                switch (SMTP_security)
                {
                    case SMTPSecurityProtocolSendEmail.None:
                        smtp.SmtpServers[0].SslProtocol = SecurityProtocol.Auto;
                        break;
                    case SMTPSecurityProtocolSendEmail.SSL:
                        smtp.SmtpServers[0].SslProtocol = SecurityProtocol.Auto;
                        smtp.SmtpServers[0].SslMode = SslStartupMode.OnConnect;
                        break;
                    case SMTPSecurityProtocolSendEmail.TLS:
                        smtp.SmtpServers[0].SslProtocol = SecurityProtocol.Auto;
                        smtp.SmtpServers[0].SslMode = SslStartupMode.UseStartTls;
                        break;
                }

                smtp.From.AsString = fromProcessed;
                smtp.To.AsString = toProcessed;
                smtp.Cc.AsString = ccProcessed;
                smtp.Bcc.AsString = bccProcessed;
                smtp.Subject = subjectProcessed;
                smtp.BodyPlainText = bodyPlainProcessed;
                smtp.BodyHtmlText = bodyHtmlProcessed;

                if (attachProcessed.Length > 0)
                {
                    try
                    {
                        // GetAttributes throws for a path that does not exist, and the catch below
                        // wraps that error with the path so the log shows what was tried.
                        if ((File.GetAttributes(attachProcessed) & FileAttributes.Directory) == FileAttributes.Directory)
                        {
                            // Only files directly inside the folder are attached; subfolders are
                            // not searched.
                            String[] filePaths = Directory.GetFiles(attachProcessed);

                            foreach (String filePrssth in filePaths)
                            {
                                OutputHandler.SendMessage("Attaching file: " + filePrssth, OutputHandler.MessageType.general);
                                smtp.AddAttachment(filePrssth);
                            }
                        }
                        else
                        {
                            OutputHandler.SendMessage("Attaching file: " + attachProcessed, OutputHandler.MessageType.general);
                            smtp.AddAttachment(attachProcessed);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("Failed to attach file(s) from: " + attachProcessed + " (" + ex.Message + ")", ex);
                    }
                }

                OutputHandler.SendMessage("Connecting to SMTP server...", OutputHandler.MessageType.general);
                // Connect, the greeting and login happen in this order before Send.
                bool connected = smtp.Connect();

                bool hello = smtp.Hello();

                OutputHandler.SendMessage("Logging in to SMTP server...", OutputHandler.MessageType.general);
                bool logged_in;
                // The flag is set just around Login and cleared in finally, so even a failed login
                // restores normal logging for the traffic that follows.
                hide_sent_data = true;
                try
                {
                    logged_in = smtp.Login();
                }
                finally
                {
                    hide_sent_data = false;
                }

                OutputHandler.SendMessage("Sending email to SMTP server...", OutputHandler.MessageType.general);

                // Declaring UTF-8 for both the message and the protocol exchange keeps non-ASCII
                // text from field values intact in headers and bodies.
                smtp.Message.Charset = "utf-8";
                smtp.RequestEncoding = Encoding.UTF8;

                if (smtp.Send() == true)
                {
                    OutputHandler.SendMessage("Email successfully delivered.", OutputHandler.MessageType.general);
                }
                else
                {
                    // Disconnect errors are swallowed so that the delivery failure thrown below is
                    // the exception the caller sees.
                    try
                    {
                        bool result = smtp.Disconnect();
                    }
                    catch { }

                    throw new Exception("Email failed to be delivered");
                }

                try
                {
                    bool result = smtp.Disconnect();
                }
                catch { }
            }

            return true;
        }

        /// <summary>
        /// Logs each chunk MailBee writes to the server. Chunks of 256 bytes or more are cut, so a
        /// 1000-byte chunk logs its first 256 bytes followed by " ...". Exceptions are swallowed so
        /// that a logging problem cannot abort the transfer.
        /// </summary>
        private void SMTPDataSent(object sender, DataTransferEventArgs e)
        {
            try
            {
                String buf;

                if (hide_sent_data)
                {
                    buf = "(login data hidden)";
                }
                else if (e.Data.Length < 256)
                {
                    buf = System.Text.Encoding.Default.GetString(e.Data);
                }
                else
                {
                    byte[] buf256 = new byte[256];
                    System.Buffer.BlockCopy(e.Data, 0, buf256, 0, 256);
                    buf = System.Text.Encoding.Default.GetString(buf256) + " ...";
                }

                OutputHandler.SendMessage("SMTP sending: "+buf, OutputHandler.MessageType.debug);
            }
            catch { }
        }

        /// <summary>
        /// Logs server replies in full, decoded with the system default encoding; failures are
        /// ignored for the same reason as in SMTPDataSent.
        /// </summary>
        private void SMTPDataReceived(object sender, DataTransferEventArgs e)
        {
            try
            {
                String buf = System.Text.Encoding.Default.GetString(e.Data);
                OutputHandler.SendMessage("SMTP received: "+buf, OutputHandler.MessageType.debug);
            }
            catch { }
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
