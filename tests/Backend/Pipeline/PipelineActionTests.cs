// Each action as RunActionsFeededByEmailSourcesFiltersOrParsers runs it after a parser, then the rules
// the actions rest on: run conditions of child actions, [#field#] placeholders, a missing field and a
// failing action. The result is read back from the files, the email's fields or a local listener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using EmailParserBackend.Actions;
using EmailParserBackend.Parsers;
using OfficeOpenXml;
using Xunit;
using static PipelineRun;
using Action = EmailParserBackend.Actions.Action;

/// <summary>
/// Each test hands the same parser from Fields, together with its actions, to Process, which runs
/// one email through the parser and the actions. The results are read from files in a per-test
/// folder, from the returned email's fields, or from the Listener's recorded requests. After and
/// Txt hang an action under a parent id with a run condition, so the ids set the shape of the tree:
/// 10 is the parser, 20 the first action, and 21–23 or 30–32 its children. Output holds the run's
/// messages and serves as the failure text of the asserts.
/// </summary>
[Collection("Backend")]
public class PipelineActionTests
{
    /// <summary>
    /// The two Item lines give items two values, pen and ink; that is why the CSV, Excel, repeat
    /// and web-hook tests expect two rows or requests.
    /// </summary>
    const string Body = "Order number: A-77\r\nTotal: 12.50 EUR\r\nItem: pen\r\nItem: ink";
    /// <summary>
    /// xUnit makes a new instance for each test, so each test writes into its own folder, and the
    /// file-existence checks see only that test's files.
    /// </summary>
    readonly string folder = NewFolder();

    /// <summary>The parser (id 10) that every test's actions follow: order, total and the list of items.</summary>
    static Parser Fields() => Parser(10, Regex(11, "order", @"number: (?<order>\S+)"), Regex(12, "total", @"Total: (?<total>[\d.]+)"),
        new FieldStartsWithContinuesUntil { id = 13, name = "items", get_field_from = "SendMailBee_Body_Plain", start_delimiter = "Item: ", end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_line, has_multiple_values = true });

    /// <summary>
    /// The parent and run condition are set in place and the same action is returned, so it can be
    /// written inline in Process calls. By default the action runs once its parent action succeeds.
    /// </summary>
    static T After<T>(int parent_id, T action, Action.RunCondition condition = Action.RunCondition.AfterThisActionSuccessfullyRuns) where T : Action
    {
        action.apply_to_output_from_id = parent_id;
        action.run_condition = condition;
        return action;
    }

    /// <summary>
    /// Each text action writes to &lt;id&gt;.txt in the test folder, and Written reads the file
    /// back by the same id.
    /// </summary>
    ActionTXT Txt(int id, int parent_id, string template, Action.RunCondition condition = Action.RunCondition.AfterThisActionSuccessfullyRuns) =>
        After(parent_id, new ActionTXT { id = id, name = "txt " + id, TXT_file_path = Path.Combine(folder, id + ".txt"), text_template = template }, condition);

    string Written(int id) => File.ReadAllText(Path.Combine(folder, id + ".txt"));

    /// <summary>A local HTTP server that records each request as "METHOD path body" and answers 200.</summary>
    sealed class Listener : IDisposable
    {
        readonly HttpListener http = new HttpListener();
        public readonly List<string> Requests = new List<string>();
        public readonly string Url;

        public Listener()
        {
            // Binding port 0 reveals a free port; the probe is released so that HttpListener can
            // take that same port in its prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            http.Prefixes.Add(Url);
            http.Start();
            // Requests are served one at a time, and each is recorded before its response is
            // closed, so it is already in Requests when the action's call returns.
            Task.Run(() =>
            {
                while (http.IsListening)
                {
                    HttpListenerContext context;
                    // Close in Dispose makes GetContext throw, which ends the loop.
                    try { context = http.GetContext(); } catch { return; }
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    lock (Requests) Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body);
                    context.Response.StatusCode = 200;
                    context.Response.Close();
                }
            });
        }

        public void Dispose() => http.Close();
    }

    [Fact]
    public void Txt_action_writes_the_template_with_windows_line_breaks_once()
    {
        // The template's own line break stays \r\n and one more \r\n is appended, which gives
        // "Total: 12.50\r\nOrder A-77\r\n". The run condition is the one for a child of a parser,
        // not of an action.
        Process(Mime(Body), Fields(), Txt(20, 10, "Total: [#total#]\r\nOrder [#order#]", Action.RunCondition.WhenFieldsAndEmailsAreAvailableFromEmailParser));
        Assert.Equal("Total: 12.50\r\nOrder A-77\r\n", Written(20));
    }

    [Fact]
    public void Csv_action_appends_one_row_per_value_to_a_file_of_this_system()
    {
        string csv = Path.Combine(folder, "orders.csv");
        // Column names match fields regardless of case, so ITEMS finds items. The first row joins
        // order with the first item, and each further value gets a row of its own with the
        // single-value column left empty: A-77;pen, then ;ink.
        Process(Mime(Body), Fields(), After(10, new ActionCSV { id = 20, csv_file_path = csv, separator = ';', columns = { "order", "ITEMS" } }));
        Assert.Equal(new[] { "A-77;pen", ";ink" }, File.ReadAllLines(csv));

        string quoted = Path.Combine(folder, "quoted.csv");
        // A value holding the separator or quotes is put in quotes, with its own quotes doubled:
        // ink; "blue" becomes "ink; ""blue""".
        Process(Mime(Body.Replace("ink", "ink; \"blue\"")), Fields(), After(10, new ActionCSV { id = 20, csv_file_path = quoted, separator = ';', columns = { "order", "items" } }));
        Assert.Equal(new[] { "A-77;pen", ";\"ink; \"\"blue\"\"\"" }, File.ReadAllLines(quoted));
    }

    [Fact]
    public void Excel_action_adds_the_values_below_the_used_rows_of_the_sheet()
    {
        string xlsx = Path.Combine(folder, "orders.xlsx");
        // The same action runs for two emails and the second run appends below the first: rows 1–2
        // for A-77 and rows 3–4 for A-78, with column B holding pen and ink.
        var excel = After(10, new ActionExcel { id = 20, excel_file_path = xlsx, excel_sheet_name = "Orders", columns = { "order", "items" } });
        Process(Mime(Body), Fields(), excel);
        Process(Mime(Body.Replace("A-77", "A-78")), Fields(), excel);
        using (var package = new ExcelPackage(new FileInfo(xlsx)))
        {
            var sheet = package.Workbook.Worksheets["Orders"];
            Assert.Equal(new[] { "A-77", "pen", "", "ink", "A-78", "pen", "", "ink" },
                Enumerable.Range(1, 4).SelectMany(row => new[] { sheet.Cells[row, 1].Text, sheet.Cells[row, 2].Text }));
        }
    }

    [Fact]
    public void Bifurcator_runs_the_children_of_the_branch_its_condition_takes()
    {
        // [#total#] fills in as 12.50, which is greater than 10, so only child 21 runs, the one
        // set to run when the condition is met.
        var bifurcator = After(10, new ActionBifurcator { id = 20, left_side = "[#total#]", condition = ActionBifurcator.BifurcatorCondition.IsGreaterThan, right_side = "10" });
        Process(Mime(Body), Fields(), bifurcator, Txt(21, 20, "big", Action.RunCondition.WhenAConditionIsMet), Txt(22, 20, "small", Action.RunCondition.WhenAConditionIsNotMet));
        Assert.Equal("big\r\n", Written(21));
        Assert.False(File.Exists(Path.Combine(folder, "22.txt")), Output);

        // The not-met branch is expected here, so the pattern is applied to the whole value: A-77
        // contains an A, but it is neither A nor B.
        var alternatives = After(10, new ActionBifurcator { id = 30, left_side = "[#order#]", condition = ActionBifurcator.BifurcatorCondition.MatchesRegExp, right_side = "A|B" });
        Process(Mime(Body), Fields(), alternatives, Txt(31, 30, "one letter", Action.RunCondition.WhenAConditionIsMet), Txt(32, 30, "more", Action.RunCondition.WhenAConditionIsNotMet));
        Assert.Equal("more\r\n", Written(32));
        Assert.False(File.Exists(Path.Combine(folder, "31.txt")), Output);
    }

    [Fact]
    public void Static_fields_action_adds_fields_with_their_placeholders_filled()
    {
        // The second value combines two placeholders, which gives A-77/12.50.
        var email = Process(Mime(Body), Fields(), After(10, new ActionStaticFields { id = 20, field_names = { "channel", "reference" }, field_values = { "web", "[#order#]/[#total#]" } }));
        Assert.Equal(("web", "A-77/12.50"), (email.fields.GetValue("channel"), email.fields.GetValue("reference")));
    }

    [Fact]
    public void Parse_field_action_sets_the_field_it_parses()
    {
        // The action gets a regex field definition; its named group sets the new currency field
        // from the email.
        var email = Process(Mime(Body), Fields(), After(10, new ActionParseField { id = 20, field = Regex(21, "currency", "(?<currency>EUR|USD)") }));
        Assert.Equal("EUR", email.fields.GetValue("currency"));
    }

    [Fact]
    public void Repeat_action_runs_its_children_once_per_value_and_gives_the_values_back()
    {
        // Child 21 runs once per value of items, first with pen and then with ink, each time with
        // the single order value; afterwards items again holds both values.
        var email = Process(Mime(Body), Fields(), After(10, new ActionRepeat { id = 20, iterate_on_these_fields = new List<string> { "items" } }), Txt(21, 20, "[#order#]: [#items#]"));
        Assert.Equal("A-77: pen\r\nA-77: ink\r\n", Written(21));
        Assert.Equal(new[] { "pen", "ink" }, email.fields.GetValues("items"));
    }

    [Fact]
    public void Run_external_program_action_starts_the_program_with_the_fields_in_its_parameters()
    {
        string file = Path.Combine(folder, "program.txt");
        // The program is /bin/sh, so this test needs a POSIX shell. The placeholder is filled into
        // the parameters before the program starts, and echo adds the trailing \n.
        Process(Mime(Body), Fields(), After(10, new ActionRunExternalProgram { id = 20, program_path = "/bin/sh", parameters = "-c \"echo [#order#] > '" + file + "'\"" }));
        Assert.Equal("A-77\n", File.ReadAllText(file));
    }

    [Fact]
    public void Script_action_sees_the_email_and_hands_its_changed_fields_to_the_action_it_calls()
    {
        // The action runs this C# source. CallAction starts the action named "called" and passes
        // it the changed fields, so that action's template sees subject_seen and the overwritten
        // total of 99.
        var script = After(10, new ActionScript { id = 20, script = @"
public class Mark : EmailParserBackend.ScriptingInterface.ScriptBasedAction {
    public override bool Run(System.Net.Mail.MailMessage msg, System.Collections.Specialized.NameValueCollection fields) {
        fields.Set(""subject_seen"", msg.Subject);
        fields.Set(""total"", ""99"");
        return CallAction(""called"", msg, fields);
    }
}" });
        // The name matches the one the script passes to CallAction; with this run condition the
        // action runs only when the script calls it.
        var called = Txt(21, 20, "[#subject_seen#] [#total#]", Action.RunCondition.WhenCalledByThisScriptAction);
        called.name = "called";
        var email = Process(Mime(Body), Fields(), script, called);
        // The email's subject is Order 1234, and total reads 99 from the script, not the parsed
        // 12.50.
        Assert.Equal("Order 1234 99\r\n", Written(21));
        Assert.Equal("Order 1234", email.fields.GetValue("subject_seen"));
    }

    [Fact]
    public void Save_email_action_saves_the_email_under_its_uid()
    {
        var email = Process(Mime(Body), Fields(), After(10, new ActionEmailSaver { id = 20, save_emails_to = folder }));
        // The file name is the email's uid with .eml appended, which gives mail-1.eml.eml for the
        // uid this run uses.
        string saved = Path.Combine(folder, "mail-1.eml.eml");
        Assert.Equal(saved, email.fields.GetValue("saved_email_file_path"));
        Assert.Contains("Subject: Order 1234", File.ReadAllText(saved));
    }

    [Fact]
    public void Save_attachments_action_saves_each_matching_attachment_named_with_the_email_date()
    {
        string into = Path.Combine(folder, "attachments");
        // Mime takes an attachment name and its content here. The *.txt filter selects note.txt,
        // and the saved name keeps note and .txt with the email's date and time put between them.
        var email = Process(Mime(Body, null, "note.txt", System.Text.Encoding.UTF8.GetBytes("hello")), Fields(),
            After(10, new ActionAttachmentSaver { id = 20, save_email_attachments_to = into, attachment_filter = "*.txt", save_attachment_as = ActionAttachmentSaver.SaveAttachmentAs.the_original_file_name_appending_email_date_and_time }));
        string saved = Assert.Single(Directory.GetFiles(into));
        Assert.Matches(@"^note.*18Dec2026.*\.txt$", Path.GetFileName(saved));
        Assert.Equal("hello", File.ReadAllText(saved));
        // ATTACHMENT_NAME holds the full saved path, not only the file name.
        Assert.Equal(saved, email.fields.GetValue("ATTACHMENT_NAME"));
    }

    [Fact]
    public void Hub_action_runs_after_an_item_it_lists_and_hands_on_to_its_children()
    {
        // The hub has no parent set; run_after_these_items lists 20, so the hub runs once text
        // action 20 succeeds and then runs its child 31, which still sees the parser's order
        // field.
        var hub = new ActionHub { id = 30, run_condition = Action.RunCondition.AfterThisActionSuccessfullyRuns, run_after_these_items = { 20 } };
        Process(Mime(Body), Fields(), Txt(20, 10, "first"), hub, Txt(31, 30, "joined [#order#]"));
        Assert.Equal("joined A-77\r\n", Written(31));
    }

    [Fact]
    public void Http_request_action_sends_the_fields_in_its_url_and_body()
    {
        using (var listener = new Listener())
        {
            // Placeholders are filled in both the URL and the body, so the listener records "POST
            // /orders/A-77 total=12.50".
            Process(Mime(Body), Fields(), After(10, new ActionHttpRequest { id = 20, verb = ActionHttpRequest.HttpVerb.POST, url = listener.Url + "orders/[#order#]", body = "total=[#total#]" }));
            Assert.Equal(new[] { "POST /orders/A-77 total=12.50" }, listener.Requests);
        }
    }

    [Fact]
    public void Web_hook_actions_post_one_json_row_per_value()
    {
        using (var listener = new Listener())
        {
            // Each action sends one request per value of its multi-value field. Zapier posts order
            // with each item, under the key as written (ITEMS). IFTTT posts to
            // trigger/<event>/json/with/key/<key>, with each item as Value1. The requests are
            // expected in the order the two actions run.
            Process(Mime(Body), Fields(),
                After(10, new ActionZapier { id = 20, zapier_webhook_url = listener.Url + "zap", fields_to_send = new List<string> { "order", "ITEMS" } }),
                After(10, new ActionIFTTT { id = 21, ifttt_server_url = listener.Url, ifttt_event_name = "new_order", ifttt_webhook_key = "k1", fields_to_send = new List<string> { "items" } }));
            Assert.Equal(new[] { "POST /zap {\"order\":\"A-77\",\"ITEMS\":\"pen\"}", "POST /zap {\"order\":\"A-77\",\"ITEMS\":\"ink\"}",
                "POST /trigger/new_order/json/with/key/k1 {\"Value1\":\"pen\"}", "POST /trigger/new_order/json/with/key/k1 {\"Value1\":\"ink\"}" }, listener.Requests);
        }
    }

    [Fact]
    public void A_placeholder_of_a_missing_field_becomes_empty()
    {
        // A field the email lacks fills in as an empty string, while Subject, taken from the email
        // itself, fills in.
        Process(Mime(Body), Fields(), Txt(20, 10, "[#order#]|[#no_such_field#]|[#Subject#]"));
        Assert.Equal("A-77||Order 1234\r\n", Written(20));
    }

    [Fact]
    public void A_failing_action_reports_its_error_runs_its_failure_children_and_the_next_action_still_runs()
    {
        // The empty file path makes action 20 fail.
        var failing = After(10, new ActionTXT { id = 20, TXT_file_path = "", text_template = "x" });
        // Child 21 runs on failure and child 22 on success, while 23 hangs off the parser; the
        // failure must stop only the success branch, not actions outside it.
        Process(Mime(Body), Fields(), failing, Txt(21, 20, "after failure", Action.RunCondition.AfterThisActionFails), Txt(22, 20, "after success"), Txt(23, 10, "next"));
        // The action's error message reaches the output that Process collects.
        Assert.Contains("Text file path is empty", Output);
        Assert.Equal("after failure\r\n", Written(21));
        Assert.False(File.Exists(Path.Combine(folder, "22.txt")));
        Assert.Equal("next\r\n", Written(23));
    }
}
