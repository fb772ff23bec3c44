// The backend as a user runs it: EmailParser.exe, from beside the UI that starts it, started under Mono with a
// fresh user profile (HOME), its settings file written by hand, an email dropped into the folder source's folder.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Parsers;
using EmailParserBackend.Actions;
using EmailParserBackend.Static;
using Xunit;

// In the Backend collection: one test loads the saved file into the static Settings that the other tests use.
[Collection("Backend")]
public class BackendStartTests : IDisposable
{
    /// <summary>
    /// Each test gets a fresh instance, so each gets its own folder here. It is passed to the
    /// backend as HOME, which means the backend finds only the settings a test writes. Dispose
    /// deletes the folder.
    /// </summary>
    readonly string home = Path.Combine(Path.GetTempPath(), "ep-home-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// This stays null until Start runs. Dispose kills the process only if it exists and is still
    /// running.
    /// </summary>
    Process backend;
    /// <summary>
    /// Standard output and standard error both land in this buffer. Lines arrive on the process's
    /// reader threads, so every read and write takes a lock on it.
    /// </summary>
    readonly StringBuilder stdout = new StringBuilder();

    // The copy that the UI starts, beside EmailParserUI.exe in the UI's own output (tests/bin/<configuration>/<framework>
    // mirrors it). CodeBase, not Location: the test runner may run a shadow copy of the assembly.
    static string ExePath
    {
        get
        {
            // The directory of the test assembly is the framework folder,
            // tests/bin/<configuration>/<framework>.
            var tests_output = new FileInfo(new Uri(typeof(BackendStartTests).Assembly.CodeBase).LocalPath).Directory;
            // Climbing four parents from <framework> (to <configuration>, then bin, then tests,
            // then above tests) reaches the folder that holds EmailParserUI. From there the path
            // is EmailParserUI/bin/<configuration>/<framework>/EmailParser.exe, using the same
            // configuration and framework names as the tests.
            return Path.Combine(tests_output.Parent.Parent.Parent.Parent.FullName, "EmailParserUI", "bin", tests_output.Parent.Name, tests_output.Name, "EmailParser.exe");
        }
    }

    void Start()
    {
        // The test stops here, naming the path, when the UI build has not produced the backend.
        // Otherwise it would fail later with a vaguer process error.
        Assert.True(File.Exists(ExePath), ExePath + " is missing");
        // The quotes keep a path with spaces as one argument to mono. Output must be redirected
        // for the asynchronous line reading started below.
        var psi = new ProcessStartInfo("mono", "\"" + ExePath + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true };
        psi.EnvironmentVariables["HOME"] = home;
        // With XDG_CONFIG_HOME removed, an inherited value cannot move the configuration folder
        // away from HOME/.config. SettingsPath expects the file under HOME/.config.
        psi.EnvironmentVariables.Remove("XDG_CONFIG_HOME");
        // MONO_IOMAP=all makes Mono map backslashes and ignore letter case in file paths.
        psi.EnvironmentVariables["MONO_IOMAP"] = "all";
        backend = Process.Start(psi);
        // Both handlers are attached before BeginOutputReadLine and BeginErrorReadLine start the
        // reading, so no early line is lost.
        backend.OutputDataReceived += (s, e) => { lock (stdout) stdout.AppendLine(e.Data); };
        backend.ErrorDataReceived += (s, e) => { lock (stdout) stdout.AppendLine(e.Data); };
        backend.BeginOutputReadLine();
        backend.BeginErrorReadLine();
    }

    /// <summary>
    /// This takes the lock so that it gets a whole snapshot while lines are still being appended.
    /// </summary>
    string Output { get { lock (stdout) return stdout.ToString(); } }

    /// <summary>
    /// The condition is polled every 200 ms until the deadline. It is then checked once more, so a
    /// condition that turns true during the last sleep still passes.
    /// </summary>
    static bool WaitFor(Func<bool> condition, int seconds)
    {
        for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; Thread.Sleep(200))
            if (condition()) return true;
        return condition();
    }

    [Fact]
    public void Main_prints_the_pipe_endpoint_and_keeps_running()
    {
        Start();
        // The backend may take up to 60 s to print its endpoint. The collected output serves as
        // the failure message.
        Assert.True(WaitFor(() => Output.Contains("Now: net.pipe://localhost/EmailParserBackend"), 60), Output);
        // After a 2 s pause, a backend that printed its endpoint and then crashed fails the next
        // assertion.
        Thread.Sleep(2000);
        Assert.False(backend.HasExited, Output);
        Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(ExePath), "Tools", "FileTextExtractor.exe")));
    }

    /// <summary>
    /// The folder is named after the version of the backend assembly. For example, with version V
    /// the path is HOME/.config/EmailParser/V/Settings.xml.
    /// </summary>
    string SettingsPath => Path.Combine(home, ".config", "EmailParser", typeof(EmailParserBackend.Service).Assembly.GetName().Version.ToString(), "Settings.xml");

    /// <summary>
    /// The inbox folder and the settings folder are both created before the file is written. Start
    /// must come afterwards so the backend reads this file.
    /// </summary>
    void WriteSettings(string inbox, string txt, string more_actions = "")
    {
        Directory.CreateDirectory(inbox);
        Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
        File.WriteAllText(SettingsPath, SettingsExample(inbox, txt, more_actions));
    }

    // The program re-saves (Settings.SaveSettings) a file whose links it had to repair at load; the saved
    // file then loads back (Settings.LoadSettingsFromFile, as LoadSettingsFromDefaultPath does) unchanged.
    [Fact]
    public void Settings_saved_by_the_program_load_back_with_the_same_sources_parsers_and_actions()
    {
        // The extra action with id 5 points its output link at id 99, which no element has. The
        // program has to repair that link when it loads the file.
        WriteSettings(Path.Combine(home, "in"), "/srv/out.txt",
            @"<Action xsi:type=""ActionTXT""><enabled>true</enabled><name>dangling</name><id>5</id><apply_to_output_from_id>99</apply_to_output_from_id></Action>");
        Start();
        Assert.True(WaitFor(() => Output.Contains("Now: "), 60), Output);
        // The hand-written example has no group_number element. Finding one shows that the program
        // saved the file again.
        Assert.Contains("<group_number>", File.ReadAllText(SettingsPath));

        // This fills the static Settings that the other Backend tests also use, which is why the
        // class is in that collection.
        Settings.LoadSettingsFromFile(SettingsPath);
        var source = Assert.IsType<EmailSourceFileSystemFolder>(Assert.Single(Settings.email_sources));
        // A tuple compares name, id and folder in one assertion.
        Assert.Equal(("inbox folder", 1, Path.Combine(home, "in")), (source.name, source.id, source.folder_path));
        var field = Assert.IsType<FieldRegExp>(Assert.Single(Assert.Single(Settings.parsers).fields));
        Assert.Equal((3, @"Order #(?<order_no>\d+)", 1), (field.id, field.expression, Settings.parsers[0].applied_to_emails_from_emailsource_or_filter_id));
        Assert.Equal(2, Settings.actions.Count);
        var txt = Assert.IsType<ActionTXT>(Settings.actions[0]);
        Assert.Equal(("/srv/out.txt", "[#order_no#];[#Subject#]", 2), (txt.TXT_file_path, txt.text_template, txt.apply_to_output_from_id));
        // After the repair, the dangling link 99 comes back as 0.
        Assert.Equal((5, 0), (Settings.actions[1].id, Settings.actions[1].apply_to_output_from_id));
    }

    [Fact]
    public void An_email_dropped_into_the_folder_source_is_processed_and_its_txt_line_written()
    {
        string inbox = Path.Combine(home, "in"), txt = Path.Combine(home, "orders.txt");
        WriteSettings(inbox, txt);
        Start();
        Assert.True(WaitFor(() => Output.Contains("Now: "), 60), Output);
        // The pause lets the started backend settle before the email appears. The test then allows
        // up to 60 s for the result.
        Thread.Sleep(2000);

        // The example's parser reads the plain body with Order #(?<order_no>\d+), which gives
        // 4711. The template [#order_no#];[#Subject#] then yields 4711;Your order.
        File.WriteAllText(Path.Combine(inbox, "order.eml"),
            "From: shop@example.com\r\nTo: me@example.com\r\nSubject: Your order\r\nDate: Fri, 18 Dec 2026 10:00:00 +0000\r\n" +
            "Content-Type: text/plain; charset=utf-8\r\n\r\nThank you. Order #4711 is on its way.\r\n");

        // The file may exist before its line is written, so the wait checks both that it exists
        // and what it contains.
        Assert.True(WaitFor(() => File.Exists(txt) && File.ReadAllText(txt).Contains("4711"), 60), Output);
        // Trim removes a leading byte order mark, if the chosen encoding writes one, and the line
        // break that insert_line_break adds.
        Assert.Equal("4711;Your order", File.ReadAllText(txt).Trim('\uFEFF', '\r', '\n'));
    }

    // The README's settings example: a folder source, a parser with a regular-expression field, a TXT action.
    internal static string SettingsExample(string inbox, string txt, string more_actions = "") => $@"<?xml version=""1.0"" encoding=""utf-8""?>
<SerializableState xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">
  <config_file_format>5.3.0.0</config_file_format>
  <email_sources>
    <EmailSource xsi:type=""EmailSourceFileSystemFolder"">
      <enabled>true</enabled><name>inbox folder</name><id>1</id>
      <folder_path>{inbox}</folder_path>
    </EmailSource>
  </email_sources>
  <parsers>
    <Parser>
      <enabled>true</enabled><name>orders</name><id>2</id>
      <applied_to_emails_from_emailsource_or_filter_id>1</applied_to_emails_from_emailsource_or_filter_id>
      <fields>
        <Field xsi:type=""FieldRegExp"">
          <enabled>true</enabled><name>order_no</name><id>3</id>
          <get_field_from>SendMailBee_Body_Plain</get_field_from>
          <belongs_to_the_parser_id>2</belongs_to_the_parser_id>
          <expression>Order #(?&lt;order_no&gt;\d+)</expression>
        </Field>
      </fields>
    </Parser>
  </parsers>
  <actions>
    <Action xsi:type=""ActionTXT"">
      <enabled>true</enabled><name>to txt</name><id>4</id>
      <run_condition>WhenFieldsAndEmailsAreAvailableFromEmailParser</run_condition>
      <apply_to_output_from_id>2</apply_to_output_from_id>
      <TXT_file_path>{txt}</TXT_file_path>
      <text_template>[#order_no#];[#Subject#]</text_template>
      <insert_line_break>true</insert_line_break>
      <text_file_encoding_index>1</text_file_encoding_index>
    </Action>{more_actions}
  </actions>
  <groups />
  <oauth_credentials />
</SerializableState>";

    public void Dispose()
    {
        // Every step swallows its own exception, so a process that already exited, or a folder
        // still in use, does not stop the rest of the cleanup.
        try { if (backend != null && !backend.HasExited) { backend.Kill(); backend.WaitForExit(5000); } } catch { }
        try { Directory.Delete(home, true); } catch { }
    }
}
