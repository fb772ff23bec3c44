// The UI's client and data contracts meet the backend's Service: what the UI adds through its
// ServiceClient is the backend's own items, and what the backend lists comes back as the UI's
// models. The Service is hosted here over HTTP on this machine, since Mono's named-pipe channel
// takes no clients; the messages are the same.
using System.Collections.ObjectModel;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using EmailParserBackend;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Static;
using EmailParserUI.ApiClient;
using Xunit;
using U = EmailParserUI.ApiClient.Model;

/// <summary>
/// Sharing the "Backend" collection keeps this test from running in parallel with other tests that
/// use the static Settings lists.
/// </summary>
[Collection("Backend")]
public class UiContractTests
{
    [Fact]
    public void Items_the_UI_adds_through_its_client_reach_the_backend_and_come_back_as_the_UIs_models()
    {
        // Clearing the static lists first means Assert.Single below sees only the items added
        // through the client.
        Settings.email_sources.Clear(); Settings.parsers.Clear(); Settings.actions.Clear(); Settings.groups.Clear();
        // Binding to port 0 makes the OS pick a free loopback port, and stopping the listener
        // releases it so the ServiceHost can use it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        string address = "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/service";
        listener.Stop();
        var host = new ServiceHost(new EmailParserBackend.Service());
        // The Service class itself is the contract, and both sides use BasicHttpBinding so their
        // messages match.
        host.AddServiceEndpoint(typeof(EmailParserBackend.Service), new BasicHttpBinding(), address);
        host.Open();
        try
        {
            var client = new ServiceClient(new BasicHttpBinding(), new EndpointAddress(address));
            // The fixed ids link the items: the filter points to source 1 and the action to filter
            // 2.
            client.AddItems(U.ListType.sources, new ObservableCollection<U.Item> { new U.Sources.SourceFileSystemFolder { id = 1, name = "inbox", folder_path = "/srv/in" } }, 0);
            client.AddItems(U.ListType.filters, new ObservableCollection<U.Item> { new U.Filters.Filter { id = 2, filters_email_from_the_email_source_id = 1, subject = "Your new flight ticket", apply_subject = true, script_filter_cs = "code" } }, 0);
            client.AddItems(U.ListType.actions, new ObservableCollection<U.Item> { new U.Actions.ActionEmpty { id = 3, apply_to_output_from_id = 2, run_condition = U.RunCondition.AfterActionConditionMet } }, 0);

            // The filter has no list of its own in Settings; it arrives nested in the source's
            // email_filters.
            var source = Assert.IsType<EmailSourceFileSystemFolder>(Assert.Single(Settings.email_sources));
            var filter = Assert.Single(source.email_filters);
            // The UI's script_filter_cs field lands in the backend's script_filter.
            Assert.Equal(("/srv/in", "Your new flight ticket", true, "code"), (source.folder_path, filter.subject, filter.apply_subject, filter.script_filter));
            Assert.Equal(EmailParserBackend.Actions.Action.RunCondition.WhenAConditionIsMet, Assert.Single(Settings.actions).run_condition);

            // Listing through the client turns backend items back into the UI's own model types,
            // with ids and links intact.
            var listed_filter = Assert.IsType<U.Filters.Filter>(Assert.Single(client.GetList(U.ListType.filters)));
            Assert.Equal((2, 1, "code"), (listed_filter.id, listed_filter.filters_email_from_the_email_source_id, listed_filter.script_filter_cs));
            Assert.Equal("/srv/in", Assert.IsType<U.Sources.SourceFileSystemFolder>(Assert.Single(client.GetList(U.ListType.sources))).folder_path);
            Assert.Equal(U.RunCondition.AfterActionConditionMet, Assert.IsType<U.Actions.ActionEmpty>(Assert.Single(client.GetList(U.ListType.actions))).run_condition);
        }
        finally
        {
            // Abort tears the host down at once, and doing it in finally frees the port even when
            // an assertion fails.
            host.Abort();
        }
    }
}
