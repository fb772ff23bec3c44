// Stand-in for the MailBee.NET mail library (not served by any registry), written from the backend's calls.
// An IMAP client over MailKit's ImapClient: one selected folder, envelopes, search and sort, moves,
// deletes, and IDLE, whose server data reaches DataReceived as raw bytes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using MailBee.Mime;
using MailBee.Security;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;

namespace MailBee.ImapMail
{
    [Flags]
    public enum EnvelopeParts { None = 0, InternalDate = 1, Envelope = 2 }

    public static class ImapUtils
    {
        // The text as an IMAP quoted string.
        public static string ToQuotedString(string text) => "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }

    public class Envelope
    {
        internal Envelope(IMessageSummary summary)
        {
            Uid = summary.UniqueId.Id;
            DateReceived = summary.InternalDate?.LocalDateTime ?? DateTime.MinValue;
            Date = summary.Envelope?.Date?.LocalDateTime ?? DateTime.MinValue;
            Subject = summary.Envelope?.Subject ?? "";
            From = new EmailAddress(summary.Envelope?.From.Mailboxes.FirstOrDefault());
        }

        public long Uid { get; }
        // When the server received the message (INTERNALDATE), local time.
        public DateTime DateReceived { get; }
        public DateTime Date { get; }
        public string Subject { get; }
        public EmailAddress From { get; }
    }

    public class EnvelopeCollection : ReadOnlyCollection<Envelope>
    {
        public EnvelopeCollection() : base(new List<Envelope>()) { }

        internal EnvelopeCollection(IEnumerable<Envelope> envelopes) : base(envelopes.ToList()) { }
    }

    public class UidCollection : ReadOnlyCollection<long>
    {
        internal UidCollection(IEnumerable<UniqueId> uids) : base(uids.Select(u => (long)u.Id).ToList()) { }

        public long[] ToArray() => Items.ToArray();
    }

    public class Folder
    {
        internal Folder(string name) { Name = name; }

        // The full name, as SelectFolder and MoveMessages take it.
        public string Name { get; }
    }

    public class FolderCollection : ReadOnlyCollection<Folder>
    {
        internal FolderCollection(IEnumerable<Folder> folders) : base(folders.ToList()) { }
    }

    public class Imap : IDisposable
    {
        readonly ImapClient client;
        IMailFolder folder;
        CancellationTokenSource idleDone;
        readonly ManualResetEventSlim idleEnded = new ManualResetEventSlim(true);

        public Imap()
        {
            client = new ImapClient(new TransferLogger(this, () => null, () => DataReceived));
        }

        // Every byte the server sends, IDLE's untagged replies included, on the thread that reads it.
        public event DataTransferEventHandler DataReceived;

        // OnConnect: TLS from the start; Manual: a plain connection.
        public SslStartupMode SslMode { get; set; } = SslStartupMode.Manual;

        public bool IsConnected => client.IsConnected;
        public bool IsLoggedIn => client.IsAuthenticated;
        public bool IsIdle { get; private set; }
        // Whether IDLE ended with an error rather than by StopIdle.
        public bool IsAborted { get; private set; }

        public bool Connect(string host, int port) => Session.Connect(client, host, port, SslMode);

        public bool Login(string user, string password, AuthenticationMethods methods) => Session.Login(client, user, password, methods);

        public bool SelectFolder(string name)
        {
            IMailFolder selected = client.GetFolder(name);
            selected.Open(FolderAccess.ReadWrite);
            folder = selected;
            return true;
        }

        public bool Noop()
        {
            client.NoOp();
            return true;
        }

        public bool Disconnect()
        {
            client.Disconnect(true);
            return true;
        }

        public void Dispose() => client.Dispose();

        // The extension's name when the server announces it, else null.
        public string GetExtension(string name) =>
            Enum.TryParse(name, true, out ImapCapabilities capability) && capability != ImapCapabilities.None
                && (client.Capabilities & capability) == capability ? name : null;

        public int MessageCount => folder.Count;

        public EnvelopeCollection DownloadEnvelopes(string messageSet, bool isUid) =>
            DownloadEnvelopes(messageSet, isUid, EnvelopeParts.InternalDate | EnvelopeParts.Envelope, 0);

        // The envelopes of a set of UIDs or 1-based indexes ("ALL" for every message), in mailbox order.
        // bodyBytes is how much of each body to fetch along; the envelopes here carry none.
        public EnvelopeCollection DownloadEnvelopes(string messageSet, bool isUid, EnvelopeParts parts, int bodyBytes)
        {
            MessageSummaryItems items = MessageSummaryItems.UniqueId;
            if ((parts & EnvelopeParts.InternalDate) != 0) items |= MessageSummaryItems.InternalDate;
            if ((parts & EnvelopeParts.Envelope) != 0) items |= MessageSummaryItems.Envelope;
            IList<IMessageSummary> summaries;
            if (folder.Count == 0)
                summaries = new List<IMessageSummary>();
            else if (messageSet.Equals("ALL", StringComparison.OrdinalIgnoreCase))
                summaries = folder.Fetch(0, -1, items);
            else
                summaries = folder.Fetch(Uids(messageSet, isUid), items);
            return new EnvelopeCollection(summaries.OrderBy(s => s.Index).Select(s => new Envelope(s)));
        }

        public MailMessage DownloadEntireMessage(long id, bool isUid) =>
            new MailMessage(isUid ? folder.GetMessage(new UniqueId((uint)id)) : folder.GetMessage((int)id - 1));

        // Returns a UidCollection; the query is IMAP search syntax (see ParseQuery).
        public object Search(bool returnUids, string query, string charset)
        {
            if (!returnUids) throw new NotSupportedException("Only UIDs are returned.");
            return new UidCollection(folder.Search(ParseQuery(query)));
        }

        // Returns a UidCollection; sort is IMAP SORT syntax such as "REVERSE ARRIVAL".
        public object SortedSearch(bool returnUids, string query, string charset, string sort)
        {
            if (!returnUids) throw new NotSupportedException("Only UIDs are returned.");
            var orderBy = new List<OrderBy>();
            bool reverse = false;
            foreach (string key in sort.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (key.Equals("REVERSE", StringComparison.OrdinalIgnoreCase)) { reverse = true; continue; }
                orderBy.Add(new OrderBy((OrderByType)Enum.Parse(typeof(OrderByType), key, true), reverse ? SortOrder.Descending : SortOrder.Ascending));
                reverse = false;
            }
            return new UidCollection(folder.Sort(ParseQuery(query), orderBy));
        }

        public bool CreateFolder(string name)
        {
            client.GetFolder(client.PersonalNamespaces[0]).Create(name, true);
            return true;
        }

        public bool MoveMessages(string messageSet, bool isUid, string targetFolder)
        {
            folder.MoveTo(Uids(messageSet, isUid), client.GetFolder(targetFolder));
            return true;
        }

        // Marks the messages as deleted; Expunge removes them.
        public bool DeleteMessages(string messageSet, bool isUid)
        {
            folder.AddFlags(Uids(messageSet, isUid), MessageFlags.Deleted, true);
            return true;
        }

        public bool Expunge()
        {
            folder.Expunge();
            return true;
        }

        public FolderCollection DownloadFolders() =>
            new FolderCollection(client.GetFolders(client.PersonalNamespaces[0]).Select(f => new Folder(f.FullName)));

        // Idles on the selected folder until StopIdle is called; blocks the calling thread.
        public bool Idle()
        {
            var done = new CancellationTokenSource();
            idleDone = done;
            idleEnded.Reset();
            IsIdle = true;
            try
            {
                client.Idle(done.Token);
            }
            catch
            {
                IsAborted = true;
                throw;
            }
            finally
            {
                IsIdle = false;
                idleEnded.Set();
            }
            return true;
        }

        public void StopIdle() => idleDone?.Cancel();

        // Waits until Idle has returned.
        public bool EndIdle()
        {
            idleEnded.Wait();
            return true;
        }

        // A comma list of numbers and n:m ranges; with isUid false these are 1-based indexes, whose UIDs are fetched.
        IList<UniqueId> Uids(string messageSet, bool isUid)
        {
            var numbers = new List<uint>();
            foreach (string part in messageSet.Split(','))
            {
                string[] bounds = part.Trim().Split(':');
                uint first = uint.Parse(bounds[0]), last = uint.Parse(bounds[bounds.Length - 1]);
                for (uint n = Math.Min(first, last); n <= Math.Max(first, last); n++)
                    numbers.Add(n);
            }
            if (isUid)
                return numbers.Select(n => new UniqueId(n)).ToList();
            return folder.Fetch(numbers.Select(n => (int)n - 1).ToList(), MessageSummaryItems.UniqueId).Select(s => s.UniqueId).ToList();
        }

        // The search keys ALL, DELETED, NOT <key> and SUBJECT <string>, joined by AND.
        static SearchQuery ParseQuery(string query)
        {
            List<string> tokens = Regex.Matches(query, "\"((?:\\\\.|[^\"\\\\])*)\"|(\\S+)").Cast<Match>()
                .Select(m => m.Groups[1].Success ? Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1") : m.Groups[2].Value).ToList();
            int position = 0;
            SearchQuery result = SearchQuery.All;
            while (position < tokens.Count)
                result = result.And(ParseKey(tokens, ref position));
            return result;
        }

        static SearchQuery ParseKey(List<string> tokens, ref int position)
        {
            string key = tokens[position++].ToUpperInvariant();
            switch (key)
            {
                case "ALL": return SearchQuery.All;
                case "DELETED": return SearchQuery.Deleted;
                case "NOT": return SearchQuery.Not(ParseKey(tokens, ref position));
                case "SUBJECT": return SearchQuery.SubjectContains(tokens[position++]);
                default: throw new NotSupportedException("IMAP search key not supported: " + key);
            }
        }
    }
}
