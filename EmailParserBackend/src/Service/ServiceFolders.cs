/*
 * Lists folders, Gmail labels and Drive spreadsheets for configured items, manages spreadsheets,
 * and runs Exchange Web Services address discovery for the UI. The folder, label and Drive
 * listings look up their item through GetItem and go through BeginTask, so the UI polls the
 * matching GetTaskResult... operation. The spreadsheet operations call a GoogleClient directly on
 * the item the UI sends. Discovery shares three fields between its start call, which runs
 * AutodiscoverUrl on a background task and routes trace lines into a queue, and the two read calls
 * that drain that queue and return the found URL.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;
using EmailParserBackend.Actions;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Google;
using EmailParserBackend.Static;
using Microsoft.Exchange.WebServices.Data;

namespace EmailParserBackend
{
    /// <summary>A file of a Google Drive.</summary>
    [DataContract]
    public class GoogleDriveItemInfo
    {
        [DataMember] public string file_id;
        [DataMember] public string file_name;
    }

    public partial class Service
    {
        static T GetItem<T>(int id) where T : Item
        {
            // The as cast yields null both for a missing id and for an item of another type, so
            // GetItem<EmailSourceIMAP>(7) on a non-IMAP item 7 faults with
            // EmailSourceIMAP_not_found:7.
            T item = Settings.GetItemFromId(id) as T;
            if (item == null)
                throw new FaultException(typeof(T).Name + "_not_found:" + id);
            return item;
        }

        [OperationContract]
        public int BeginTaskGetImapFolders(int email_source_id)
        {
            return BeginTask(() => GetItem<EmailSourceIMAP>(email_source_id).GetFolders(), ServiceTaskStatus.Enqueued);
        }

        [OperationContract]
        public ServiceTaskResult<List<string>> GetTaskResultGetImapFolders(int task_id)
        {
            return GetTaskResult<List<string>>(task_id);
        }

        [OperationContract]
        public int BeginTaskGetExchangeFolders(int exchange_source_id)
        {
            return BeginTask(() => GetItem<EmailSourceExchange>(exchange_source_id).GetFolders());
        }

        [OperationContract]
        public ServiceTaskResult<List<string>> GetTaskResultGetExchangeFolders(int task_id)
        {
            return GetTaskResult<List<string>>(task_id);
        }

        // --------------------------------------------------
        // Gmail labels, Drive spreadsheets (the account of the source or action)
        // --------------------------------------------------

        [OperationContract]
        public int BeginTaskGetGmailLabels(int gmail_source_id)
        {
            // The Gmail client is opened with the source's name as the account, and only the
            // second element of each label tuple reaches the UI.
            return BeginTask(() => new GoogleClient(OAuthServiceType.GMail, GetItem<EmailSourceGmail>(gmail_source_id).name)
                .GetGmailLabels().Select(label => label.Item2).ToList());
        }

        [OperationContract]
        public ServiceTaskResult<List<string>> GetTaskResultGetGmailLabels(int task_id)
        {
            return GetTaskResult<List<string>>(task_id);
        }

        [OperationContract]
        public int BeginTaskGetDriveItems(int action_google_sheets_id)
        {
            // Each tuple's first element becomes file_id and its second becomes file_name.
            return BeginTask(() => new GoogleClient(OAuthServiceType.GoogleSheets, GetItem<ActionInsertToGoogleSheet>(action_google_sheets_id).email_address)
                .ListSpreadsheets().Select(file => new GoogleDriveItemInfo() { file_id = file.Item1, file_name = file.Item2 }).ToList(),
                ServiceTaskStatus.Queued);
        }

        [OperationContract]
        public ServiceTaskResult<List<GoogleDriveItemInfo>> GetTaskResultGetDriveItems(int task_id)
        {
            return GetTaskResult<List<GoogleDriveItemInfo>>(task_id);
        }

        /// <summary>Creates an empty spreadsheet named after the action.</summary>
        [OperationContract]
        public void CreateNewSpreadSheet(ActionInsertToGoogleSheet action_google_sheet)
        {
            new GoogleClient(OAuthServiceType.GoogleSheets, action_google_sheet.email_address).CreateSpreadsheet(action_google_sheet.GetItemName());
        }

        [OperationContract]
        public void RenameSpreadSheet(ActionInsertToGoogleSheet action_google_sheet, string drive_file_id, string new_name)
        {
            new GoogleClient(OAuthServiceType.GoogleSheets, action_google_sheet.email_address).RenameDriveFile(drive_file_id, new_name);
        }

        [OperationContract]
        public void DeleteSpreadSheet(ActionInsertToGoogleSheet action_google_sheet, string drive_file_id)
        {
            new GoogleClient(OAuthServiceType.GoogleSheets, action_google_sheet.email_address).DeleteDriveFile(drive_file_id);
        }

        // --------------------------------------------------
        // Exchange address discovery
        // --------------------------------------------------

        class EwsTraceToOutput : ITraceListener
        {
            public ConcurrentQueue<string> output;
            /// <summary>
            /// trace_type is dropped, and every trace message becomes one output line.
            /// </summary>
            public void Trace(string trace_type, string trace_message) { output.Enqueue(trace_message + Environment.NewLine); }
        }

        /// <summary>
        /// Each StartEwsUrlAutodiscovery call replaces all three fields, so the read operations see
        /// only the latest discovery.
        /// </summary>
        ConcurrentQueue<string> ews_autodiscovery_output = new ConcurrentQueue<string>();
        Task ews_autodiscovery_task = null;
        string last_ews_autodiscovered_url = null;

        /// <summary>Looks for the EWS address of the mailbox in the background; its steps are read through GetEwsUrlAutodiscoveryOutput.</summary>
        [OperationContract]
        public void StartEwsUrlAutodiscovery(string email_address)
        {
            // The queue is captured locally, so this run's listener and error handler keep writing
            // to it even if a later run replaces the field.
            var output = new ConcurrentQueue<string>();
            ews_autodiscovery_output = output;
            // It is cleared before the task starts, so a URL from an earlier run is not returned
            // while this run is going or after it fails.
            last_ews_autodiscovered_url = null;
            ews_autodiscovery_task = Task.Run(() =>
            {
                var exchange_service = new ExchangeService(ExchangeVersion.Exchange2013_SP1) { TraceEnabled = true, TraceListener = new EwsTraceToOutput() { output = output } };
                try
                {
                    exchange_service.AutodiscoverUrl(email_address);
                    last_ews_autodiscovered_url = exchange_service.Url.ToString();
                }
                catch (Exception e)
                {
                    // A failure is reported as one more output line and does not escape the task,
                    // and it leaves the URL null.
                    output.Enqueue(e.Message + Environment.NewLine);
                }
            });
        }

        /// <summary>The discovery's output since the last call; once the discovery has ended and all is read, it throws.</summary>
        [OperationContract]
        public List<string> GetEwsUrlAutodiscoveryOutput()
        {
            Task task = ews_autodiscovery_task;
            if (task == null)
                throw new FaultException("no_ews_url_autodiscovery_started");
            // Completion is read before draining. If the task had ended by then, everything it
            // enqueued is already in the queue, so an empty drain after an ended task means no
            // line is lost.
            bool ended = task.IsCompleted;
            var lines = new List<string>();
            string line;
            while (ews_autodiscovery_output.TryDequeue(out line))
                lines.Add(line);
            // The fault marks the end of the output for a polling caller; while the task is still
            // running, an empty list is returned instead.
            if (ended && lines.Count == 0)
                throw new FaultException("ews_url_autodiscovery_ended");
            return lines;
        }

        [OperationContract]
        public string RetrieveLastEwsAutodiscoveredUrl()
        {
            // The URL is null before any run, while discovery runs, and after it fails.
            if (last_ews_autodiscovered_url == null)
                throw new FaultException("no_ews_url_discovered");
            return last_ews_autodiscovered_url;
        }
    }
}
