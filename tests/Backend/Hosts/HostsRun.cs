// The host tests' shared steps: an email fetched through its source and run through the items configured in
// Settings, as ProcessEmail runs them once the licence check has let it through; waiting; and a small SMTP
// server on 127.0.0.1 that keeps what it is sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using EmailParserBackend;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Static;
using Action = EmailParserBackend.Actions.Action;

static class HostsRun
{
    /// <summary>What the source's checks and the actions of the last run sent to the output.</summary>
    public static string Output = "";

    public static string Mime(string subject, string body = "Order #4711") =>
        "From: Shop <shop@example.com>\r\nTo: me@example.com\r\nSubject: " + subject + "\r\nDate: Fri, 18 Dec 2026 10:00:00 +0000\r\n" +
        "Message-ID: <" + Guid.NewGuid().ToString("N") + "@example.com>\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + body + "\r\n";

    public static string TempFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ep-hosts-" + Guid.NewGuid().ToString("N"))).FullName;

    /// <summary>Makes the source the only one in Settings, with the actions under it.</summary>
    public static void Configure(EmailSource source, params Action[] actions)
    {
        Settings.email_sources.Clear(); Settings.parsers.Clear(); Settings.actions.Clear();
        Settings.email_sources.Add(source);
        foreach (Action action in actions)
        {
            action.apply_to_output_from_id = source.id;
            action.run_condition = Action.RunCondition.WhenEmailsAreAvailableFromThisEmailSource;
            Settings.actions.Add(action);
        }
    }

    /// <summary>Checks the source until the number of emails (those wanted, when given) is queued and returns their uids.</summary>
    public static List<string> CheckUntilQueued(EmailSource source, int count = 1, Func<string, bool> wanted = null, int seconds = 30)
    {
        var uids = new List<string>();
        ulong output_from = OutputHandler.GetLastKnownOutputId();
        WaitFor(() =>
        {
            if (source.DequeueEmail() is string uid) { if (wanted == null || wanted(uid)) uids.Add(uid); }
            else source.CheckForNewEmailsAndUpdateStatusIfRequired();
            return uids.Count >= count;
        }, seconds);
        Output = string.Join("\n", OutputHandler.GetOutput(output_from).Select(x => x.Item2)) + "\nstatus: " + source.GetStatus();
        return uids;
    }

    /// <summary>Fetches the email through its source and runs the configured actions on it.</summary>
    public static Email Process(EmailSource source, string uid)
    {
        ulong output_from = OutputHandler.GetLastKnownOutputId();
        // as GetEmailFromUid fetches it, short of the processed-emails database, which is named after the entry
        // assembly that a test host lacks
        EmailProcessor.email_being_processed = (Email)typeof(EmailSource).GetMethod("GetEmailFromUidSpecific", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(source, new object[] { uid });
        try
        {
            EmailProcessor.RunEmailFilters();
            EmailProcessor.RunEmailParsers();
            EmailProcessor.RunActionsFeededByEmailSourcesFiltersOrParsers();
            return EmailProcessor.email_being_processed;
        }
        finally
        {
            EmailProcessor.email_being_processed = null;
            Output = string.Join("\n", OutputHandler.GetOutput(output_from).Select(x => x.Item2));
        }
    }

    public static bool WaitFor(Func<bool> condition, int seconds)
    {
        for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(300))
            if (condition()) return true;
        return condition();
    }

    /// <summary>The path of a folder of the repository (found upwards from the tests' output).</summary>
    public static string RepositoryPath(string relative)
    {
        var dir = new DirectoryInfo(Path.GetDirectoryName(new Uri(typeof(HostsRun).Assembly.CodeBase).LocalPath));
        while (!File.Exists(Path.Combine(dir.FullName, "EmailParser.sln"))) dir = dir.Parent;
        return Path.Combine(dir.FullName, relative);
    }
}

/// <summary>An SMTP server on 127.0.0.1 (plain, no login) that keeps each message with its envelope.</summary>
class SmtpSink : IDisposable
{
    public class Received { public string from; public List<string> to = new List<string>(); public MimeKit.MimeMessage message; }

    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    public readonly List<Received> received = new List<Received>();
    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public SmtpSink()
    {
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); } catch { return; }
                using (client) try { Talk(client.GetStream()); } catch (IOException) { }
            }
        }) { IsBackground = true }.Start();
    }

    void Talk(NetworkStream stream)
    {
        Encoding bytes = Encoding.GetEncoding(28591);
        var reader = new StreamReader(stream, bytes);
        var writer = new StreamWriter(stream, bytes) { AutoFlush = true, NewLine = "\r\n" };
        writer.WriteLine("220 sink ESMTP");
        var mail = new Received();
        for (string line; (line = reader.ReadLine()) != null;)
        {
            string verb = line.Split(' ')[0].ToUpperInvariant();
            string address = line.Contains("<") ? line.Substring(line.IndexOf('<') + 1).Split('>')[0] : "";
            if (verb == "EHLO") { writer.WriteLine("250-sink"); writer.WriteLine("250 8BITMIME"); }
            else if (verb == "MAIL") { mail.from = address; writer.WriteLine("250 OK"); }
            else if (verb == "RCPT") { mail.to.Add(address); writer.WriteLine("250 OK"); }
            else if (verb == "DATA")
            {
                writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                var data = new StringBuilder();
                for (string l; (l = reader.ReadLine()) != null && l != ".";)
                    data.Append(l.StartsWith(".") ? l.Substring(1) : l).Append("\r\n");
                mail.message = MimeKit.MimeMessage.Load(new MemoryStream(bytes.GetBytes(data.ToString())));
                lock (received) received.Add(mail);
                mail = new Received();
                writer.WriteLine("250 OK queued");
            }
            else if (verb == "QUIT") { writer.WriteLine("221 Bye"); return; }
            else writer.WriteLine("250 OK");
        }
    }

    public void Dispose() => listener.Stop();
}
