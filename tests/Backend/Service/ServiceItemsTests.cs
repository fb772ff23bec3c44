// The Service's item, output, settings-file, licence and exit operations, called on a Service made as
// Program makes it, or on the one that a running Main hosts. Main runs in the test process, so it loads
// and saves the settings of the test user's profile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using EmailParserBackend;
using EmailParserBackend.Actions;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Parsers;
using EmailParserBackend.Static;
using Xunit;
using Action = EmailParserBackend.Actions.Action;

[Collection("Backend")]
public class ServiceItemsTests
{
    static Service NewServiceWithNoItems()
    {
        Settings.email_sources.Clear(); Settings.parsers.Clear(); Settings.actions.Clear(); Settings.groups.Clear();
        return new Service();
    }

    // Saving and loading need the program as the entry assembly, so this runs on the Service of a running Main.
    [Fact]
    public async Task Added_items_get_ids_survive_a_save_and_reload_and_are_gone_after_DeleteItems()
    {
        string found = "EmailSourceFileSystemFolder,EmailFilter,Parser,FieldRegExp";
        Assert.Equal(found + "|" + found + "|", await InRunningMain(AddSaveReloadAndDeleteItems));
    }

    static void AddSaveReloadAndDeleteItems()
    {
        var service = RunningService;
        var ids = Enumerable.Range(0, 4).Select(i => service.GetNewId()).ToList();
        service.AddItems(ListType.sources, new List<Item> { new EmailSourceFileSystemFolder { id = ids[0], name = "inbox", folder_path = "/srv/in" } }, 0);
        service.AddItems(ListType.filters, new List<Item> { new EmailFilter { id = ids[1], filters_email_from_the_email_source_id = ids[0] } }, 0);
        service.AddItems(ListType.parsers, new List<Item> { new Parser { id = ids[2], applied_to_emails_from_emailsource_or_filter_id = ids[0] } }, 0);
        service.AddItems(ListType.fields, new List<Item> { new FieldRegExp { id = ids[3], name = "order_no", belongs_to_the_parser_id = ids[2] } }, 0);
        string Found() => string.Join(",", ids.Select(service.GetItem).Where(item => item != null).Select(item => item.GetType().Name));
        string added = Found();
        WaitForTheProgramToSave(service);

        Settings.email_sources.Clear(); Settings.parsers.Clear();
        Settings.LoadSettingsFromDefaultPath();
        string reloaded = Found();
        service.DeleteItems(ids);
        AppDomain.CurrentDomain.SetData("result", added + "|" + reloaded + "|" + Found());
    }

    [Fact]
    public void Output_of_processing_comes_back_after_the_last_known_ids_and_not_twice()
    {
        var service = NewServiceWithNoItems();
        var last_ids = service.GetOutputAndEventsLastHistoryIds();
        service.AddItems(ListType.sources, new List<Item> { new EmailSourceFileSystemFolder { name = "inbox" } }, 0);
        int source_id = service.GetList(ListType.sources).Single().id;
        service.AddItems(ListType.actions, new List<Item> { new ActionEmpty { name = "nothing", apply_to_output_from_id = source_id, run_condition = Action.RunCondition.WhenEmailsAreAvailableFromThisEmailSource } }, 0);
        int action_id = service.GetList(ListType.actions).Single().id;

        EmailProcessor.email_being_processed = new Email { associated_email_source_id = source_id };
        try { EmailProcessor.RunActionsFeededByEmailSourcesFiltersOrParsers(); }
        finally { EmailProcessor.email_being_processed = null; }

        var first = service.GetOutputAndEvents(last_ids.events_history_id, last_ids.output_history_id);
        Assert.Contains(first.output_list, o => o.content.Contains("Nothing to do in this empty action."));
        Assert.Contains(first.event_list, e => e.ev.event_type == Service.EventType.item_is_running && e.ev.ep_item_id == action_id);
        var again = service.GetOutputAndEvents(first.event_list.Last().history_id, first.output_list.Last().history_id);
        Assert.DoesNotContain(again.output_list, o => o.content.Contains("Nothing to do in this empty action."));
        Assert.DoesNotContain(again.event_list, e => e.ev.ep_item_id == action_id);
    }

    [Fact]
    public async Task A_settings_file_downloaded_in_chunks_loads_back_through_upload_with_its_sources_disabled()
    {
        Assert.Equal("orders False", await InRunningMain(SaveDownloadUploadAndLoadASettingsFile));
    }

    static void SaveDownloadUploadAndLoadASettingsFile()
    {
        var service = RunningService;
        var ids = new List<int> { service.GetNewId(), service.GetNewId() };
        service.AddItems(ListType.sources, new List<Item> { new EmailSourceFileSystemFolder { id = ids[0], name = "inbox", enabled = true } }, 0);
        service.AddItems(ListType.parsers, new List<Item> { new Parser { id = ids[1], name = "orders" } }, 0);
        service.SaveToEPSettingsFile();
        var file = new List<byte>();
        long size = service.DownloadEPSettingsFile(0, 0).total_file_size;
        for (long offset = 0; offset <= size; offset += 100)
            file.AddRange(service.DownloadEPSettingsFile(offset, 100).chunk_byte_array);

        service.DeleteItems(ids);
        for (int offset = 0; offset < file.Count; offset += 100)
            service.UploadSettingsFile(file.Skip(offset).Take(100).ToArray(), offset, Math.Min(100, file.Count - offset), file.Count);
        service.LoadEPSettingsFile(true);
        AppDomain.CurrentDomain.SetData("result", service.GetItem(ids[1]).name + " " + service.GetItem(ids[0]).enabled);
        service.DeleteItems(ids);
    }

    [Fact]
    public void A_bad_licence_key_is_refused()
    {
        Assert.Equal(License.LicenseCodeValidationResult.invalid, new Service().ValidateLicenseKey("not-a-licence-key"));
    }

    [Fact]
    public async Task Exit_ends_a_running_Main()
    {
        Assert.Null(await InRunningMain(WaitForTheHostToOpen));
    }

    /// <summary>
    /// Runs Main in its own application domain, with the program's configuration file and its own
    /// static state (the domain is not unloaded: Mono may crash doing so). Once the host is open, runs
    /// job there, then calls Exit on the Service that Main hosts and checks that Main returns 0.
    /// Returns what job left under "result".
    /// </summary>
    static async Task<string> InRunningMain(CrossAppDomainDelegate job)
    {
        string exe = new Uri(typeof(Service).Assembly.CodeBase).LocalPath;
        var domain = AppDomain.CreateDomain("backend", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe), ConfigurationFile = exe + ".config" });
        var main = Task.Run(() => domain.ExecuteAssembly(exe));
        domain.DoCallBack(WaitForTheHostToOpen);
        domain.DoCallBack(job);
        domain.DoCallBack(CallExit);
        Assert.Same(main, await Task.WhenAny(main, Task.Delay(60000)));
        Assert.Equal(0, await main);
        return (string)domain.GetData("result");
    }

    static object ProgramField(string name) =>
        typeof(Service).Assembly.GetType("EmailParserBackend.Program").GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

    static void CallExit() => RunningService.Exit();

    static Service RunningService => (Service)ProgramField("service_implementation");

    static void WaitForTheHostToOpen()
    {
        for (var end = DateTime.Now.AddSeconds(60); DateTime.Now < end; Thread.Sleep(100))
            if (ProgramField("service_host") is object host && host.GetType().GetProperty("State").GetValue(host).ToString() == "Opened") return;
    }

    // The program's save task saves two seconds after a change and then clears the flag.
    static void WaitForTheProgramToSave(Service service)
    {
        for (var end = DateTime.Now.AddSeconds(30); DateTime.Now < end && service.settings_not_saved_flag.WaitOne(0); Thread.Sleep(100)) { }
        lock (service.mutex_operation_in_progress) { } // the flag is reset under the lock that the save holds
    }
}
