/*
 * Downloads one attachment of an email (by its position among the email's attachments) from the
 * backend in 524288-byte pieces on a background task and writes it to the given path, with a
 * progress bar; Cancel stops between pieces and deletes the partial file. On success the window
 * closes itself; on an error the message replaces the label and Close replaces Cancel.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using static EmailParserUI.ApiClient.Proxy;

namespace EmailParserUI.Tabs
{
    public partial class DialogSaveAttachment : Window
    {
        private const int CHUNK_SIZE = 524288;

        private readonly CancellationTokenSource cancel_clicked = new CancellationTokenSource();
        private readonly string email_uid;
        private readonly int email_source_id;
        private readonly int attachment_index;
        private readonly long attachment_size;
        private readonly string destination_path;

        public DialogSaveAttachment(string email_uid, int email_source_id, int attachment_index, long attachment_size, string destination_path)
        {
            this.email_uid = email_uid;
            this.email_source_id = email_source_id;
            this.attachment_index = attachment_index;
            this.attachment_size = attachment_size;
            this.destination_path = destination_path;
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            label_progress.Text = "Downloading " + Path.GetFileName(destination_path) + "...";
            Task.Run(() =>
            {
                try
                {
                    using (var file = new FileStream(destination_path, FileMode.Create, FileAccess.Write))
                    {
                        int offset = 0;
                        do
                        {
                            var chunk = client.DownloadEmailAttachment(email_source_id, email_uid, attachment_index, offset, CHUNK_SIZE);
                            if (chunk.chunk_byte_array == null || chunk.chunk_byte_array.Length == 0) break;

                            file.Write(chunk.chunk_byte_array, 0, chunk.chunk_byte_array.Length);
                            offset += chunk.chunk_byte_array.Length;

                            if (cancel_clicked.IsCancellationRequested) break;
                            long progress = attachment_size == 0 ? 100 : offset * 100 / attachment_size;
                            Dispatcher.Invoke(() => progress_bar.Value = progress);
                        } while (offset < attachment_size);
                    }
                    // a cancelled download leaves no partial file behind
                    if (cancel_clicked.IsCancellationRequested) File.Delete(destination_path);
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
