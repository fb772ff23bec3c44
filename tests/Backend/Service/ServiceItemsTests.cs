// The Service's item, output, settings-file, licence and exit operations, called on a Service made as
// Program makes it. Settings are saved to the test process's own profile folder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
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

    [Fact]
    public void Added_items_get_ids_survive_a_save_and_reload_and_are_gone_after_DeleteItems()
    {
        var service = NewServiceWithNoItems();
        service.AddItems(ListType.sources, new List<Item> { new EmailSourceFileSystemFolder { name = "inbox", folder_path = "/srv/in" } }, 0);
        int source_id = service.GetList(ListType.sources).Single().id;
        service.AddItems(ListType.filters, new List<Item> { new EmailFilter { name = "orders only", filters_email_from_the_email_source_id = source_id } }, 0);
        service.AddItems(ListType.parsers, new List<Item> { new Parser { name = "orders", applied_to_emails_from_emailsource_or_filter_id = source_id } }, 0);
        int parser_id = service.GetList(ListType.parsers).Single().id;
        service.AddItems(ListType.fields, new List<Item> { new FieldRegExp { name = "order_no", belongs_to_the_parser_id = parser_id, expression = @"#(\d+)" } }, 0);
        var ids = new[] { ListType.sources, ListType.filters, ListType.parsers, ListType.fields }.Select(t => service.GetList(t).Single().id).ToList();
        Assert.Equal(4, ids.Distinct().Count(id => id > 0));
        Assert.Equal(ids[1], Settings.email_sources.Single().email_filters.Single().id);
        Assert.True(service.settings_not_saved_flag.WaitOne(0));

        Settings.SaveSettings();
        NewServiceWithNoItems();
        Settings.LoadSettingsFromDefaultPath();
        Assert.Equal("order_no", service.GetItem(ids[3]).name);
        Assert.Equal(ids, new[] { ListType.sources, ListType.filters, ListType.parsers, ListType.fields }.Select(t => service.GetList(t).Single().id));

        service.DeleteItems(new List<int> { ids[3], ids[0] });
        Assert.Null(service.GetItem(ids[3]));
        Assert.Empty(service.GetList(ListType.filters));
        Assert.Equal(ids[2], service.GetList(ListType.parsers).Single().id);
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
    public void A_settings_file_downloaded_in_chunks_loads_back_through_upload_with_its_sources_disabled()
    {
        var service = NewServiceWithNoItems();
        service.AddItems(ListType.sources, new List<Item> { new EmailSourceFileSystemFolder { name = "inbox", enabled = true } }, 0);
        service.AddItems(ListType.parsers, new List<Item> { new Parser { name = "orders" } }, 0);
        service.SaveToEPSettingsFile();
        var file = new List<byte>();
        long size = service.DownloadEPSettingsFile(0, 0).total_file_size;
        for (long offset = 0; offset <= size; offset += 100)
            file.AddRange(service.DownloadEPSettingsFile(offset, 100).chunk_byte_array);
        Assert.Equal(size, file.Count);

        service.DeleteItems(Settings.email_sources.Select(s => s.id).Concat(Settings.parsers.Select(p => p.id)).ToList());
        for (int offset = 0; offset < file.Count; offset += 100)
            service.UploadSettingsFile(file.Skip(offset).Take(100).ToArray(), offset, Math.Min(100, file.Count - offset), file.Count);
        service.LoadEPSettingsFile(true);

        Assert.Equal("orders", service.GetList(ListType.parsers).Single().name);
        Assert.False(service.GetList(ListType.sources).Single().enabled);
    }

    [Fact]
    public void A_bad_licence_key_is_refused()
    {
        Assert.Equal(License.LicenseCodeValidationResult.invalid, new Service().ValidateLicenseKey("not-a-licence-key"));
    }

    // Main runs in its own application domain, with the program's configuration file and its own
    // static state; Exit is called on the Service that Main hosts once its host is open.
    [Fact]
    public void Exit_ends_a_running_Main()
    {
        string exe = new Uri(typeof(Service).Assembly.CodeBase).LocalPath;
        var domain = AppDomain.CreateDomain("backend", null, new AppDomainSetup { ApplicationBase = System.IO.Path.GetDirectoryName(exe), ConfigurationFile = exe + ".config" });
        var main = Task.Run(() => domain.ExecuteAssembly(exe));
        domain.DoCallBack(ExitWhenTheHostIsOpen);
        Assert.True(main.Wait(60000));
        Assert.Equal(0, main.Result);
        try { AppDomain.Unload(domain); } catch (CannotUnloadAppDomainException) { }
    }

    static void ExitWhenTheHostIsOpen()
    {
        Type program = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "EmailParser").GetType("EmailParserBackend.Program");
        FieldInfo host = program.GetField("service_host", BindingFlags.Static | BindingFlags.NonPublic);
        for (var end = DateTime.Now.AddSeconds(60); DateTime.Now < end && (host.GetValue(null) as ServiceHost)?.State != CommunicationState.Opened; )
            Thread.Sleep(100);
        ((Service)program.GetField("service_implementation", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Exit();
    }
}
