using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using EmailParserBackend.Static;

namespace EmailParserBackend
{
    /// <summary>
    /// The settings files: the path of Settings.xml, and the .epsettings archive that the UI
    /// downloads (SaveToEPSettingsFile, then DownloadEPSettingsFile chunk by chunk) or uploads
    /// (UploadSettingsFile chunk by chunk, then LoadEPSettingsFile). Each direction has its own
    /// temporary file.
    /// </summary>
    public partial class Service
    {
        readonly string saved_epsettings_file_path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".epsettings");
        readonly string uploaded_epsettings_file_path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".epsettings");

        /// <summary>The Settings.xml that Settings loads at start and saves to.</summary>
        [OperationContract]
        public string GetSettingsPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\EmailParser\\" + Assembly.GetEntryAssembly().GetName().Version?.ToString() + "\\Settings.xml";
        }

        /// <summary>The first chunk (offset 0) starts a new file of total_size bytes.</summary>
        [OperationContract]
        public void UploadSettingsFile(byte[] data, long offset, long size, long total_size)
        {
            using (var file = new FileStream(uploaded_epsettings_file_path, offset == 0 ? FileMode.Create : FileMode.Open, FileAccess.Write))
            {
                if (offset == 0) file.SetLength(total_size);
                file.Seek(offset, SeekOrigin.Begin);
                file.Write(data, 0, Convert.ToInt32(size));
            }
        }

        /// <summary>
        /// Replaces the settings with the uploaded file's; each loaded source takes over the queue
        /// and state of the source with its id and is reset, or is left disabled.
        /// </summary>
        [OperationContract]
        public void LoadEPSettingsFile(bool disable_sources)
        {
            lock (mutex_operation_in_progress)
            {
                var old_sources = Settings.email_sources;
                Settings.LoadSettingsFromFile(uploaded_epsettings_file_path);
                if (disable_sources)
                    foreach (var source in Settings.email_sources) source.enabled = false;
                StartNewSources(old_sources, Settings.email_sources);
                settings_not_saved_flag.Set();
                foreach (var source in Settings.email_sources)
                    OutputHandler.SendEvent(new Event { ep_item_id = source.id, event_type = EventType.item_status_changed, event_extra_info = source.GetStatus() });
            }
        }

        [OperationContract]
        public void SaveToEPSettingsFile()
        {
            lock (mutex_operation_in_progress)
                Settings.SaveConfigToGZippedFile(saved_epsettings_file_path);
        }

        /// <summary>Up to size bytes from offset; none at or past the end.</summary>
        [OperationContract]
        public FileChunk DownloadEPSettingsFile(long offset, long size)
        {
            using (var file = File.OpenRead(saved_epsettings_file_path))
            {
                var chunk = new byte[Math.Max(0, Math.Min(size, file.Length - offset))];
                file.Seek(offset, SeekOrigin.Begin);
                file.Read(chunk, 0, chunk.Length);
                return new FileChunk { chunk_byte_array = chunk, total_file_size = file.Length };
            }
        }
    }
}
