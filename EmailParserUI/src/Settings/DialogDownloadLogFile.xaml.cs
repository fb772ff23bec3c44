/*
 * Downloads the current log as a snapshot and opens it. When the window loads, a BackgroundWorker
 * asks the server for a snapshot id and reads its total size. It then fetches the snapshot in 512
 * KiB chunks into a temporary .txt file, updating the progress bar through the Dispatcher. On
 * success the window closes and the file opens in its associated program; on failure the error
 * message shows and Cancel is replaced by Close.
 */
using EmailParserUI.ApiClient;
using EmailParserUI.ApiClient.Model;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Threading;
using System.Web.Script.Serialization;

namespace EmailParserUI.Settings
{
    /// <summary>
    /// Interaction logic for DialogDownloadLogFile.xaml
    /// </summary>
    public partial class DialogDownloadLogFile : Window
    {
        BackgroundWorker backgroundworker_download_log_file_from_backend = new BackgroundWorker();
        /// <summary>
        /// Set by the Cancel button and read by the worker after each chunk is written.
        /// </summary>
        CancellationTokenSource cancel_clicked = new CancellationTokenSource();

        public DialogDownloadLogFile()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            backgroundworker_download_log_file_from_backend.DoWork += Backgroundworker_download_log_file_from_backend_DoWork;
            backgroundworker_download_log_file_from_backend.RunWorkerAsync();
        }


        private void Backgroundworker_download_log_file_from_backend_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                int log_snapshot_id = Proxy.client.CreateLogSnapshot();

                // A zero-length request at offset 0, used only to read total_file_size.
                FileChunk file_chunk = Proxy.client.DownloadLogSnapshot(log_snapshot_id, 0, 0);
                long total_file_size = file_chunk.total_file_size;

                string temp_filename = System.IO.Path.GetTempFileName() + ".txt";
                FileStream file_stream = new FileStream(temp_filename, FileMode.Create, FileAccess.Write);
                try
                {

                // Integer division plus one. For example, 1,200,000 bytes gives 2 + 1 = 3 chunks,
                // at offsets 0, 524288 and 1048576.
                long number_of_chunks = total_file_size / 524288 + 1;

                for (int i = 0; i < number_of_chunks; i++)
                {
                    file_chunk = Proxy.client.DownloadLogSnapshot(log_snapshot_id, i * 524288, 524288);

                    file_stream.Write(file_chunk.chunk_byte_array, 0, file_chunk.chunk_byte_array.Length);

                    // Checked after the write, so the chunk just fetched is kept. After a cancel
                    // the partial file is still closed and opened like a finished one.
                    if (cancel_clicked.IsCancellationRequested)
                        break;

                    Dispatcher.Invoke(() =>
                    {
                        // Integer percent of chunks done before this one. With 3 chunks it shows
                        // 0, 33 and 66, and the window closes without the bar reaching 100.
                        progress_bar.Value = i * 100 / number_of_chunks;
                    });

                }

                }
                finally
                {
                    file_stream.Close();
                }

                Dispatcher.Invoke(() =>
                {
                    // Runs on the UI thread after the stream is closed, so the program that opens
                    // the file sees every chunk written.
                    Close();
                    Process.Start(temp_filename);
                });
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(() =>
                {
                    textblock_error.Text = ex.Message;

                    button_close.Visibility = Visibility.Visible;
                    button_cancel.Visibility = Visibility.Collapsed;
                });
            }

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
