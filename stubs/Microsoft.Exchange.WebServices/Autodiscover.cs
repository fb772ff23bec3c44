// Stand-in for the Exchange Web Services client: autodiscovery and tracing (see ExchangeService.cs).
// A mailbox of the folder-tree model is found by its address: the mailboxes of this machine are the
// folders <application data>/Exchange/<address>, and the discovered service Url is the file: URL of the
// address's folder. Each step is written to the TraceListener while TraceEnabled is set.
using System;
using System.IO;

namespace Microsoft.Exchange.WebServices.Data
{
    public interface ITraceListener
    {
        void Trace(string trace_type, string trace_message);
    }

    public partial class ExchangeService
    {
        public bool TraceEnabled { get; set; }
        public ITraceListener TraceListener { get; set; }

        /// <summary>The folder that holds one mailbox folder for each address.</summary>
        public static string MailboxesFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Exchange");

        void Trace(string trace_type, string trace_message)
        {
            if (TraceEnabled && TraceListener != null)
                TraceListener.Trace(trace_type, trace_message);
        }

        /// <summary>Sets Url to the mailbox of the address, or throws when this machine holds none.</summary>
        public void AutodiscoverUrl(string email_address)
        {
            Trace("AutodiscoverConfiguration", "Starting autodiscovery for " + email_address);
            int at = (email_address ?? "").IndexOf('@');
            if (at <= 0 || at == email_address.Length - 1 || email_address.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ServiceRequestException("Autodiscover: " + email_address + " is not an email address.");
            string mailbox = Path.Combine(MailboxesFolder, email_address);
            Trace("AutodiscoverRequest", "Looking for the mailbox folder " + mailbox);
            if (!Directory.Exists(mailbox))
            {
                Trace("AutodiscoverResponse", "No mailbox folder for " + email_address);
                throw new ServiceRequestException("The Autodiscover service couldn't find a mailbox for " + email_address + ".");
            }
            Url = new Uri(mailbox);
            Trace("AutodiscoverResponse", "Mailbox found at " + Url);
        }
    }
}
