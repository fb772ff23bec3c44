// Each email source against its host: it finds new mail and queues it, the email is fetched and run
// through the actions under the source, and its mail is listed, moved and deleted through it. IMAP and
// POP3 talk to Dovecot on 127.0.0.1 (.ci/services.sh), Exchange to the EWS stand-in's folder mailbox,
// Gmail to the Google APIs stand-in.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using EmailParserBackend;
using EmailParserBackend.Actions;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Google;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using Xunit;
using static HostsRun;

/// <summary>
/// Every test follows one sequence. Configure makes a single source the only entry in the static
/// Settings, with one action beneath it. A first CheckForNewEmailsAndUpdateStatusIfRequired call
/// connects the source, and mail is then placed on the host. CheckUntilQueued polls until the uid
/// appears, and Process runs the action, whose effect is then read back from the host. A second
/// Configure call swaps the move action for a deleter while the same connected source is kept.
/// xUnit runs the tests of one collection one at a time, so the Backend collection keeps these
/// tests apart from the others that share Settings and the output handler.
/// </summary>
[Collection("Backend")]
public class HostsSourceTests
{
    /// <summary>
    /// Serves as both the login name and the password for every Dovecot session and source below.
    /// </summary>
    const string dovecot_user = "emailparser";

    [Fact]
    public void Folder_source_queues_new_eml_and_msg_files_lists_them_and_moves_and_deletes_them()
    {
        // The test uses three fresh folders: the watched inbox, the move destination, and a folder
        // outside the inbox. The eml is written in that outside folder before conversion, so the
        // inbox holds only the two files that are expected to be queued.
        string inbox = TempFolder(), done = TempFolder(), elsewhere = TempFolder();
        var source = new EmailSourceFileSystemFolder { id = 801, name = "folder", folder_path = inbox };
        Configure(source, new ActionMoveEmail { id = 802, name = "move", destination_folder = done });
        // The first check runs on an empty inbox, so it only establishes the connected status and
        // queues nothing.
        source.CheckForNewEmailsAndUpdateStatusIfRequired();
        Assert.Contains("connected", source.GetStatus());

        File.WriteAllText(Path.Combine(inbox, "order.eml"), Mime("Order as eml"));
        File.WriteAllText(Path.Combine(elsewhere, "order.eml"), Mime("Order as msg"));
        new MailBee.Outlook.MsgConvert().EmlToMsg(Path.Combine(elsewhere, "order.eml"), Path.Combine(inbox, "order.msg"));
        // The queued uids are file paths: the later EndsWith checks and File.Exists(msg) rely on
        // that.
        var queued = CheckUntilQueued(source, 2);
        Assert.True(queued.Count == 2, Output);

        // One page of size 10 covers both files; Item2 is compared with the file count and Item1
        // holds the uids of the page.
        var listed = source.GetListOfEmailUids("", Service.EmailSortOrder.by_date_ascending, 1, 10);
        Assert.Equal(2, listed.Item2);
        // The subjects are sorted before comparing, so the check does not depend on the order in
        // which the two files are listed.
        Assert.Equal(new[] { "Order as eml", "Order as msg" }, source.GetListOfBriefEmailsSpecific(listed.Item1).Select(b => b.subject).OrderBy(s => s));

        string msg = queued.Single(uid => uid.EndsWith(".msg"));
        // Processing moves the msg file into done, so afterwards it exists there and no longer at
        // its uid path.
        Assert.Equal("Order as msg", Process(source, msg).fields.GetValue("Subject"));
        Assert.True(File.Exists(Path.Combine(done, "order.msg")) && !File.Exists(msg), Output);

        // The deleter replaces the move action under the same source; the eml's uid from the
        // earlier queue is still valid, because only the msg was moved.
        Configure(source, new ActionEmailDeleter { id = 803, name = "delete" });
        Process(source, queued.Single(uid => uid.EndsWith(".eml")));
        Assert.Empty(Directory.GetFiles(inbox));
        source.Reset();
    }

    /// <summary>
    /// Each call opens a new IMAP session on port 143 without TLS, separate from the source's own
    /// connection; callers dispose it.
    /// </summary>
    static ImapClient Dovecot()
    {
        var imap = new ImapClient();
        imap.Connect("127.0.0.1", 143, MailKit.Security.SecureSocketOptions.None);
        imap.Authenticate(dovecot_user, dovecot_user);
        return imap;
    }

    /// <summary>
    /// The message is appended straight into the folder over IMAP, and Mime gives it a fresh
    /// Message-ID.
    /// </summary>
    static void Deliver(string subject, string folder = "INBOX")
    {
        using (ImapClient imap = Dovecot())
            imap.GetFolder(folder).Append(MimeKit.MimeMessage.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(Mime(subject)))));
    }

    /// <summary>
    /// The folder is opened read-only and messages flagged Deleted are not counted, so a message
    /// that was moved away but not yet expunged counts as gone. Subjects match by containment, so
    /// "X" would also count "X 2".
    /// </summary>
    static int CountInFolder(string folder, string subject)
    {
        using (ImapClient imap = Dovecot())
        {
            IMailFolder mail_folder = imap.GetFolder(folder);
            mail_folder.Open(FolderAccess.ReadOnly);
            return mail_folder.Search(SearchQuery.SubjectContains(subject).And(SearchQuery.NotDeleted)).Count;
        }
    }

    [Fact]
    public void Imap_source_is_told_of_new_mail_while_idling_lists_moves_and_deletes_it_on_dovecot()
    {
        // a folder of its own, apart from other runs' mail
        string subject = "IMAP order " + Guid.NewGuid().ToString("N"), folder = "Inbox-" + Guid.NewGuid().ToString("N");
        // The per-run folder is created under the first personal namespace; the true argument
        // makes it a folder that can hold messages.
        using (ImapClient imap = Dovecot())
            imap.GetFolder(imap.PersonalNamespaces[0]).Create(folder, true);
        // Activator with nonPublic true reaches a constructor of EmailSourceIMAP that is not
        // public.
        var source = (EmailSourceIMAP)Activator.CreateInstance(typeof(EmailSourceIMAP), true);
        source.id = 811; source.name = "Dovecot inbox"; source.server_address = "127.0.0.1"; source.server_port = 143;
        source.secure_connection = false; source.use_default_port = false; source.user_name = dovecot_user; source.password = dovecot_user; source.inbox_imap_folder = folder;
        Configure(source, new ActionMoveEmail { id = 812, name = "move", destination_folder = "Processed" });
        try
        {
            source.CheckForNewEmailsAndUpdateStatusIfRequired();
            // After the first check the status must say idling, which means the source waits for
            // the server to report new mail.
            Assert.True(source.GetStatus().Contains("idling"), source.GetStatus());
            System.Threading.Thread.Sleep(2000); // the inbox's mail as it is now is taken in meanwhile

            Deliver(subject, folder);
            // SingleOrDefault gives null when nothing was queued within the wait, so the next
            // assert shows Output instead of throwing.
            string uid = CheckUntilQueued(source).SingleOrDefault();
            Assert.True(uid != null, Output);
            // The folder is new, so the listing must hold exactly this one uid.
            Assert.Equal(new[] { uid }, source.GetListOfEmailUids("", Service.EmailSortOrder.by_date_descending, 1, 50).Item1);
            Assert.Equal(subject, Process(source, uid).fields.GetValue("Subject"));
            // The message must now be in Processed and no longer counted in the source folder.
            Assert.Equal(1, CountInFolder("Processed", subject));
            Assert.Equal(0, CountInFolder(folder, subject));

            Configure(source, new ActionEmailDeleter { id = 813, name = "delete" });
            Deliver(subject + " 2", folder);
            Process(source, CheckUntilQueued(source).Single());
            Assert.Equal(0, CountInFolder(folder, subject + " 2"));
        }
        finally
        {
            // Reset comes before the folder is deleted, and both run even after a failed assert,
            // so no per-run folders are left on the server.
            source.Reset();
            using (ImapClient imap = Dovecot())
                imap.GetFolder(folder).Delete();
        }
    }

    [Fact]
    public void Pop3_source_queues_mail_that_came_since_its_first_check_lists_and_deletes_it_on_dovecot()
    {
        string subject = "POP3 order " + Guid.NewGuid().ToString("N");
        var source = new EmailSourcePOP { id = 821, name = "Dovecot POP3", server_address = "127.0.0.1", server_port = 110, secure_connection = false, use_default_port = false, user_name = dovecot_user, password = dovecot_user };
        Configure(source, new ActionEmailDeleter { id = 822, name = "delete" });
        try
        {
            // The first check logs in and sees the mailbox as it stands then, so only mail
            // delivered afterwards counts as new.
            source.CheckForNewEmailsAndUpdateStatusIfRequired();
            Assert.True(source.GetStatus().Contains("connected"), source.GetStatus());
            Deliver(subject);
            // a POP3 session sees the mailbox as it was at login; the source logs in anew once its login is 30 s old
            typeof(EmailSourcePOP).GetField("last_cached_pop_interface_login", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(source, (DateTime?)DateTime.Now.AddMinutes(-1));

            // other runs' mail may come into the same inbox meanwhile
            string uid = CheckUntilQueued(source, 1, queued => source.GetListOfBriefEmailsSpecific(new[] { queued }.ToList()).Single().subject == subject).SingleOrDefault();
            Assert.True(uid != null, Output);
            // Contains is used rather than Equal, because the shared INBOX may also hold other
            // runs' mail.
            Assert.Contains(uid, source.GetListOfEmailUids("", Service.EmailSortOrder.none, 1, 50).Item1);
            Assert.Equal(subject, Process(source, uid).fields.GetValue("Subject"));
            // The deleter removes the message on the server, so IMAP no longer finds it in INBOX.
            Assert.True(CountInFolder("INBOX", subject) == 0, Output);
        }
        finally
        {
            source.Reset();
        }
    }

    [Fact]
    public void Exchange_source_queues_new_items_of_the_local_mailbox_lists_moves_and_deletes_them()
    {
        // The mailbox is a plain folder whose file URI is given as the web service URL. Its
        // subfolders act as the mailbox folders: Inbox here, and Archive and Deleted Items in the
        // asserts below.
        string mailbox = TempFolder(), inbox = Directory.CreateDirectory(Path.Combine(mailbox, "Inbox")).FullName;
        var source = new EmailSourceExchange { id = 831, name = "me@example.com", exchange_web_service_url = new Uri(mailbox).AbsoluteUri, user_name = "me", password = "secret" };
        Configure(source, new ActionMoveEmail { id = 832, name = "move", destination_folder = "Archive" });
        // This check runs before a.eml exists, so the file written next is new to the source.
        source.CheckForNewEmailsAndUpdateStatusIfRequired();

        File.WriteAllText(Path.Combine(inbox, "a.eml"), Mime("Exchange order"));
        string uid = CheckUntilQueued(source).SingleOrDefault();
        Assert.True(uid != null, Output);
        Assert.Contains("connected", source.GetStatus());
        Assert.Equal(new[] { uid }, source.GetListOfEmailUids("", Service.EmailSortOrder.by_date_descending, 1, 10).Item1);
        Assert.Equal("Exchange order", Process(source, uid).fields.GetValue("Subject"));
        // The move keeps the file name and places the file in the Archive subfolder of the
        // mailbox.
        Assert.True(File.Exists(Path.Combine(mailbox, "Archive", "a.eml")), Output);

        Configure(source, new ActionEmailDeleter { id = 833, name = "delete" });
        File.WriteAllText(Path.Combine(inbox, "b.eml"), Mime("Exchange order 2"));
        Process(source, CheckUntilQueued(source).Single());
        // Deleting moves the item into the Deleted Items subfolder rather than removing the file.
        Assert.True(File.Exists(Path.Combine(mailbox, "Deleted Items", "b.eml")), Output);
    }

    /// <summary>
    /// Binding port 0 makes the OS pick a free loopback port; the listener is then stopped so the
    /// caller can bind that port.
    /// </summary>
    internal static int FreePort()
    {
        var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Starts the Google APIs stand-in on the data folder, points the client at it and signs the address in.</summary>
    internal static GoogleApis.GoogleApisServer StartGoogle(string data, string address, OAuthServiceType service_type)
    {
        int port = FreePort();
        var server = new GoogleApis.GoogleApisServer(port, data);
        server.Start();
        // The static base address points every GoogleClient at the local server; the Gmail test
        // sets it back to null in its finally block.
        GoogleClient.base_address = "http://127.0.0.1:" + port + "/";
        // Redirects are not followed, so nothing is ever sent to this URI; it only has to match
        // between the authorization request and the code exchange.
        string redirect_uri = "http://127.0.0.1:1/authorized";
        using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
        {
            // The authorization URL answers with a redirect whose Location carries code=...; that
            // value is unescaped and exchanged. The credentials this stores for the address are
            // what the Gmail test clears from Settings.oauth_credentials afterwards.
            string location = http.GetAsync(GoogleClient.AuthorizationUrl(address, service_type, redirect_uri, "state")).Result.Headers.Location.ToString();
            new GoogleClient(service_type, address).ExchangeCode(Uri.UnescapeDataString(Regex.Match(location, "code=([^&]+)").Groups[1].Value), redirect_uri);
        }
        return server;
    }

    [Fact]
    public void Gmail_source_queues_mail_that_gets_its_label_lists_moves_and_deletes_it()
    {
        // The data folder holds one folder per address, with a gmail folder inside it; the
        // subfolders of gmail act as labels: Orders, Done, and TRASH after a delete.
        string data = TempFolder(), address = "me@example.com", gmail = Path.Combine(data, address, "gmail");
        string orders = Directory.CreateDirectory(Path.Combine(gmail, "Orders")).FullName;
        Directory.CreateDirectory(Path.Combine(gmail, "Done"));
        // m1 exists before the first check, so it counts as old mail and is never queued, while
        // m2, written later, is queued.
        File.WriteAllText(Path.Combine(orders, "m1.eml"), Mime("Old order"));
        GoogleApis.GoogleApisServer server = StartGoogle(data, address, OAuthServiceType.GMail);
        try
        {
            var source = new EmailSourceGmail { id = 841, name = address, label = "Orders" };
            Configure(source, new ActionMoveEmail { id = 842, name = "move", destination_folder = "Done" });
            source.CheckForNewEmailsAndUpdateStatusIfRequired();
            Assert.True(source.GetStatus().Contains("connected"), source.GetStatus());

            File.WriteAllText(Path.Combine(orders, "m2.eml"), Mime("New order"));
            // The uids are the file names without .eml.
            Assert.Equal(new[] { "m2" }, CheckUntilQueued(source));
            var listed = source.GetListOfEmailUids("", Service.EmailSortOrder.none, 1, 10);
            Assert.Equal(2, listed.Item2);
            Assert.Equal(new[] { "New order", "Old order" }, source.GetListOfBriefEmailsSpecific(listed.Item1).Select(b => b.subject).OrderBy(s => s));
            // Page 2 with a page size of 1 gives only m1, so the unsorted listing puts m2 first.
            Assert.Equal(new[] { "m1" }, source.GetListOfEmailUids("", Service.EmailSortOrder.none, 2, 1).Item1);

            Assert.Equal("New order", Process(source, "m2").fields.GetValue("Subject"));
            Assert.True(File.Exists(Path.Combine(gmail, "Done", "m2.eml")) && !File.Exists(Path.Combine(orders, "m2.eml")), Output);
            // DeleteEmail moves the file into TRASH rather than removing it.
            source.DeleteEmail("m1");
            Assert.True(File.Exists(Path.Combine(gmail, "TRASH", "m1.eml")) && !File.Exists(Path.Combine(orders, "m1.eml")));
        }
        finally
        {
            // Stopping the server and clearing both the base address and the stored credentials
            // keeps later tests from reaching this server or using this sign-in.
            server.Stop();
            GoogleClient.base_address = null;
            EmailParserBackend.Static.Settings.oauth_credentials.Clear();
        }
    }
}
