/*
 * Uploads a settings file to the backend in 524288-byte pieces on a background task, has the
 * backend load it, and then reads the new items into the UI's store. The progress bar and label
 * follow the upload; Cancel stops it between pieces and nothing is loaded. On success the window
 * closes itself; on an error the message replaces the label and Close replaces Cancel.
 */
using EmailParserUI.LeftPanelMainArrows;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace EmailParserUI.Settings
{
    public partial class DialogLoadSettingsShowProgress : Window
    {
        private const int CHUNK_SIZE = 524288;

        private readonly CancellationTokenSource cancel_clicked = new CancellationTokenSource();
        private readonly string epsettings_filename_path;

        public DialogLoadSettingsShowProgress(string epsettings_filename_path_param)
        {
            epsettings_filename_path = epsettings_filename_path_param;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            label_progress.Text = "Uploading " + Path.GetFileName(epsettings_filename_path) + "...";
            Task.Run(() =>
            {
                try
                {
                    using (var file = new FileStream(epsettings_filename_path, FileMode.Open, FileAccess.Read))
                    {
                        long total_size = file.Length;
                        var chunk = new byte[CHUNK_SIZE];
                        long offset = 0;
                        do
                        {
                            int read = file.Read(chunk, 0, CHUNK_SIZE);
                            var data = new byte[read];
                            Array.Copy(chunk, data, read);
                            ApiClient.Proxy.client.UploadSettingsFile(data, offset, read, total_size);
                            offset += read;

                            if (cancel_clicked.IsCancellationRequested)
                            {
                                Dispatcher.Invoke(Close);
                                return;
                            }
                            long progress = total_size == 0 ? 100 : offset * 100 / total_size;
                            Dispatcher.Invoke(() => progress_bar.Value = progress);
                        } while (offset < total_size);
                    }

                    Dispatcher.Invoke(() => label_progress.Text = "Loading the settings...");
                    ApiClient.Proxy.client.LoadEPSettingsFile(false);
                    ItemsStore.LoadFromBackend();

                    Dispatcher.Invoke(Close);
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(() =>
                    {
                        label_progress.Text = ex.Message;
                        button_close.Visibility = Visibility.Visible;
                        button_cancel.Visibility = Visibility.Collapsed;
                    });
                }
            });
        }

        private void button_cancel_Click(object sender, RoutedEventArgs e)
        {
            cancel_clicked.Cancel();
        }

        private void button_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
