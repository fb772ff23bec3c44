// The Service's email, task and field-test operations, called on a Service made as Program makes it, over a
// folder source whose emails the test writes; queued emails are processed by Program's own queue task.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EmailParserBackend;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Parsers;
using EmailParserBackend.Static;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test, so the constructor writes a fresh folder and source
/// for every test and Dispose removes them. The Backend collection keeps other tests from changing
/// Settings at the same time.
/// </summary>
[Collection("Backend")]
public class ServiceEmailsTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "ep-emails-" + Guid.NewGuid().ToString("N"));
    readonly EmailSourceFileSystemFolder source;
    readonly Service service = new Service();
    /// <summary>
    /// Each line is 33 bytes and there are 40 of them, which gives 1,320 bytes. With 300-byte
    /// chunks the download takes offsets 0, 300, 600, 900 and 1,200, and the last chunk is 120
    /// bytes.
    /// </summary>
    static readonly byte[] invoice = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("Invoice 2026-17, total 99.50 EUR\n", 40)));

    public ServiceEmailsTests()
    {
        Directory.CreateDirectory(folder);
        for (int i = 1; i <= 3; i++)
        {
            // Only mail2.eml gets the invoice attachment. The tests use it for the attachment and
            // email-file downloads.
            File.WriteAllText(Path.Combine(folder, "mail" + i + ".eml"), Eml("Order " + i, i == 2 ? invoice : null));
            // All three emails carry the same Date header, so these write times, on 1, 2 and 3
            // December, are what differ between the three files.
            File.SetLastWriteTime(Path.Combine(folder, "mail" + i + ".eml"), new DateTime(2026, 12, i, 9, 0, 0));
        }
        Settings.email_sources.Clear(); Settings.parsers.Clear(); Settings.actions.Clear(); Settings.groups.Clear();
        // The id is 601 plus a multiple of 10, from 601 to 10,591. Because of the step, source.id
        // + 1 is never an id that is configured here.
        source = new EmailSourceFileSystemFolder { id = 601 + new Random().Next(1000) * 10, name = "inbox folder", folder_path = folder };
        Settings.email_sources.Add(source);
        // This runs before any test uses the source, so the three written files are there when the
        // tests list or fetch emails.
        source.CheckForNewEmailsAndUpdateStatusIfRequired();
    }

    /// <summary>
    /// The text uses LF line breaks throughout. The base64 lines are converted from CRLF to LF to
    /// match the rest of the message.
    /// </summary>
    static string Eml(string subject, byte[] attachment) =>
        "From: Shop <shop@example.com>\nTo: me@example.com\nSubject: " + subject + "\nDate: Tue, 01 Dec 2026 09:00:00 +0000\n" +
        "MIME-Version: 1.0\nContent-Type: multipart/mixed; boundary=\"b1\"\n\n--b1\n" +
        "Content-Type: multipart/alternative; boundary=\"b2\"\n\n--b2\nContent-Type: text/plain; charset=utf-8\n\n" + subject + " is on its way.\n" +
        "--b2\nContent-Type: text/html; charset=utf-8\n\n<p>" + subject + " is on its way.</p>\n--b2--\n" +
        (attachment == null ? "" : "--b1\nContent-Type: text/plain; name=\"invoice.txt\"\nContent-Disposition: attachment; filename=\"invoice.txt\"\n" +
            "Content-Transfer-Encoding: base64\n\n" + Convert.ToBase64String(attachment, Base64FormattingOptions.InsertLineBreaks).Replace("\r\n", "\n") + "\n") +
        "--b1--\n";

    /// <summary>
    /// The loop checks every 100 ms. After 20 seconds it returns the last result as it stands, even
    /// if the task is still running, so callers must check the status themselves.
    /// </summary>
    static ServiceTaskResult<T> WaitForTaskEnd<T>(Func<int, ServiceTaskResult<T>> get_result, int task_id)
    {
        for (var end = DateTime.Now.AddSeconds(20); ; Thread.Sleep(100))
        {
            var result = get_result(task_id);
            if (result.status == ServiceTaskStatus.Finished || result.status == ServiceTaskStatus.Errored || DateTime.Now > end)
                return result;
        }
    }

    /// <summary>
    /// The assertion message carries both the status and the task's error message, so a failure
    /// shows why the task did not finish.
    /// </summary>
    static ServiceTaskResult<T> WaitForTask<T>(Func<int, ServiceTaskResult<T>> get_result, int task_id)
    {
        var result = WaitForTaskEnd(get_result, task_id);
        Assert.True(result.status == ServiceTaskStatus.Finished, result.status + " " + result.error_message);
        return result;
    }

    /// <summary>
    /// Each request asks for the chunk at the number of bytes received so far. The loop stops on an
    /// empty chunk or once the total file size is reached, and the final assertion fails if an
    /// empty chunk came before the total.
    /// </summary>
    static byte[] Download(Func<int, FileChunk> get_chunk)
    {
        var bytes = new List<byte>();
        FileChunk chunk;
        do
        {
            chunk = get_chunk(bytes.Count);
            bytes.AddRange(chunk.chunk_byte_array);
        } while (chunk.chunk_byte_array.Length > 0 && bytes.Count < chunk.total_file_size);
        Assert.Equal(chunk.total_file_size, bytes.Count);
        return bytes.ToArray();
    }

    [Fact]
    public void Processed_emails_of_the_source_are_listed_paged_fetched_and_downloaded()
    {
        // Pages start at 1 and hold two uids each, so page 1 gets mail1 and mail2 and page 2 gets
        // mail3.
        var page1 = WaitForTask(service.GetTaskResultGetEmailUids, service.BeginTaskGetEmailUids("", Service.EmailSortOrder.by_date_ascending, source.id, 1, 2)).result;
        var page2 = WaitForTask(service.GetTaskResultGetEmailUids, service.BeginTaskGetEmailUids("", Service.EmailSortOrder.by_date_ascending, source.id, 2, 2)).result;
        // The total counts every email of the source, not only those on the page.
        Assert.Equal(3, page1.total_number_of_emails);
        var uids = page1.uids.Concat(page2.uids).ToList();
        // The uids are full file paths, so only their file names are compared.
        Assert.Equal(new[] { "mail1.eml", "mail2.eml", "mail3.eml" }, uids.Select(Path.GetFileName));

        var brief = WaitForTask(service.GetTaskResultGetListOfBriefEmails, service.BeginTaskGetListOfBriefEmails(source.id, uids)).result;
        Assert.Equal(new[] { "Order 1", "Order 2", "Order 3" }, brief.Select(b => b.subject));
        // from holds the sender's display name, "Shop", not the address.
        Assert.Equal("Shop", brief[0].from);

        // uids[1] is mail2.eml, the only email with an attachment.
        var email = WaitForTask(service.GetTaskResultGetEmail, service.BeginTaskGetEmail(source.id, uids[1])).result;
        Assert.Equal("Order 2", email.fields.GetValue("Subject"));
        Assert.Equal("invoice.txt", email.fields.GetValue("Attachments_filenames"));

        // Note the argument order: DownloadEmailFile takes the uid before the source id, while the
        // attachment methods take the source id first.
        Assert.Equal(File.ReadAllBytes(uids[1]), Download(offset => service.DownloadEmailFile(uids[1], source.id, offset, 100)));
        // The attachment size is its decoded size, 1,320 bytes, not the length of its base64 text
        // in the file.
        Assert.Equal(new long[] { invoice.Length }, service.GetAttachmentsSize(source.id, uids[1]));
        Assert.Equal(invoice.Length, service.GetAttachmentSize(source.id, uids[1], 0));
        Assert.Equal(invoice, Download(offset => service.DownloadEmailAttachment(source.id, uids[1], 0, offset, 300)));
    }

    [Fact]
    public void Queued_uids_are_processed_by_the_queue_task_and_then_count_as_processed_with_their_log()
    {
        // Program's own queue task, started as Main starts it, for this Service
        Type program = typeof(Service).Assembly.GetType("EmailParserBackend.Program");
        // Program keeps the Service in a private static field, so reflection sets it to let the
        // queue task work with this Service's queue.
        program.GetField("service_implementation", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, service);
        // The method is invoked with no arguments, and the Task it returns is kept so the test can
        // wait for it to end.
        var queue_task = (Task)program.GetMethod("BeginWaitForNewEmailInTheQueue", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        try
        {
            string uid = Path.Combine(folder, "mail3.eml");
            Assert.False(service.IsEmailProcessed(source.id, uid));
            // The uid is the same full path that the source uses for its emails.
            service.AddEmailUidsToTheProcessingQueue(new List<string> { uid }, source.id);

            // The test checks every 200 ms and gives up after 30 seconds. The assertion below then
            // reports the outcome.
            for (var end = DateTime.Now.AddSeconds(30); !service.IsEmailProcessed(source.id, uid) && DateTime.Now < end; )
                Thread.Sleep(200);
            Assert.True(service.IsEmailProcessed(source.id, uid));
            Assert.Contains("Order 3", service.GetEmailLog(source.id, uid));
            // mail1.eml was never queued, so it must remain unprocessed: the queue task handles
            // only queued uids.
            Assert.False(service.IsEmailProcessed(source.id, Path.Combine(folder, "mail1.eml")));
        }
        finally
        {
            // The wait is limited to 10 seconds, so a queue task that keeps running cannot hold
            // the test forever.
            service.Exit();
            queue_task.Wait(10000);
        }
    }

    /// <summary>
    /// The parser has no email source set. The tests run its field only through TestField, on the
    /// field's test_input_text.
    /// </summary>
    static Parser ParserWith(Field field)
    {
        var parser = new Parser { id = 7001, name = "orders" };
        field.belongs_to_the_parser_id = parser.id;
        parser.fields.Add(field);
        Settings.parsers.Add(parser);
        return parser;
    }

    [Fact]
    public void TestField_on_a_regular_expression_field_returns_its_match_on_the_test_text()
    {
        // The named group shares the field's name, and the test expects the group's text to be the
        // field value.
        ParserWith(new FieldRegExp { id = 7002, name = "order_no", expression = @"Order #(?<order_no>\d+)", test_input_text = "Thank you. Order #4711 is on its way." });

        FieldParsingResults results = service.TestField(7002);

        Assert.Equal(FieldParsingResults.ResultType.SingleMatch, results.result_type);
        Assert.Equal("4711", Assert.Single(results.field_values));
        // A field id that no parser holds gives an Error result rather than an exception.
        Assert.Equal(FieldParsingResults.ResultType.Error, service.TestField(7999).result_type);
        // test_input_text has no "Order #", so this field's result must be NoMatches.
        ParserWith(new FieldRegExp { id = 7003, name = "no_order", expression = @"Order #(?<no_order>\d+)", test_input_text = "Thank you." });
        Assert.Equal(FieldParsingResults.ResultType.NoMatches, service.TestField(7003).result_type);
    }

    [Fact]
    public void TestField_on_an_attachment_reader_reads_the_file_uploaded_in_chunks()
    {
        // The file is identified by its MD5 checksum, written as lowercase hex with no dashes.
        string checksum;
        using (var md5 = MD5.Create())
            checksum = BitConverter.ToString(md5.ComputeHash(invoice)).Replace("-", "").ToLowerInvariant();
        ParserWith(new FieldAttachmentReader { id = 7003, name = "invoice text", test_input_text = "invoice.txt", test_file_checksum = checksum });
        // Nothing has been uploaded under this checksum yet.
        Assert.False(service.IsTestFieldAttachedFileAvailable(checksum));

        // The file goes up in two parts: 500 bytes at offset 0, then the other 820 bytes at offset
        // 500. Each call gives the total of 1,320 bytes, the checksum and the .txt extension.
        service.UploadTestFieldAttachedFile(invoice.Take(500).ToArray(), 0, 500, invoice.Length, checksum, ".txt");
        service.UploadTestFieldAttachedFile(invoice.Skip(500).ToArray(), 500, invoice.Length - 500, invoice.Length, checksum, ".txt");
        Assert.True(service.IsTestFieldAttachedFileAvailable(checksum));
        FieldParsingResults results = service.TestField(7003);

        Assert.Equal(FieldParsingResults.ResultType.SingleMatch, results.result_type);
        // The whole text of the file comes back as one value.
        Assert.Equal(Encoding.UTF8.GetString(invoice), Assert.Single(results.field_values));
    }

    [Fact]
    public void An_unknown_task_id_or_source_gives_the_errored_state_with_a_message()
    {
        // A task id that was never issued gives the Errored state, and its message names the id.
        var unknown = service.GetTaskResultGetEmailUids(987654);
        Assert.Equal(ServiceTaskStatus.Errored, unknown.status);
        Assert.Contains("987654", unknown.error_message);

        // No configured source has the id source.id + 1, so the task errors. WaitForTaskEnd is
        // used here because WaitForTask would assert that the task finished.
        var no_source = WaitForTaskEnd(service.GetTaskResultGetEmail, service.BeginTaskGetEmail(source.id + 1, "mail1.eml"));
        Assert.Equal(ServiceTaskStatus.Errored, no_source.status);
        Assert.NotEmpty(no_source.error_message);
    }

    [Fact]
    public void Google_sign_in_through_the_browser_authorizes_the_action_whose_spreadsheets_are_then_listed()
    {
        // The fake Google data is laid out under a folder for the address. Each drive item has its
        // own folder, and that folder's file.json gives the item's name and type.
        string data = Path.Combine(folder, "google"), address = "sheets-" + source.id + "@example.com";
        string sheet = Directory.CreateDirectory(Path.Combine(data, address, "drive", "s1")).FullName;
        File.WriteAllText(Path.Combine(sheet, "file.json"), "{\"name\":\"Orders\",\"mimeType\":\"" + EmailParserBackend.Google.GoogleClient.spreadsheet_mime_type + "\"}");
        var server = HostsSourceTests.StartGoogle(data, "someone-else@example.com", OAuthServiceType.GoogleSheets);
        // The action is tied to the address, and its OAuth state is checked through the action's
        // id, 7004.
        Settings.actions.Add(new EmailParserBackend.Actions.ActionInsertToGoogleSheet { id = 7004, name = "sheet", email_address = address });
        try
        {
            Assert.Equal(OAuthState.not_authorized, WaitForTask(service.GetTaskRestultCheckOAuthState, service.BeginTaskCheckOAuthState(7004)).result);
            // The returned page is the sign-in URL that a browser would open.
            string sign_in_page = service.StartOAuthFlow(address, OAuthServiceType.GoogleSheets);
            Assert.Equal(OAuthState.waiting_from_authorization_in_browser, WaitForTask(service.GetTaskRestultCheckOAuthState, service.BeginTaskCheckOAuthState(7004)).result);

            using (var browser = new System.Net.Http.HttpClient())
            {
                // The HttpClient plays the browser. Fetching the page completes the sign-in for
                // the address.
                var answer = browser.GetAsync(sign_in_page).Result;
                Assert.NotEqual(true, answer.Headers.TransferEncodingChunked); // sent whole: a chunked page is cut off when the listener closes
                Assert.Equal("The program can now use " + address + ". You may close this window.", answer.Content.ReadAsStringAsync().Result);
            }

            Assert.Equal(OAuthState.authorized, WaitForTask(service.GetTaskRestultCheckOAuthState, service.BeginTaskCheckOAuthState(7004)).result);
            var files = WaitForTask(service.GetTaskResultGetDriveItems, service.BeginTaskGetDriveItems(7004)).result;
            // Each drive item is reported with its folder name as the file id and the name from
            // file.json.
            Assert.Equal(new[] { "s1:Orders" }, files.Select(f => f.file_id + ":" + f.file_name));
        }
        finally
        {
            // The Google base address and credentials are static, so they are reset for the tests
            // that follow.
            server.Stop();
            EmailParserBackend.Google.GoogleClient.base_address = null;
            Settings.oauth_credentials.Clear(); Settings.actions.Clear();
        }
    }

    [Fact]
    public void Folders_of_an_imap_server_an_exchange_mailbox_and_the_labels_of_a_gmail_account_are_listed_by_tasks()
    {
        // Passing true lets Activator use a constructor of EmailSourceIMAP that is not public.
        var imap = (EmailSourceIMAP)Activator.CreateInstance(typeof(EmailSourceIMAP), true);
        // The folder listing needs an IMAP server on loopback port 143 that accepts these
        // credentials, reached without a secure connection.
        imap.id = 7011; imap.name = "dovecot"; imap.server_address = "127.0.0.1"; imap.server_port = 143; imap.use_default_port = false;
        imap.secure_connection = false; imap.user_name = "emailparser"; imap.password = "emailparser";
        string mailbox = Path.Combine(folder, "exchange");
        // The Exchange mailbox is a local folder, given as a file URI for the web service URL. Its
        // subfolders are the folders expected in the listing.
        Directory.CreateDirectory(Path.Combine(mailbox, "Inbox"));
        Directory.CreateDirectory(Path.Combine(mailbox, "Orders"));
        string data = Path.Combine(folder, "google"), address = "labels-" + source.id + "@example.com";
        // The Gmail labels are folders under the address's gmail folder in the fake Google data.
        Directory.CreateDirectory(Path.Combine(data, address, "gmail", "INBOX"));
        Directory.CreateDirectory(Path.Combine(data, address, "gmail", "Invoices"));
        Settings.email_sources.AddRange(new EmailSource[] { imap,
            new EmailSourceExchange { id = 7012, name = "exchange", exchange_web_service_url = new Uri(mailbox).AbsoluteUri, user_name = "me", password = "secret" },
            new EmailSourceGmail { id = 7013, name = address, label = "INBOX" } });
        var server = HostsSourceTests.StartGoogle(data, address, OAuthServiceType.GMail);
        try
        {
            Assert.Contains("INBOX", WaitForTask(service.GetTaskResultGetImapFolders, service.BeginTaskGetImapFolders(7011)).result, StringComparer.OrdinalIgnoreCase);
            // The Exchange folders must come back in exactly this order: Inbox, then Orders.
            Assert.Equal(new[] { "Inbox", "Orders" }, WaitForTask(service.GetTaskResultGetExchangeFolders, service.BeginTaskGetExchangeFolders(7012)).result);
            Assert.Contains("Invoices", WaitForTask(service.GetTaskResultGetGmailLabels, service.BeginTaskGetGmailLabels(7013)).result);
            // Asking for IMAP folders with the id of the Exchange source makes the task error.
            Assert.Equal(ServiceTaskStatus.Errored, WaitForTaskEnd(service.GetTaskResultGetImapFolders, service.BeginTaskGetImapFolders(7012)).status);
        }
        finally
        {
            server.Stop();
            EmailParserBackend.Google.GoogleClient.base_address = null;
            Settings.oauth_credentials.Clear();
            // Reset is called on the IMAP source object this test created.
            imap.Reset();
        }
    }

    [Fact]
    public void Ews_url_autodiscovery_finds_the_local_mailbox_of_the_address_and_reports_its_steps()
    {
        string address = "ews-" + source.id + "@example.com";
        // The mailbox folder is named after the address, so autodiscovery for that address finds
        // it.
        string mailbox = Directory.CreateDirectory(Path.Combine(Microsoft.Exchange.WebServices.Data.ExchangeService.MailboxesFolder, address)).FullName;
        try
        {
            service.StartEwsUrlAutodiscovery(address);
            string output = "";
            // Output is collected every 100 ms for up to 20 seconds. The loop treats a
            // FaultException from the output call as the end of the output.
            for (var end = DateTime.Now.AddSeconds(20); DateTime.Now < end; Thread.Sleep(100))
            {
                try { output += string.Concat(service.GetEwsUrlAutodiscoveryOutput()); }
                catch (System.ServiceModel.FaultException) { break; }
            }
            Assert.Contains(mailbox, output);
            // The URL that autodiscovery returns is the mailbox folder as a file URI.
            Assert.Equal(new Uri(mailbox).ToString(), service.RetrieveLastEwsAutodiscoveredUrl());

            // No mailbox exists for this address. After half a second, asking for the last
            // discovered URL must raise a fault instead of returning the earlier URL.
            service.StartEwsUrlAutodiscovery("nobody-" + address);
            Thread.Sleep(500);
            Assert.Throws<System.ServiceModel.FaultException>(() => service.RetrieveLastEwsAutodiscoveredUrl());
        }
        finally
        {
            // The mailbox folder is empty, so a non-recursive delete removes it.
            Directory.Delete(mailbox);
        }
    }

    [Fact]
    public void The_UIs_client_reads_the_task_email_chunk_and_field_test_results_as_its_own_models()
    {
        ParserWith(new FieldRegExp { id = 7005, name = "n", expression = @"#(?<n>\d+)", test_input_text = "Order #4711" });
        // Listening on port 0 gets a free port from the system. The listener is stopped again at
        // once so the ServiceHost can bind that port.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        string address = "http://localhost:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port + "/service";
        listener.Stop();
        // The host uses the test's own Service instance, so the client reaches the same object and
        // Settings that the test set up.
        var host = new System.ServiceModel.ServiceHost(service);
        host.AddServiceEndpoint(typeof(Service), new System.ServiceModel.BasicHttpBinding(), address);
        host.Open();
        try
        {
            // This is the UI's client, with its own model types, talking to the Service over SOAP.
            var client = new EmailParserUI.ApiClient.ServiceClient(new System.ServiceModel.BasicHttpBinding(), new System.ServiceModel.EndpointAddress(address));
            int task_id = client.BeginTaskGetEmailUids("", EmailParserUI.ApiClient.Model.EmailSortOrder.by_date_descending, source.id, 1, 10);
            EmailParserUI.ApiClient.Model.TaskResultOfEmailUidsSubset uids;
            // The loop waits while the task is Queued or Running. It has no time limit.
            while ((uids = client.GetTaskResultGetEmailUids(task_id)).status == EmailParserUI.ApiClient.Model.TaskStatus.Running || uids.status == EmailParserUI.ApiClient.Model.TaskStatus.Queued)
                Thread.Sleep(100);
            // In descending date order, mail3.eml comes first.
            Assert.Equal((3, "mail3.eml"), (uids.result.total_number_of_emails, Path.GetFileName(uids.result.uids[0])));
            // Reading an email-uids task through the brief-emails getter gives Errored, so a task
            // id is only valid for its own kind of task.
            Assert.Equal(EmailParserUI.ApiClient.Model.TaskStatus.Errored, client.GetTaskResultGetListOfBriefEmails(task_id).status);
            // Distinct().Single() requires that all three getters return the same status for task
            // id 0, and that status must be Errored.
            Assert.Equal(EmailParserUI.ApiClient.Model.TaskStatus.Errored, new[] { client.GetTaskResultGetImapFolders(0).status, client.GetTaskRestultCheckOAuthState(0).status, client.GetTaskResultGetDriveItems(0).status }.Distinct().Single());

            // The client's model takes the uid list as an ObservableCollection.
            task_id = client.BeginTaskGetListOfBriefEmails(source.id, new System.Collections.ObjectModel.ObservableCollection<string>(uids.result.uids));
            EmailParserUI.ApiClient.Model.TaskResultOfArrayOfBriefEmail brief;
            while ((brief = client.GetTaskResultGetListOfBriefEmails(task_id)).status == EmailParserUI.ApiClient.Model.TaskStatus.Running || brief.status == EmailParserUI.ApiClient.Model.TaskStatus.Queued)
                Thread.Sleep(100);
            Assert.Equal(("Order 3", source.id), (brief.result[0].subject, brief.result[0].email_source_id));

            task_id = client.BeginTaskGetEmail(source.id, uids.result.uids[1]);
            EmailParserUI.ApiClient.Model.TaskResultOfEmail email;
            while ((email = client.GetTaskResultGetEmail(task_id)).status == EmailParserUI.ApiClient.Model.TaskStatus.Running || email.status == EmailParserUI.ApiClient.Model.TaskStatus.Queued)
                Thread.Sleep(100);
            // In the client's model, the field values are read from internal_dict.
            Assert.Equal("Order 2", email.result.fields.internal_dict["Subject"].Single());

            // In descending order, uids[2] is mail1.eml. The request asks for its first 10 bytes.
            var chunk = client.DownloadEmailFile(uids.result.uids[2], source.id, 0, 10);
            Assert.Equal(File.ReadAllBytes(uids.result.uids[2]).Take(10), chunk.chunk_byte_array);
            Assert.Equal(new FileInfo(uids.result.uids[2]).Length, chunk.total_file_size);
            var results = client.TestField(7005);
            Assert.Equal((EmailParserUI.ApiClient.Model.Fields.FieldParsingResults.ResultType.SingleMatch, "4711"), (results.result_type, results.field_values.Single()));
        }
        finally
        {
            // Abort shuts the host down at once instead of waiting for calls to close.
            host.Abort();
        }
    }

    /// <summary>
    /// Dispose resets the source, clears the source and parser settings, and deletes the folder. It
    /// ignores errors on the delete, such as files that are still open.
    /// </summary>
    public void Dispose()
    {
        source.Reset();
        Settings.email_sources.Clear(); Settings.parsers.Clear();
        try { Directory.Delete(folder, true); } catch { }
    }
}
