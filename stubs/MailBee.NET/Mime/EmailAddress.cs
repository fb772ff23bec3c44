// Stand-in for the MailBee.NET mail library (not served by any registry), written from the backend's calls.
// E-mail addresses; those taken from a message write their changes back to its header.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MimeKit;

namespace MailBee.Mime
{
    public class EmailAddress
    {
        MailboxAddress mailbox;
        readonly InternetAddressList header;

        public EmailAddress() { }

        internal EmailAddress(MailboxAddress mailbox, InternetAddressList header = null)
        {
            this.mailbox = mailbox;
            this.header = header;
        }

        // "Name <address>" or the address alone; set, it is parsed.
        public string AsString
        {
            get { return mailbox?.ToString() ?? ""; }
            set
            {
                mailbox = string.IsNullOrWhiteSpace(value) ? null
                    : MailboxAddress.TryParse(value, out MailboxAddress parsed) ? parsed
                    : InternetAddressList.Parse(value).Mailboxes.FirstOrDefault();
                if (header == null) return;
                header.Clear();
                if (mailbox != null) header.Add(mailbox);
            }
        }

        public string Email => mailbox?.Address ?? "";

        public string DisplayName => mailbox?.Name ?? "";

        internal System.Net.Mail.MailAddress ToSystemNetMail() => new System.Net.Mail.MailAddress(Email, DisplayName);
    }

    // The mailboxes of one address header of a message.
    public class EmailAddressCollection : IEnumerable<EmailAddress>
    {
        readonly InternetAddressList header;

        internal EmailAddressCollection(InternetAddressList header) { this.header = header; }

        public int Count => header.Mailboxes.Count();

        // A comma-separated list; "" empties the header.
        public string AsString
        {
            get { return header.ToString(); }
            set
            {
                header.Clear();
                if (!string.IsNullOrWhiteSpace(value))
                    header.AddRange(InternetAddressList.Parse(value));
            }
        }

        // Removes the mailboxes with this address.
        public bool Remove(string email)
        {
            List<MailboxAddress> found = header.OfType<MailboxAddress>()
                .Where(m => string.Equals(m.Address ?? "", email, StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (MailboxAddress mailbox in found)
                header.Remove(mailbox);
            return found.Count > 0;
        }

        public IEnumerator<EmailAddress> GetEnumerator() =>
            header.Mailboxes.Select(m => new EmailAddress(m)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MailMessageCollection : System.Collections.ObjectModel.ReadOnlyCollection<MailMessage>
    {
        internal MailMessageCollection(IList<MailMessage> messages) : base(messages) { }
    }
}
