// Each action that talks to another program or server, run on an email as the program runs it: the
// Google Sheet action against the Google APIs stand-in, the shell-command and PowerShell actions through
// the cmd.exe and powershell.exe stand-ins, the MySQL and ODBC actions against MariaDB, the send and
// forward actions against an SMTP server on 127.0.0.1.
using System;
using System.IO;
using System.Linq;
using EmailParserBackend;
using EmailParserBackend.Actions;
using EmailParserBackend.Google;
using MySql.Data.MySqlClient;
using Xunit;
using Action = EmailParserBackend.Actions.Action;

/// <summary>
/// The tests here change static state (Settings.oauth_credentials, GoogleClient.base_address and
/// the PATH variable). Being in the Backend collection keeps them from running alongside the other
/// Backend tests.
/// </summary>
[Collection("Backend")]
public class HostsActionTests
{
    /// <summary>
    /// OrderParser's expression takes the non-space run after "Order number: ", so this body gives
    /// order_no A-77.
    /// </summary>
    const string Body = "Order number: A-77";

    /// <summary>
    /// The action is tied to the output of parser id 10, which OrderParser builds, and runs once
    /// that parser's fields are available. The same action is returned so it can be used inline.
    /// </summary>
    static T UnderTheParser<T>(T action) where T : Action
    {
        action.apply_to_output_from_id = 10;
        action.run_condition = Action.RunCondition.WhenFieldsAndEmailsAreAvailableFromEmailParser;
        return action;
    }

    /// <summary>
    /// This builds parser id 10 with a single regular-expression field, id 11, named order_no.
    /// </summary>
    static EmailParserBackend.Parsers.Parser OrderParser() => PipelineRun.Parser(10, PipelineRun.Regex(11, "order_no", @"Order number: (?<order_no>\S+)"));

    [Fact]
    public void Google_sheet_action_appends_the_columns_fields_as_a_row_of_the_chosen_sheet()
    {
        string data = HostsRun.TempFolder(), address = "sheets@example.com";
        string file = Directory.CreateDirectory(Path.Combine(data, address, "drive", "s1")).FullName;
        File.WriteAllText(Path.Combine(file, "file.json"), "{\"name\":\"Orders\",\"mimeType\":\"" + GoogleClient.spreadsheet_mime_type + "\",\"sheets\":[\"Sheet1\",\"Received\"]}");
        File.WriteAllText(Path.Combine(file, "Sheet1.csv"), "");
        File.WriteAllText(Path.Combine(file, "Received.csv"), "Subject,Order\r\n");
        // The Google address and the stored credentials are static. The finally block below resets
        // both, so later tests do not reach this server.
        GoogleApis.GoogleApisServer server = HostsSourceTests.StartGoogle(data, address, OAuthServiceType.GoogleSheets);
        try
        {
            var action = UnderTheParser(new ActionInsertToGoogleSheet { id = 20, name = "sheet", email_address = address, google_drive_file_id = "s1", google_drive_file_name = "Orders", sheet_name = "Received" });
            action.columns.AddRange(new[] { "Subject", "order_no" });
            PipelineRun.Process(PipelineRun.Mime(Body), OrderParser(), action);
            // Only the Received sheet should change: one row is appended under its header. The row
            // holds the Subject that PipelineRun.Mime gives (Order 1234) and then A-77, following
            // the order of the columns list.
            Assert.True(File.ReadAllText(Path.Combine(file, "Received.csv")) == "Subject,Order\r\nOrder 1234,A-77\r\n", PipelineRun.Output);
        }
        finally
        {
            server.Stop();
            GoogleClient.base_address = null;
            EmailParserBackend.Static.Settings.oauth_credentials.Clear();
        }
    }

    [Fact]
    public void Google_drive_spreadsheets_are_created_listed_renamed_and_deleted_for_the_browse_dialog()
    {
        string data = HostsRun.TempFolder(), address = "drive@example.com";
        GoogleApis.GoogleApisServer server = HostsSourceTests.StartGoogle(data, address, OAuthServiceType.GoogleSheets);
        try
        {
            var client = new GoogleClient(OAuthServiceType.GoogleSheets, address);
            // The id that comes back is the one the rename, the listing and the delete use. The
            // listing pairs each id with its current name.
            string id = client.CreateSpreadsheet("Budget");
            client.RenameDriveFile(id, "Budget 2027");
            Assert.Equal(new[] { Tuple.Create(id, "Budget 2027") }, client.ListSpreadsheets());
            client.DeleteDriveFile(id);
            Assert.Empty(client.ListSpreadsheets());
        }
        finally
        {
            server.Stop();
            GoogleClient.base_address = null;
            EmailParserBackend.Static.Settings.oauth_credentials.Clear();
        }
    }

    /// <summary>The start command puts the cmd.exe and powershell.exe stand-ins first on PATH.</summary>
    static void StandInsOnPath()
    {
        // The entries are joined with ':', the separator PATH uses on Unix. The StartsWith check
        // keeps repeated calls from adding the prefix again.
        string stand_ins = HostsRun.RepositoryPath("stubs/cmd") + ":" + HostsRun.RepositoryPath("stubs/powershell") + ":";
        string path = Environment.GetEnvironmentVariable("PATH");
        if (!path.StartsWith(stand_ins))
            Environment.SetEnvironmentVariable("PATH", stand_ins + path);
    }

    [Fact]
    public void Shell_command_action_runs_its_command_and_its_output_and_errors_reach_the_log()
    {
        StandInsOnPath();
        // 1>&2 sends the second echo to standard error. Its text must still reach the log next to
        // the first line.
        var action = UnderTheParser(new ActionRunShellCommand { id = 20, name = "shell", shell_command = "echo shipped [#order_no#] && echo warned 1>&2" });
        PipelineRun.Process(PipelineRun.Mime(Body), OrderParser(), action);
        Assert.Contains("shipped A-77", PipelineRun.Output);
        Assert.Contains("warned", PipelineRun.Output);
        // a value is passed on as it is, not read as part of the command
        PipelineRun.Process(PipelineRun.Mime("Order number: A-77;B-12"), OrderParser(), action);
        Assert.True(System.Text.RegularExpressions.Regex.Matches(PipelineRun.Output, "shipped A-77;B-12").Count == 2, PipelineRun.Output);
    }

    [Fact]
    public void PowerShell_action_runs_its_script_and_its_output_reaches_the_log()
    {
        StandInsOnPath();
        var action = UnderTheParser(new ActionPowerShell { id = 20, name = "powershell", script_content = "$order = '[#order_no#]'\nWrite-Output (\"order \" + $order.ToLower() + \" \" + (2 + 3))" });
        PipelineRun.Process(PipelineRun.Mime(Body), OrderParser(), action);
        Assert.True(PipelineRun.Output.Contains("order a-77 5"), PipelineRun.Output);
        // The path of the temporary script is taken from the action's log line. Substring then
        // drops the four characters of ".ps1", so the check covers both names.
        string script = System.Text.RegularExpressions.Regex.Match(PipelineRun.Output, @"Running powershell script: (\S+?\.ps1)").Groups[1].Value;
        // Neither file may remain after the action has run.
        Assert.False(File.Exists(script) || File.Exists(script.Substring(0, script.Length - 4)), script);
    }

    /// <summary>
    /// The MySQL helpers connect to a local MariaDB with this fixed database and account. The MySQL
    /// action test uses the same values.
    /// </summary>
    const string MariaDb = "Server=127.0.0.1;Port=3306;Database=emailparser_test;Uid=emailparser;Pwd=emailparser;";

    static string[] OrdersOfTable(string table)
    {
        using (var connection = new MySqlConnection(MariaDb))
        {
            connection.Open();
            var command = connection.CreateCommand();
            // The table name is only ever one made by NewTable. Ordering by id returns the rows in
            // the order they were inserted.
            command.CommandText = "SELECT order_no FROM " + table + " ORDER BY id";
            using (var reader = command.ExecuteReader())
                return Enumerable.Range(0, 100).TakeWhile(i => reader.Read()).Select(i => reader.GetString(0)).ToArray();
        }
    }

    static string NewTable()
    {
        // Twelve hex digits from a new GUID give each test its own table, so rows from other runs
        // never show up in its result.
        string table = "orders_" + Guid.NewGuid().ToString("N").Substring(0, 12);
        using (var connection = new MySqlConnection(MariaDb))
        {
            connection.Open();
            var command = connection.CreateCommand();
            // The auto-increment id records the insertion order that OrdersOfTable sorts by.
            command.CommandText = "CREATE TABLE " + table + " (id INT AUTO_INCREMENT PRIMARY KEY, order_no VARCHAR(50))";
            command.ExecuteNonQuery();
        }
        return table;
    }

    [Fact]
    public void MySql_action_writes_the_field_into_mariadb_on_the_default_port()
    {
        string table = NewTable();
        // The values text is put into the INSERT statement as it is, so each call below tries a
        // different way of writing the field into the SQL.
        ActionMySQL Insert(string values) => UnderTheParser(new ActionMySQL { id = 20, name = "mysql", server_address = "127.0.0.1", use_default_port = true, user_name = "emailparser", password = "emailparser", database_name = "emailparser_test",
            sql_sentence = "INSERT INTO " + table + " (order_no) VALUES (" + values + ")" });
        // The three runs must leave A-77, A-77/b and O'Neil-7 in that order. The last value holds
        // an apostrophe and must reach the table unchanged, not end the SQL string.
        PipelineRun.Process(PipelineRun.Mime(Body), OrderParser(), Insert("{filename![#order_no#]}"));
        PipelineRun.Process(PipelineRun.Mime(Body), OrderParser(), Insert("'[#order_no#]/b'"));
        PipelineRun.Process(PipelineRun.Mime("Order number: O'Neil-7"), OrderParser(), Insert("'[#order_no#]'"));
        Assert.True(OrdersOfTable(table).SequenceEqual(new[] { "A-77", "A-77/b", "O'Neil-7" }), PipelineRun.Output);
    }

    [Fact]
    public void Odbc_action_writes_the_field_through_the_data_source_name()
    {
        string table = NewTable();
        // The data source name emailparser_test has to point at the same MariaDB database. The
        // test relies on that configuration without creating it.
        var action = UnderTheParser(new ActionODBC { id = 20, name = "odbc", odbc_dsn = "emailparser_test", sql_statement = "INSERT INTO " + table + " (order_no) VALUES ('[#order_no#]')" });
        PipelineRun.Process(PipelineRun.Mime(Body), OrderParser(), action);
        Assert.True(OrdersOfTable(table).SequenceEqual(new[] { "A-77" }), PipelineRun.Output);
    }

    [Fact]
    public void Send_email_action_delivers_its_addresses_subject_body_and_attachment_to_the_smtp_server()
    {
        string attachment = PipelineRun.TempFile("invoice.txt");
        File.WriteAllText(attachment, "invoice A-77");
        // The sink is disposed when the block ends, which stops it after each test.
        using (var smtp = new SmtpSink())
        {
            // No security and an explicit port are set so the action connects to this plain sink
            // on its chosen port.
            var action = UnderTheParser(new ActionSendEmail { id = 20, name = "send", SMTP_server = "127.0.0.1", SMTP_security = ActionSendEmail.SMTPSecurityProtocolSendEmail.None,
                SMTP_use_default_port = false, SMTP_server_port = smtp.Port, from = "parser@example.com", to = "boss@example.com", cc = "team@example.com", bcc = "archive@example.com",
                subject = "Order [#order_no#]", body_plain_text = "Order [#order_no#] arrived", attach_files_at = attachment });
            PipelineRun.Process(PipelineRun.Mime(Body), OrderParser(), action);
            // The message may reach the sink a little after Process returns, so the test waits up
            // to 10 s.
            Assert.True(HostsRun.WaitFor(() => smtp.received.Count == 1, 10), PipelineRun.Output);
            SmtpSink.Received mail = smtp.received[0];
            Assert.Equal("parser@example.com", mail.from);
            // The envelope recipients include the bcc address. They are sorted so the order of
            // delivery does not matter.
            Assert.Equal(new[] { "archive@example.com", "boss@example.com", "team@example.com" }, mail.to.OrderBy(a => a));
            Assert.Equal("Order A-77", mail.message.Subject);
            Assert.Contains("Order A-77 arrived", mail.message.TextBody);
            // Exactly one MIME part must be attached, and it must carry the attachment's file
            // name.
            Assert.Equal(Path.GetFileName(attachment), mail.message.Attachments.OfType<MimeKit.MimePart>().Single().FileName);
        }
    }

    [Fact]
    public void Forward_action_delivers_the_email_body_and_attachment_to_the_configured_address()
    {
        using (var smtp = new SmtpSink())
        {
            var action = UnderTheParser(new ActionEmailForward { id = 20, name = "forward", SMTP_server = "127.0.0.1", SMTP_security = ActionEmailForward.SMTPSecurityProtocolForward.None,
                SMTP_use_default_port = false, SMTP_server_port = smtp.Port, email_From = "parser@example.com", email_To = "boss@example.com", email_Subject = "Fwd: [#Subject#]" });
            // The email carries invoice.txt as an attachment, and the forward must pass it on
            // unchanged.
            PipelineRun.Process(PipelineRun.Mime(Body, null, "invoice.txt", System.Text.Encoding.UTF8.GetBytes("invoice A-77")), OrderParser(), action);
            Assert.True(HostsRun.WaitFor(() => smtp.received.Count == 1, 10), PipelineRun.Output);
            MimeKit.MimeMessage mail = smtp.received[0].message;
            // Only the configured To address is in the envelope, not the email's original
            // recipients.
            Assert.Equal(new[] { "boss@example.com" }, smtp.received[0].to);
            // [#Subject#] takes the subject that PipelineRun.Mime gives, Order 1234.
            Assert.Equal("Fwd: Order 1234", mail.Subject);
            Assert.Contains(Body, mail.TextBody);
            Assert.Equal("invoice.txt", mail.Attachments.OfType<MimeKit.MimePart>().Single().FileName);
        }
    }
}
