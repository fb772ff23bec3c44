/*
 * Asks the service to write its settings file, then downloads it in fixed 524288-byte pieces on a
 * BackgroundWorker and writes them to the chosen local path. The progress bar and label are
 * updated through the Dispatcher. The constructor wires the worker, Window_Loaded starts it, and
 * the Cancel button sets a shared CancellationTokenSource that the loop checks after each piece;
 * a cancelled download's partial file is deleted.
 * On success the window closes itself; on any exception the message replaces the label and the
 * Close button replaces Cancel.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Threading;
using System.IO;


namespace EmailParserUI.Settings
{
    /// <summary>
    /// Interaction logic for DialogSaveSettingsShowProgress.xaml
    /// </summary>
    public partial class DialogSaveSettingsShowProgress : Window
    {
        /// <summary>
        /// Set only by button_cancel_Click and read by the worker after each chunk is written; a
        /// cancel stops the download and deletes the partly written file.
        /// </summary>
        CancellationTokenSource cancel_clicked = new CancellationTokenSource();

        BackgroundWorker background_worker_download_epsettings_file = null;
        String epsettings_filename_path = null;

        public DialogSaveSettingsShowProgress(String epsettings_filename_path_param)
        {
            this.epsettings_filename_path = epsettings_filename_path_param;

            InitializeComponent();

            background_worker_download_epsettings_file = new BackgroundWorker();
            background_worker_download_epsettings_file.DoWork += Background_worker_download_epsettings_file_DoWork;
        }        

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                background_worker_download_epsettings_file.RunWorkerAsync();
            }
            catch
            { }
        }   


        private void Background_worker_download_epsettings_file_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                //REQUEST THE FILE TO BE CREATED FIRST
                ApiClient.Proxy.client.SaveToEPSettingsFile();

                // A zero-offset, zero-length request whose only use here is to learn
                // total_file_size before the real download.
                ApiClient.Model.FileChunk first_chunk = ApiClient.Proxy.client.DownloadEPSettingsFile(0, 0);
                Int64 epsettings_file_size = first_chunk.total_file_size;
                string filename = Path.GetFileName(epsettings_filename_path);

                Dispatcher.Invoke  (() =>
                {
                    label_progress.Text = "Downloading " + filename + ", " + GetHumanReadableFileSize(epsettings_file_size) + "...";
                });


                FileStream fileStream = new FileStream(epsettings_filename_path, FileMode.Create, FileAccess.Write);
                try
                {

                // Integer division plus one: a 1,000,000-byte file gives 1 + 1 = 2 chunks, and an
                // exact multiple such as 1,048,576 gives 2 + 1 = 3, so the last request asks for
                // bytes starting at the end of the file.
                Int64 number_of_chunks = epsettings_file_size / (Int64)524288 + 1;

                //RETRIEVE THE FILE ITSELF
                for (int i = 0; i < number_of_chunks; i++)
                {
                    ApiClient.Model.FileChunk chunk = ApiClient.Proxy.client.DownloadEPSettingsFile( (Int64)i * (Int64)524288, 524288);

                    fileStream.Write(chunk.chunk_byte_array, 0, chunk.chunk_byte_array.Length);

                    if(cancel_clicked.IsCancellationRequested)
                    {
                        break;
                    }

                    Dispatcher.Invoke(() =>
                    {
                        // i is zero-based and the value is set after chunk i is written, so it
                        // reaches at most (n-1)*100/n. With 2 chunks it shows 0 then 50, and the
                        // window closes without showing 100.
                        progress_bar.Value = i * 100 / number_of_chunks;
                    });
                }

                }
                finally
                {
                    //finalize
                    fileStream.Close();
                }

                if (cancel_clicked.IsCancellationRequested)
                {
                    // a cancelled download leaves no partial settings file behind
                    File.Delete(epsettings_filename_path);
                }

                this.Dispatcher.Invoke(() =>
                {
                    this.Close();
                });
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() =>
                {
                    label_progress.Text = ex.Message;

                    button_close.Visibility = System.Windows.Visibility.Visible;
                    button_cancel.Visibility = System.Windows.Visibility.Collapsed;
                });
            }
        }

        /// <summary>
        /// Divides by 1024 until the value is below 1024 or TB is reached. 1,572,864 becomes 1536,
        /// then 1.5, giving "1.5 MB"; the "0.##" format drops trailing zeros, so 2048 prints "2
        /// KB".
        /// </summary>
        string GetHumanReadableFileSize(double len)
        {
            var sizes = new[] { "B", "KB", "MB", "GB", "TB" };
            var order = 0;
            while (len >= 1024 && order < sizes.Length - 1)
            {
                order++;
                len = len / 1024;
            }

            return String.Format("{0:0.##} {1}", len, sizes[order]);
        }

        #region Standard UI functions

        private void button_cancel_Click(object sender, RoutedEventArgs e)
        {
            cancel_clicked.Cancel();
        }

        private void button_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion
    }
}
