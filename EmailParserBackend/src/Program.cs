/*
 * Runs the backend process. It loads settings, hosts one shared Service instance on a named-pipe
 * WCF endpoint, and starts four long-running tasks. These tasks drain each email source's queue,
 * save settings after changes, poll sources for new mail and watch memory use. All of them share
 * service_implementation. Its exit_process_flag is the single shutdown signal, and its
 * mutex_operation_in_progress keeps saving, recovery and final shutdown from overlapping an
 * operation. Once the flag is set, Main gives the tasks about ten seconds, closes the log and
 * aborts the host.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using EmailParserBackend.Static;

namespace EmailParserBackend
{
    class Program
    {
        /// <summary>
        /// The one service object behind every endpoint. Background tasks and the parent-exit
        /// handler read its exit_process_flag, settings_not_saved_flag and
        /// mutex_operation_in_progress, so it must be assigned before any of them run.
        /// </summary>
        static Service service_implementation = null;
        /// <summary>
        /// Kept static so Main can abort the host under the mutex after the exit signal.
        /// </summary>
        static ServiceHost service_host = null;
        static System.Collections.Concurrent.ConcurrentDictionary<AutoResetEvent, EmailSources.EmailSource> dictionary_email_source_events = new System.Collections.Concurrent.ConcurrentDictionary<AutoResetEvent, EmailSources.EmailSource>();
        static int Main(string[] args)
        {
            try
            {
                {
                    try
                    {
                        // The returned object is the parent process, not this one; its Exited
                        // event is raised only while EnableRaisingEvents is true.
                        Process myself = ParentProcessUtilities.GetParentProcess();
                        myself.EnableRaisingEvents = true;
                        myself.Exited += Parent_process_Exited;
                    }
                    catch (Exception e)
                    {
                        // If the parent can't be found or watched, the error is only logged and
                        // startup goes on, so this process will then not stop when the parent
                        // ends.
                        OutputHandler.SendMessage("EmailParserBackend_Program_Main: Error: " + e.Message, OutputHandler.MessageType.debug);
                    }
                }
                {
                    try
                    {
                        // Returns the path it loaded from; a failure is only logged and the
                        // service still starts with whatever Settings holds.
                        string settings_path = Settings.LoadSettingsFromDefaultPath();
                        OutputHandler.SendMessage("Settings loaded from " + settings_path, OutputHandler.MessageType.debug);
                    }
                    catch (Exception e)
                    {
                        OutputHandler.SendMessage("Settings can't be loaded because the default file path can't be obtained. Error: " + e.Message, OutputHandler.MessageType.debug);
                    }
                }
                // Must be created before the tasks below, since each of them dereferences
                // service_implementation as soon as it runs.
                service_implementation = new Service();
                service_host = CreateNamedPipeHost(service_implementation);

                // Each task loops until exit_process_flag is set; Main keeps them only to poll
                // their status at shutdown.
                List<Task> infinite_tasks = new List<Task>();
                infinite_tasks.Add(BeginWaitForNewEmailInTheQueue());
                infinite_tasks.Add(BeginWaitForSaveSettingsFlag());
                infinite_tasks.Add(BeginCheckForNewEmails());
                infinite_tasks.Add(BeginCheckForTooHighMemoryUse());

                LastEmails.Initialize();
                // Open makes the endpoints live; the loop below reports each endpoint address,
                // including the generated pipe name, both to debug output and to standard output.
                service_host.Open();

                using (var it = service_host.Description.Endpoints.GetEnumerator())
                    while (it.MoveNext())
                    {
                        var o = it.Current;
                        OutputHandler.SendMessage("Opening service endpoint " + o.Address, OutputHandler.MessageType.debug);

                        Console.WriteLine("Now: " + o.Address);

                    }
                // Blocking call until the service is not deactivated
                service_implementation.exit_process_flag.WaitOne();
                OutputHandler.SendMessage("Exit event received", OutputHandler.MessageType.debug);

                // Waits at most about 10 seconds: i counts one-second sleeps and the loop breaks
                // on the 11th pass even if a task is still running, for example one busy inside
                // ProcessEmail.
                int i = 0;
                // Only tasks in the Running state hold shutdown back; a faulted or completed task
                // does not.
                while (infinite_tasks.Any(running_task => running_task.Status == TaskStatus.Running))
                {
                    if (++i > 10) break;
                    System.Threading.Thread.Sleep(1 * 1000);
                }

                OutputHandler.SendMessage("Now all infinite tasks have finished ", OutputHandler.MessageType.debug);
                LogHandler.CloseLog();

                // Taking the mutex waits for any operation in progress to finish first; Abort then
                // drops the channels at once instead of waiting on them as Close would.
                lock (service_implementation.mutex_operation_in_progress)
                {
                    service_host.Abort();
                    return 0;
                }
            }
            catch (Exception e)
            {
                // Any exception not handled above ends here, giving exit code -2 instead of the
                // normal 0.
                Static.OutputHandler.SendMessage("Error running the service: " + e.Message, OutputHandler.MessageType.debug);
                System.Threading.Thread.Sleep(2000);
                return -2;
            }
        }

        /// <summary>
        /// Runs on an event thread when the parent process ends and sets the flag that Main and
        /// every background task wait on. The empty catch swallows any failure, including the case
        /// where service_implementation is not yet assigned.
        /// </summary>
        private static void Parent_process_Exited(object sender, EventArgs e)
        {
            try
            {
                OutputHandler.SendMessage("Exiting because url spawner died.", OutputHandler.MessageType.debug);

                // die

                service_implementation.exit_process_flag.Set();
            }
            catch { }

            
        }

        /// <summary>
        /// Saves settings when settings_not_saved_flag is set and ends when exit_process_flag is
        /// set. WaitAny returns the lowest signaled index, so a pending save is done before exit is
        /// seen.
        /// </summary>
        static Task BeginWaitForSaveSettingsFlag()
        {
            return Task.Factory.StartNew(() =>
            {
                List<WaitHandle> events_to_wait = new List<WaitHandle>();
                events_to_wait.Add(service_implementation.settings_not_saved_flag);
                events_to_wait.Add(service_implementation.exit_process_flag);

                while(true)
                {
                    try
                    {
                        int signaled_event = WaitHandle.WaitAny(events_to_wait.ToArray());
                        if (events_to_wait[signaled_event] == service_implementation.settings_not_saved_flag)
                        {
                            // The pause lets further changes pile up: the flag is reset under the
                            // lock just before the save, so several Set calls during these 2
                            // seconds give a single save, and a change that waits for the lock
                            // sets it again for the next one. A failed save is tried again only
                            // when the flag is next set.
                            Thread.Sleep(2000);
                            lock (service_implementation.mutex_operation_in_progress) // Don't save while in the middle of parsing
                            {
                                service_implementation.settings_not_saved_flag.Reset();
                                OutputHandler.SendMessage("Saving settings in the background...", OutputHandler.MessageType.debug);
                                Settings.SaveSettings();
                            }
                        }
                        else if (events_to_wait[signaled_event] == service_implementation.exit_process_flag)
                        {
                            break;
                        }
                    }
                    catch(Exception e)
                    {
                        OutputHandler.SendMessage(e.Message, OutputHandler.MessageType.error);
                    }

                }
            });
        }

        /// <summary>
        /// Drains an email source's queue when its event_new_emails_in_queue fires, and clears
        /// cached properties after 3 seconds with no event at all.
        /// </summary>
        static Task BeginWaitForNewEmailInTheQueue()
        {
            return Task.Factory.StartNew(() =>
            {
                List<WaitHandle> list_of_new_email_in_the_queue_events;
                while (true)
                {
                    try
                    {
                        // The handle list is rebuilt every pass so that sources added to or
                        // removed from Settings.email_sources are picked up. The exit flag is
                        // last, so a signaled source is reported first and exit is noticed on a
                        // later pass.
                        list_of_new_email_in_the_queue_events = new List<WaitHandle>();
                        list_of_new_email_in_the_queue_events.AddRange(Settings.email_sources.Select(es => es.event_new_emails_in_queue));
                        list_of_new_email_in_the_queue_events.Add(service_implementation.exit_process_flag);

                        int signaled_event = WaitHandle.WaitAny(list_of_new_email_in_the_queue_events.ToArray(), 3000);
                        // 0x102 equals WaitHandle.WaitTimeout, which WaitAny returns when none of
                        // the handles is signaled within 3000 ms.
                        if (signaled_event != 0x102)
                        {
                            // We break the task because a new email is queued, the Settings or the ParentProcesss have been changed and the program is about to end!
                            if (list_of_new_email_in_the_queue_events[signaled_event] == service_implementation.exit_process_flag)
                                break;
                            // We continue because there's a new email queued
                            EmailSources.EmailSource es = Settings.email_sources.FirstOrDefault(source => source.event_new_emails_in_queue == list_of_new_email_in_the_queue_events[signaled_event]);
                            DateTime start_processing_time = DateTime.Now;
                            // Keeps dequeuing until the source reports an empty queue, so emails
                            // queued while this runs are handled in the same pass.
                            while (es.IsThereAnyEmailsInTheQueue())
                            {
                                try
                                {
                                    EmailProcessor.ProcessEmail(es, es.DequeueEmail());
                                }
                                catch (Exception e)
                                {
                                    _ = OutputHandler.SendMessage("Exception processing emails in queue: " + e.Message, OutputHandler.MessageType.error);
                                    // After one failure the source's queue is cleared rather than
                                    // continuing with its next email.
                                    es.ClearQueue();
                                }
                            }
                            OutputHandler.SendMessage("Processing email took " + (DateTime.Now - start_processing_time).TotalMilliseconds.ToString() + " ms", OutputHandler.MessageType.debug);
                        }
                        else // Timeout. Clear cache was added to allow accumulation of LastEmails for while and only parsing them when emails stop being added
                        {
                            ClearCacheFromAllItems();
                        }
                    }
                    catch
                    {
                        // The pause keeps a repeating error, such as one while building the handle
                        // list, from spinning the loop.
                        System.Threading.Thread.Sleep(3000);
                    }
                }
            });
        }

        /// <summary>
        /// Walks every cached object in Settings: email sources and their filters, parsers and
        /// their fields, and actions. Only the queue task's idle timeout calls it, so cached values
        /// are kept while emails keep arriving and are dropped after 3 quiet seconds.
        /// </summary>
        private static void ClearCacheFromAllItems()
        {
            foreach (var es in Settings.email_sources)
            {
                es.ClearCachedProperties();
                foreach (var ef in es.email_filters)
                {
                    ef.ClearCachedProperties();
                }
            }

            foreach (var parser in Settings.parsers)
            {
                parser.ClearCachedProperties();
                foreach (var field in parser.fields)
                {
                    field.ClearCachedProperties();
                }
            }

            foreach (var action in Settings.actions)
            {
                action.ClearCachedProperties();
            }
        }

        /// <summary>
        /// Checks every source once at start, then waits up to 10 seconds per pass. A source's
        /// event_email_source_resetted triggers a check of just that source, a timeout rechecks all
        /// sources, and exit_process_flag ends the task.
        /// </summary>
        static Task BeginCheckForNewEmails()
        {
            return Task.Factory.StartNew(() =>
            {
                List<WaitHandle> list_of_events_to_wait;

                try
                {
                    foreach (var es in Settings.email_sources)
                    {
                        es.CheckForNewEmailsAndUpdateStatusIfRequired();
                    }
                }
                catch (Exception e)
                {
                    OutputHandler.SendMessage(e.Message, OutputHandler.MessageType.debug);
                }

                while (true)
                {
                    try
                    {

                        // Rebuilt each pass for the same reason as in the queue task: the source
                        // list in Settings can change between waits.
                        list_of_events_to_wait = new List<WaitHandle>();
                        list_of_events_to_wait.AddRange(Settings.email_sources.Select(es => es.event_email_source_resetted));
                        list_of_events_to_wait.Add(service_implementation.exit_process_flag);

                        int signaled_event = WaitHandle.WaitAny(list_of_events_to_wait.ToArray(), TimeSpan.FromSeconds(10));
                        if (signaled_event == 0x102) // Timeout
                        {
                            foreach (var es in Settings.email_sources)
                            {
                                es.CheckForNewEmailsAndUpdateStatusIfRequired();
                            }
                            continue;
                        }
                        else if (list_of_events_to_wait[signaled_event] == service_implementation.exit_process_flag)
                        {
                            break;
                        }
                        else
                        {
                            // The source is found by comparing its event reference with the
                            // signaled handle.
                            Settings.email_sources.FirstOrDefault(es => es.event_email_source_resetted == list_of_events_to_wait[signaled_event]).CheckForNewEmailsAndUpdateStatusIfRequired();
                        }

                    }
                    catch (Exception e)
                    {
                        // Errors are only logged and the loop goes on, so one failing check does
                        // not stop the polling.
                        OutputHandler.SendMessage(e.Message, OutputHandler.MessageType.debug);
                    }

                }
            });
        }

        /// <summary>
        /// Takes the working set at task start as the baseline and triggers exit once the current
        /// set exceeds five times it; for example, a 40 MB baseline exits above 200 MB.
        /// </summary>
        static Task BeginCheckForTooHighMemoryUse()
        {
            return Task.Factory.StartNew(() =>
            {
                long starting_working_set = Process.GetCurrentProcess().WorkingSet64;
                while(true)
                {
                    try
                    {
                        // The 15-second timeout both paces the checks and returns true at once
                        // when exit is signaled, ending the task.
                        if(service_implementation.exit_process_flag.WaitOne(15 * 1000))
                        {
                            return false;
                        }

                        // Every 15 seconds we check the amount of memory

                        long working_set;
                        using (Process current_process = Process.GetCurrentProcess()) working_set = current_process.WorkingSet64;
                        if (working_set > starting_working_set * 5) {
                            OutputHandler.SendMessage("Exiting beacuse we are using too much RAM. Working set = " + working_set.ToString() + " bytes", OutputHandler.MessageType.debug);
                            // After the message and a 5-second pause, this sets the flag Main
                            // blocks on, so shutdown takes the normal path.
                            System.Threading.Thread.Sleep(5000);
                            service_implementation.exit_process_flag.Set();
                            return true;
                        }
                    }
                    catch { }

                    // Go to sleep for 15 seconds

                }
            });
        }

        /// <summary>
        /// Reads a list of (email source id, string) pairs from the XML file, deletes the file and
        /// waits 15 seconds. Then, for each pair, it asks the source with that id to enqueue emails
        /// since the stored string.
        /// </summary>
        static Task BeginRecoverFromMemoryCrash(string crash_file_path)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    List<(int, string)> data;
                    try
                    {
                        using (var stream = new System.IO.FileStream(crash_file_path, System.IO.FileMode.Open))
                        using(XmlReader reader = XmlReader.Create(stream))
                        {
                            var deserializer = new XmlSerializer(typeof(List<(int, string)>));
                            data = deserializer.Deserialize(reader) as List<(int, string)>;
                        }
                        // The file is deleted only after a successful read; on a read error it
                        // stays and the task ends.
                        System.IO.File.Delete(crash_file_path);
                    }
                    catch(Exception ex)
                    {
                        OutputHandler.SendMessage("Error reading crash cache file: " + crash_file_path, OutputHandler.MessageType.debug);
                        OutputHandler.SendMessage(ex.Message, OutputHandler.MessageType.debug);

                        return;
                    }

                    System.Threading.Thread.Sleep(15 * 1000);
                    foreach (var es_data in data)
                    {
                        lock (service_implementation.mutex_operation_in_progress) // Don't check for new emails while in the middle of parsing             
                        {
                            try
                            {
                                var es = Settings.email_sources.FirstOrDefault(e => e.id == es_data.Item1);
                                // Pairs whose id matches no current source are skipped; continue
                                // releases the lock before the next pair, and each pair takes the
                                // lock separately.
                                if (es == null) continue;
                                OutputHandler.SendMessage("Recover from crash. Requeueing emails from " + es.name, OutputHandler.MessageType.debug);

                                es.EnqueueEmailsSince(es_data.Item2);
                            }
                            catch { }
                        }
                    }

                }
                catch { }
            }
            );
        }

        private static bool IsParentDevenv()
        {
            try
            {
                Process parent = ParentProcessUtilities.GetParentProcess();
                return parent != null && parent.ProcessName.Equals("devenv", StringComparison.InvariantCultureIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds, but does not open, a host with one named-pipe service endpoint and one metadata
        /// exchange endpoint.
        /// </summary>
        static ServiceHost CreateNamedPipeHost(Service service_implementation)
        {
            // Passing an instance sends every call on every channel to that one Service object.
            // The binding allows messages up to 50 * 1024 * 1024 = 52,428,800 bytes, arrays up to
            // 1,048,576 elements and XML nested 32 deep, and all four timeouts are 15 seconds.
            var service_host = new ServiceHost(service_implementation);
            // Binding: Configurar la respuesta de la API.
            var binding_named_pipe = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None)
            {
                OpenTimeout = new TimeSpan(0, 0, 15),
                CloseTimeout = new TimeSpan(0, 0, 15),
                SendTimeout = new TimeSpan(0, 0, 15),
                ReceiveTimeout = new TimeSpan(0, 0, 15),
                ReaderQuotas = { MaxDepth = 32, MaxArrayLength = 1024 * 1024, MaxStringContentLength = 50 * 1024 * 1024 },
                MaxReceivedMessageSize = 50 * 1024 * 1024
            };
            ServiceEndpoint endpoint;
            // Under devenv the pipe address is fixed; otherwise a new GUID is appended on each
            // run, so instances get distinct addresses that clients learn from the output Main
            // writes after Open.
            if (IsParentDevenv())
                endpoint = service_host.AddServiceEndpoint(typeof(Service), binding_named_pipe, "EmailParserBackend");
            else
                endpoint = service_host.AddServiceEndpoint(typeof(Service), binding_named_pipe, "EmailParserBackend" + Guid.NewGuid().ToString());
            endpoint.Behaviors.Add(new ShowChannelErrorsOnTheConsoleBehavior());

            var metadataBehavior = new ServiceMetadataBehavior();
            service_host.Description.Behaviors.Add(metadataBehavior);

            string url_part = "";
            // The metadata path depends on the account: service/v1 when running as LocalSystem,
            // generic/v1 otherwise.
            if (!System.Security.Principal.WindowsIdentity.GetCurrent().IsSystem)
            {
                url_part = "generic/v1";
            }
            else
            {
                url_part = "service/v1";
            }
            var endpointMex = service_host.AddServiceEndpoint("IMetadataExchange", MetadataExchangeBindings.CreateMexNamedPipeBinding(), url_part);

            return service_host;
        }

        /// <summary>
        /// Builds, but does not open, a host with a basic SOAP endpoint over HTTP and matching
        /// metadata at base_url plus /email_parser/v1/soap.
        /// </summary>
        static ServiceHost CreateSoapHttpHost(Service service_implementation)
        {
            string base_url = "https://localhost:8081";
            var service_host = new ServiceHost(service_implementation);
            // Binding: Configurar la respuesta de la API.
            var binding_soap_http = new BasicHttpBinding
            {
                OpenTimeout = new TimeSpan(0, 0, 15),
                CloseTimeout = new TimeSpan(0, 0, 15),
                SendTimeout = new TimeSpan(0, 0, 15),
                ReceiveTimeout = new TimeSpan(0, 0, 15),
                ReaderQuotas = { MaxDepth = 32, MaxArrayLength = 1024 * 1024, MaxStringContentLength = 50 * 1024 * 1024 },
                MaxReceivedMessageSize = 50 * 1024 * 1024
            };
            // Caps concurrent sessions, calls and instances at 20 each; WCF queues further
            // requests until a slot frees.
            var throttleBehavior = new ServiceThrottlingBehavior();
            throttleBehavior.MaxConcurrentSessions = 20;
            throttleBehavior.MaxConcurrentCalls = 20;
            throttleBehavior.MaxConcurrentInstances = 20;
            service_host.Description.Behaviors.Add(throttleBehavior);
            var endpoint = service_host.AddServiceEndpoint(typeof(Service), binding_soap_http, base_url + "/email_parser/v1/soap");

            // Metadata is served both by HTTP GET and by the mex endpoint at the same URL.
            var metadataBehavior = new ServiceMetadataBehavior()
            {
                HttpGetEnabled = true,
                HttpGetUrl = new Uri(base_url + "/email_parser/v1/soap"),
                MetadataExporter = { PolicyVersion = PolicyVersion.Policy15 }
            };
            service_host.Description.Behaviors.Add(metadataBehavior);

            var endpointMex = service_host.AddServiceEndpoint("IMetadataExchange", MetadataExchangeBindings.CreateMexHttpBinding(), base_url + "/email_parser/v1/soap");
            return service_host;
        }

        /// <summary>
        /// Builds, but does not open, a host with one web endpoint whose default request and
        /// response formats are JSON and whose body style is wrapped.
        /// </summary>
        static ServiceHost CreateRESTHttpHost(Service service_implementation)
        {
            var service_host = new ServiceHost(service_implementation);
            // Binding: Configurar la respuesta de la API.
            var endpointREST = service_host.AddServiceEndpoint(typeof(Service), new WebHttpBinding(), "https://localhost:8081");
            var behaviorREST = new WebHttpBehavior();
            behaviorREST.DefaultOutgoingRequestFormat = System.ServiceModel.Web.WebMessageFormat.Json;
            behaviorREST.DefaultOutgoingResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json;
            behaviorREST.DefaultBodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.Wrapped;
            endpointREST.EndpointBehaviors.Add(behaviorREST);

            return service_host;
        }
    }
}
