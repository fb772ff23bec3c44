/*
 * Holds the one ServiceClient the whole UI talks through and the connection status that panels
 * watch. InitializeClient asks the backend's metadata address for the run mode where its service
 * endpoint is this run (the pipe name carries a new GUID each time the backend starts), opens a
 * client on that address with the binding the backend uses, loads the items into ItemsStore and
 * only then reports Connected. Any failure is thrown to the caller, whose loop retries.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using EmailParserUI.LeftPanelMainArrows;
using EmailParserUI.Settings;
using static EmailParserUI.LeftPanelMainArrows.ObservableConnectionStatus;

namespace EmailParserUI.ApiClient
{
    public static class Proxy
    {
        public static ServiceClient client;

        public static ObservableConnectionStatus connection_status = new ObservableConnectionStatus();

        public static void InitializeClient(DialogSettings.RunMode run_mode)
        {
            connection_status.value = ConnectionStatus.Connecting;

            if (client != null)
            {
                client.Abort();
            }

            // The backend publishes its metadata at service/v1 when it runs as the Windows service
            // and at generic/v1 under a user account; every other mode talks to the latter.
            string metadata_address = "net.pipe://localhost/" + (run_mode == DialogSettings.RunMode.Service ? "service/v1" : "generic/v1");
            ServiceEndpoint endpoint = MetadataResolver.Resolve(
                    new[] { ContractDescription.GetContract(typeof(Service)) },
                    new EndpointAddress(metadata_address),
                    new MetadataExchangeClient(MetadataExchangeBindings.CreateMexNamedPipeBinding()))
                .First(e => e.Binding is NetNamedPipeBinding);

            // The same limits as the backend's binding; metadata carries no quotas.
            var binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None)
            {
                OpenTimeout = TimeSpan.FromSeconds(15),
                CloseTimeout = TimeSpan.FromSeconds(15),
                SendTimeout = TimeSpan.FromSeconds(15),
                ReceiveTimeout = TimeSpan.FromSeconds(15),
                ReaderQuotas = { MaxDepth = 32, MaxArrayLength = 1024 * 1024, MaxStringContentLength = 50 * 1024 * 1024 },
                MaxReceivedMessageSize = 50 * 1024 * 1024
            };

            client = new ServiceClient(binding, endpoint.Address);
            client.Open();

            ItemsStore.LoadFromBackend();

            connection_status.value = ConnectionStatus.Connected;
        }
    }
}
