// Stand-in for the MailBee.NET mail library (not served by any registry), written from the backend's calls.
// A mail message over a MimeKit MimeMessage: headers, addresses and attachments are live views of it, and
// setting a body rebuilds the message body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using MimeKit.Text;

namespace MailBee.Mime
{
    public class MailMessage
    {
        MimeMessage mime;
        AttachmentCollection attachments;
        string charset;

        public MailMessage() : this(new MimeMessage()) { }

        internal MailMessage(MimeMessage message) { Use(message); }

        internal MimeMessage Mime => mime;

        void Use(MimeMessage message)
        {
            mime = message;
            attachments = new AttachmentCollection(this, message.BodyParts.Where(IsFile).Select(a => new Attachment(a)));
        }

        // A part that is an attachment, carries a file name (inline files too) or is an attached message.
        static bool IsFile(MimeEntity part) =>
            part.IsAttachment || part is MessagePart || !string.IsNullOrEmpty(part.ContentDisposition?.FileName ?? part.ContentType.Name);

        public bool LoadMessage(string path)
        {
            Use(MimeMessage.Load(path));
            return true;
        }

        public bool LoadMessage(byte[] data)
        {
            Use(MimeMessage.Load(new MemoryStream(data)));
            return true;
        }

        public bool SaveMessage(string path)
        {
            mime.WriteTo(path);
            return true;
        }

        // The stream is left open.
        public bool SaveMessage(Stream stream)
        {
            mime.WriteTo(stream);
            return true;
        }

        public string BodyPlainText
        {
            get { return mime.TextBody ?? ""; }
            set { SetBodies(value ?? "", BodyHtmlText); }
        }

        public string BodyHtmlText
        {
            get { return mime.HtmlBody ?? ""; }
            set { SetBodies(BodyPlainText, value ?? ""); }
        }

        public bool MakePlainBodyFromHtmlBody()
        {
            SetBodies(HtmlToPlainText(BodyHtmlText), BodyHtmlText);
            return true;
        }

        public EmailAddress From => new EmailAddress(mime.From.Mailboxes.FirstOrDefault(), mime.From);
        public EmailAddressCollection To => new EmailAddressCollection(mime.To);
        public EmailAddressCollection Cc => new EmailAddressCollection(mime.Cc);
        public EmailAddressCollection Bcc => new EmailAddressCollection(mime.Bcc);
        public EmailAddressCollection ReplyTo => new EmailAddressCollection(mime.ReplyTo);

        public string Subject
        {
            get { return mime.Subject ?? ""; }
            set { mime.Subject = value ?? ""; }
        }

        // Local time; DateTime.MinValue when the message has no date.
        public DateTime Date
        {
            get { return mime.Date == DateTimeOffset.MinValue ? DateTime.MinValue : mime.Date.LocalDateTime; }
            set { mime.Date = new DateTimeOffset(value); }
        }

        // The header block as it stands in the message.
        public string RawHeader
        {
            get
            {
                var stream = new MemoryStream();
                mime.Headers.WriteTo(stream);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        // The 1-based index on the POP3 server this message came from.
        public int IndexOnServer { get; internal set; }

        // The character set of the text bodies.
        public string Charset
        {
            get { return charset; }
            set
            {
                charset = value;
                foreach (TextPart part in mime.BodyParts.OfType<TextPart>().Where(p => !p.IsAttachment))
                    part.SetText(value, part.Text);
            }
        }

        public AttachmentCollection Attachments => attachments;

        public System.Net.Mail.MailMessage ConvertToSystemNetMail()
        {
            var result = new System.Net.Mail.MailMessage();
            EmailAddress from = From;
            if (from.Email.Length > 0)
                result.From = from.ToSystemNetMail();
            foreach (EmailAddress address in To) result.To.Add(address.ToSystemNetMail());
            foreach (EmailAddress address in Cc) result.CC.Add(address.ToSystemNetMail());
            foreach (EmailAddress address in Bcc) result.Bcc.Add(address.ToSystemNetMail());
            foreach (EmailAddress address in ReplyTo) result.ReplyToList.Add(address.ToSystemNetMail());
            result.Subject = Subject;
            if (BodyPlainText.Length > 0)
                result.AlternateViews.Add(System.Net.Mail.AlternateView.CreateAlternateViewFromString(BodyPlainText, Encoding.UTF8, "text/plain"));
            if (BodyHtmlText.Length > 0)
                result.AlternateViews.Add(System.Net.Mail.AlternateView.CreateAlternateViewFromString(BodyHtmlText, Encoding.UTF8, "text/html"));
            foreach (Attachment attachment in attachments)
                result.Attachments.Add(new System.Net.Mail.Attachment(new MemoryStream(attachment.GetData()),
                    attachment.Filename.Length > 0 ? attachment.Filename : null, attachment.Entity.ContentType.MimeType));
            return result;
        }

        void SetBodies(string plain, string html)
        {
            if (plain != BodyPlainText || html != BodyHtmlText)
                Rebuild(plain, html);
        }

        // Builds the body again from the two texts, the attachments and the inline parts the HTML refers to
        // (those with a Content-Id).
        internal void Rebuild(string plain, string html)
        {
            List<MimeEntity> parts = mime.BodyParts.Where(p => !(p is TextPart) || IsFile(p))
                .Union(attachments.Select(a => a.Entity)).ToList();
            var builder = new BodyBuilder();
            if (plain.Length > 0) builder.TextBody = plain;
            if (html.Length > 0) builder.HtmlBody = html;
            foreach (MimeEntity part in parts)
                (!part.IsAttachment && part.ContentId != null ? builder.LinkedResources : builder.Attachments).Add(part);
            mime.Body = builder.ToMessageBody();
            if (charset != null) Charset = charset;
        }

        static readonly HashSet<HtmlTagId> lineBreakingTags = new HashSet<HtmlTagId>
        {
            HtmlTagId.Br, HtmlTagId.P, HtmlTagId.Div, HtmlTagId.TR, HtmlTagId.LI, HtmlTagId.H1, HtmlTagId.H2,
            HtmlTagId.H3, HtmlTagId.H4, HtmlTagId.H5, HtmlTagId.H6, HtmlTagId.Table, HtmlTagId.BlockQuote, HtmlTagId.HR
        };

        // The text of the HTML: no tags, scripts or styles, entities decoded, a line break for each block.
        static string HtmlToPlainText(string html)
        {
            var text = new StringBuilder();
            var tokenizer = new HtmlTokenizer(new StringReader(html));
            bool hidden = false;
            while (tokenizer.ReadNextToken(out HtmlToken token))
            {
                if (token is HtmlTagToken tag)
                {
                    if (tag.Id == HtmlTagId.Script || tag.Id == HtmlTagId.Style || tag.Id == HtmlTagId.Title)
                        hidden = !tag.IsEndTag && !tag.IsEmptyElement;
                    else if (lineBreakingTags.Contains(tag.Id) && (tag.Id == HtmlTagId.Br || tag.IsEndTag || tag.Id == HtmlTagId.P))
                        text.Append("\r\n");
                }
                else if (token is HtmlDataToken data && !(token is HtmlScriptDataToken) && !hidden)
                {
                    text.Append(System.Text.RegularExpressions.Regex.Replace(data.Data, @"\s+", " "));
                }
            }
            return System.Text.RegularExpressions.Regex.Replace(text.ToString(), @" *\r\n *", "\r\n").Trim();
        }
    }
}
