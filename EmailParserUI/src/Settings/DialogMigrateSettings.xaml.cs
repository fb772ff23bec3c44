/*
 * Switches the backend the UI works with to another running mode (the app's own process or the
 * Windows service). When the settings are to be transferred, the current backend's settings file
 * is first downloaded to a temporary file. The new mode is saved, the service is installed and
 * started when needed, and the main window's reconnect loop is woken; once it has connected to the
 * other backend, the saved settings are uploaded and loaded there and the UI's store is read anew.
 * The steps run on a background task; an error is shown with a Close button.
 */
using EmailParserUI.LeftPanelMainArrows;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using static EmailParserUI.ApiClient.Proxy;

namespace EmailParserUI.Settings
{
    public partial class DialogMigrateSettings : Window
    {
        private const int CHUNK_SIZE = 524288;

        private readonly DialogSettings.RunMode new_run_mode;
        private readonly ManualResetEvent is_reconnecting_thread_active;
        private readonly bool transfer_settings;

        public DialogMigrateSettings(DialogSettings.RunMode new_run_mode, ManualResetEvent is_reconnecting_thread_active, bool transfer_settings)
        {
            this.new_run_mode = new_run_mode;
            this.is_reconnecting_thread_active = is_reconnecting_thread_active;
            this.transfer_settings = transfer_settings;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Task.Run(() =>
            {
                string settings_path = Path.Combine(Path.GetTempPath(), "EmailParser_migrated_settings.parserfile");
                try
                {
                    if (transfer_settings)
                    {
                        Show("Saving the current settings...");
                        client.SaveToEPSettingsFile();
                        using (var file = new FileStream(settings_path, FileMode.Create, FileAccess.Write))
                        {
                            long total_size = client.DownloadEPSettingsFile(0, 0).total_file_size;
                            for (long offset = 0; offset < total_size; offset += CHUNK_SIZE)
                            {
                                var chunk = client.DownloadEPSettingsFile(offset, CHUNK_SIZE);
                                file.Write(chunk.chunk_byte_array, 0, chunk.chunk_byte_array.Length);
                            }
                        }
                    }

                    if (new_run_mode == DialogSettings.RunMode.Service && !WindowsServiceHelper.IsRunning())
                    {
                        Show("Starting the Windows service...");
                        if (WindowsServiceHelper.IsInstalled()) WindowsServiceHelper.Start();
                        else WindowsServiceHelper.InstallAndStart();
                    }

                    Show("Connecting to the backend...");
                    Dispatcher.Invoke(() =>
                    {
                        Properties.Settings.Default.RunMode = (int)new_run_mode;
                        Properties.Settings.Default.Save();
                    });
                    is_reconnecting_thread_active.Set();

                    // The reconnect loop clears the event once it has connected with the new mode.
                    var deadline = DateTime.Now.AddSeconds(60);
                    do
                    {
                        Thread.Sleep(500);
                    } while (is_reconnecting_thread_active.WaitOne(0) && DateTime.Now < deadline);
                    if (is_reconnecting_thread_active.WaitOne(0))
                    {
                        throw new Exception("The backend of the new running mode did not answer.");
                    }

                    if (transfer_settings)
                    {
                        Show("Moving the settings...");
                        byte[] data = File.ReadAllBytes(settings_path);
                        for (int offset = 0; offset < data.Length; offset += CHUNK_SIZE)
                        {
                            int size = Math.Min(CHUNK_SIZE, data.Length - offset);
                            var chunk = new byte[size];
                            Array.Copy(data, offset, chunk, 0, size);
                            client.UploadSettingsFile(chunk, offset, size, data.Length);
                        }
                        client.LoadEPSettingsFile(false);
                        ItemsStore.LoadFromBackend();
                        File.Delete(settings_path);
                    }

                    Dispatcher.Invoke(Close);
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(() =>
                    {
                        progress_bar.IsIndeterminate = false;
                        label_progress.Text = ex.Message;
                        button_close.Visibility = Visibility.Visible;
                    });
                }
            });
        }

        private void Show(string text)
        {
            Dispatcher.Invoke(() => label_progress.Text = text);
        }

        private void button_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
