/*
 * Serves the UI the output and events kept by OutputHandler from given history ids on, the debug
 * mode, log snapshots read in chunks, the licence state and the service's up time. Each call hands
 * over to a static helper and wraps its answer in a contract type.
 */
using System;
using System.Linq;
using System.ServiceModel;
using EmailParserBackend.Static;

namespace EmailParserBackend
{
    /// <summary>
    /// The output and events that OutputHandler keeps, the log, the debug mode, the licence and the
    /// up time.
    /// </summary>
    public partial class Service
    {
        /// <summary>
        /// Set when this Service instance is built, so the up time counts from then.
        /// </summary>
        readonly DateTime started_at = DateTime.Now;

        /// <summary>What came after the given history ids; the UI passes the last ids it has seen.</summary>
        [OperationContract]
        public TupleOfOutputAndEventsLists GetOutputAndEvents(ulong from_events_history_id, ulong from_output_history_id)
        {
            // Each pair of history id and content from OutputHandler becomes a contract object.
            return new TupleOfOutputAndEventsLists
            {
                event_list = OutputHandler.GetEvents(from_events_history_id).ToList().Select(e => new EventTuple { history_id = e.Item1, ev = e.Item2 }).ToList(),
                output_list = OutputHandler.GetOutput(from_output_history_id).ToList().Select(o => new OutputMessage { history_id = o.Item1, content = o.Item2 }).ToList()
            };
        }

        [OperationContract]
        public PairOfHistoryIds GetOutputAndEventsLastHistoryIds()
        {
            // A UI that starts can take these ids to ask later only for what comes after them.
            return new PairOfHistoryIds { events_history_id = OutputHandler.GetLastKnownEventId(), output_history_id = OutputHandler.GetLastKnownOutputId() };
        }

        /// <summary>Also kept in the user's settings for the next start.</summary>
        [OperationContract]
        public void SetDebugMode(bool is_enabled)
        {
            // Sets the running flag and the stored user setting, so the mode holds for the next
            // start.
            OutputHandler.is_debug_mode_enabled = is_enabled;
            Properties.Settings.Default.IsDebugModeEnabled = is_enabled;
            Properties.Settings.Default.Save();
        }

        [OperationContract]
        public bool GetDebugMode()
        {
            return OutputHandler.is_debug_mode_enabled;
        }

        [OperationContract]
        public int CreateLogSnapshot()
        {
            return LogHandler.CreateLogSnapshot();
        }

        [OperationContract]
        public FileChunk DownloadLogSnapshot(int log_snapshot_id, long offset, long size)
        {
            var content = LogHandler.GetLogSnapshotContent(log_snapshot_id, offset, size);
            // Item1 is the bytes of the chunk and Item2 the size of the whole snapshot, so the UI
            // knows when to stop asking.
            return new FileChunk { chunk_byte_array = content.Item1, total_file_size = content.Item2 };
        }

        [OperationContract]
        public LicenseInfo GetLicenseStatus()
        {
            return new LicenseInfo { license_status = License.GetLicenseStatus(), licensed_to = License.GetLicensedTo() };
        }

        [OperationContract]
        public License.LicenseCodeValidationResult ValidateLicenseKey(string key)
        {
            // Only the validation result goes back; the two dates are dropped.
            return License.ValidateLicense(key, out DateTime license_date, out DateTime build_date);
        }

        /// <summary>Seconds since the service started.</summary>
        [OperationContract]
        public double GetUpTime()
        {
            // Taken from the local clock, e.g. a service started 90 seconds ago gives 90.0.
            return (DateTime.Now - started_at).TotalSeconds;
        }
    }
}
