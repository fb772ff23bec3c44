// Stand-in for the MailBee.NET mail library (not served by any registry), written from the backend's calls.
// A POP3 client over MailKit's Pop3Client. Message indexes are 1-based here, as on the server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MailBee.Mime;
using MailBee.Security;
using MimeKit;

namespace MailBee.Pop3Mail
{
    public enum Pop3InboxPreloadOptions { None }

    public class Pop3 : IDisposable
    {
        readonly MailKit.Net.Pop3.Pop3Client client = new MailKit.Net.Pop3.Pop3Client();
        string lastResponse = "";

        // Nothing is loaded ahead; the message list is read when it is asked for.
        public Pop3InboxPreloadOptions InboxPreloadOptions { get; set; }

        // OnConnect: TLS from the start; Manual: a plain connection.
        public SslStartupMode SslMode { get; set; } = SslStartupMode.Manual;

        public bool IsConnected => client.IsConnected;

        public bool IsLoggedIn => client.IsAuthenticated;

        public bool Connect(string host, int port) => Session.Connect(client, host, port, SslMode);

        public bool Login(string user, string password, AuthenticationMethods methods) => Session.Login(client, user, password, methods);

        public bool Noop2()
        {
            client.NoOp();
            return true;
        }

        // Ends the session with QUIT, so the messages marked as deleted are removed.
        public bool Disconnect()
        {
            client.Disconnect(true);
            return true;
        }

        public void Dispose() => client.Dispose();

        // Runs a command whose reply GetServerResponse then gives. UIDL (the unique-id list) is the one known here.
        public bool ExecuteCustomCommand(string command, bool multiline)
        {
            if (!command.Trim().Equals("UIDL", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("POP3 command not supported: " + command);
            IList<string> uids = client.GetMessageUids();
            var response = new StringBuilder("+OK\r\n");
            for (int i = 0; i < uids.Count; i++)
                response.Append(i + 1).Append(' ').Append(uids[i]).Append("\r\n");
            lastResponse = response.Append(".\r\n").ToString();
            return true;
        }

        public string GetServerResponse() => lastResponse;

        public MailMessage DownloadEntireMessage(int index) =>
            new MailMessage(client.GetMessage(index - 1)) { IndexOnServer = index };

        // A list rather than an array, so that Reverse() reads as LINQ's in the callers.
        public IList<string> GetMessageUids() => client.GetMessageUids();

        // The headers of count messages from the index start on.
        public MailMessageCollection DownloadMessageHeaders(int start, int count)
        {
            var messages = new List<MailMessage>();
            for (int index = start; index < start + count; index++)
            {
                using (var stream = client.GetStream(index - 1, true))
                    messages.Add(new MailMessage(MimeMessage.Load(stream)) { IndexOnServer = index });
            }
            return new MailMessageCollection(messages);
        }

        public bool DeleteMessage(int index)
        {
            client.DeleteMessage(index - 1);
            return true;
        }

        // 0 when no message has this unique id.
        public int GetMessageIndexFromUid(string uid) => GetMessageUids().IndexOf(uid) + 1;

        public int InboxMessageCount => client.Count;

        // null when there is no message at this index.
        public string GetMessageUidFromIndex(int index) =>
            index >= 1 && index <= client.Count ? client.GetMessageUid(index - 1) : null;
    }
}
