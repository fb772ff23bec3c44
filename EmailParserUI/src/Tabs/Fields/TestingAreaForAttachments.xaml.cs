/*
 * Test area for an attachment-reading field: the user picks a sample file, and the test button
 * runs the whole check on a background task. The task hashes the file, waits briefly for pending
 * item changes to reach the backend, and asks the backend whether a file with that hash is already
 * stored. If it is not, the task uploads the file in half-megabyte chunks, then runs the field
 * test and shows the single value, the error or a no-match message. The cancel link and the upload
 * loop share one CancellationTokenSource, and every UI change made from the task goes through the
 * Dispatcher.
 */
using EmailParserUI.ApiClient.Model.Fields;
using static EmailParserUI.ApiClient.Proxy;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace EmailParserUI.Tabs.Fields
{
   public partial class TestingAreaForAttachments : EpItemSubPanel
   {
      /// <summary>
      /// Set by the cancel link on the UI thread and polled by the upload loop after each chunk.
      /// Once cancelled it stays cancelled, so the test click swaps in a fresh source before
      /// starting a new run.
      /// </summary>
      private CancellationTokenSource cancel_clicked = new CancellationTokenSource();

      public TestingAreaForAttachments()
      {
         InitializeComponent();
         // The upload progress bar and cancel link stay hidden until an upload actually starts.
         progress_bar_upload_file.Visibility = Visibility.Hidden;
         textblock_cancel_upload.Visibility = Visibility.Hidden;
      }

      private void UpdateSelectionInTestText(object sender, MouseButtonEventArgs e)
      {
      }

      private void datagrid_multiple_results_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
      }

      /// <summary>
      /// Stores the chosen path in the bound Field's test_input_text, which is the path the test
      /// later hashes. CheckFileExists is off, and any exception here is swallowed, leaving the
      /// previous path in place.
      /// </summary>
      private void button_browse_file_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            OpenFileDialog choose_file_path_dialog = new OpenFileDialog();

            choose_file_path_dialog.Filter = "All files (*.*)|*.*";
            choose_file_path_dialog.FilterIndex = 1;
            choose_file_path_dialog.RestoreDirectory = true;
            choose_file_path_dialog.CheckFileExists = false;
            choose_file_path_dialog.Title = "Select the input file - email, pdf, attachment";

            if (choose_file_path_dialog.ShowDialog() == true)
            {
               (DataContext as Field).test_input_text = choose_file_path_dialog.FileName;
            }
         }
         catch { }
      }

      /// <summary>
      /// Reads the field and path on the UI thread, disables the test button, then does all slow
      /// work on a background task; every way out of the task, whether result, error or cancel,
      /// turns the button back on.
      /// </summary>
      private void button_read_attached_file_Click(object sender, RoutedEventArgs e)
      {
         FieldAttachmentReader field_to_test;
         string test_file_path;

         try
         {
            // If DataContext is not a FieldAttachmentReader this is null; the first use inside the
            // task then throws, and the outer catch shows that message.
            field_to_test = DataContext as FieldAttachmentReader;
            test_file_path = textbox_test_attachment_file_path.Text;

            button_test.IsEnabled = false;
         }
         catch (Exception ex)
         {
            button_test.IsEnabled = true;
            textblock_error_message.Text = ex.Message;
            canvas_running_animation.Visibility = Visibility.Hidden;
            textbox_single_result.Visibility = Visibility.Hidden;
            textblock_error_message.Visibility = Visibility.Visible;
            progress_bar_upload_file.Visibility = Visibility.Hidden;
            textblock_cancel_upload.Visibility = Visibility.Hidden;
            return;
         }

         // A source cancelled by an earlier run would stop this upload after its first chunk, so
         // it is replaced; an uncancelled one is reused.
         if (cancel_clicked.IsCancellationRequested)
         {
            cancel_clicked = new CancellationTokenSource();
         }

         Task.Run(new Action(()=>
         {
            FieldParsingResults result;

            try
            {
               // The lowercase hex MD5 of the file contents is the key used to ask the backend for
               // the file; the model is written only when the key differs.
               string md5 = CalculateMD5(field_to_test.test_input_text);

               if (!md5.Equals(field_to_test.test_file_checksum))
               {
                  field_to_test.test_file_checksum = md5;
               }

               // Each pass sleeps 500 ms and adds one, and the check follows the sleep, so the
               // loop runs at least once and at most six times, about three seconds, then goes on
               // even if changes are still pending.
               Int32 seconds_to_wait = 0;

               // Wait until there are no pending changes to be uploaded.
               do
               {
                  Thread.Sleep(500);
                  seconds_to_wait++;
               }
               while (EmailParserUI.LeftPanelMainArrows.ItemsStore.IsTherePendingChangesToBeUploadedToTheBackend() && seconds_to_wait <= 5);

               // When the backend already holds a file with this checksum, the whole upload block
               // is skipped and the test runs straight away.
               if (!client.IsTestFieldAttachedFileAvailable(field_to_test.test_file_checksum))
               {
                  try
                  {
                     Dispatcher.Invoke(new Action(() =>
                     {
                        progress_bar_upload_file.Visibility = Visibility.Visible;
                        textblock_cancel_upload.Visibility = Visibility.Visible;
                     }));

                     // Chunks are 524288 bytes. A 1,200,000-byte file gives 1200000 / 524288 = 2,
                     // plus 1, so 3 passes at offsets 0, 524288 and 1048576, the last reading
                     // 151424 bytes. An empty file, or one whose size is an exact multiple, ends
                     // with a pass that reads 0 bytes and still calls the upload.
                     int chunk_size = 1048576/2;
                     FileInfo file_info = new FileInfo(test_file_path);
                     using FileStream fs = new FileStream(test_file_path, mode: FileMode.Open, access: FileAccess.Read);
                     byte[] chunk = new byte[chunk_size];
                     long number_of_chunks = (file_info.Length / chunk_size) + 1;

                     for (int i = 0; i < number_of_chunks; i++)
                     {
                        // Each pass seeks to its own offset and sends only the count actually
                        // read, with the total length, checksum and extension; buffer bytes past
                        // that count are left over from the previous chunk.
                        long pos = fs.Seek(i * chunk_size, SeekOrigin.Begin);
                        int data_available_in_bytes = fs.Read(chunk, 0, chunk_size);
                        client.UploadTestFieldAttachedFile(chunk, i * chunk_size, data_available_in_bytes, file_info.Length, field_to_test.test_file_checksum, Path.GetExtension(test_file_path));
                        int chunk_index = i;

                        Dispatcher.InvokeAsync(new Action(() => 
                        {
                           // Integer percent from the chunk index: with 3 chunks the formula gives
                           // 0, 33 and 66, and after the loop the bar is hidden rather than set to
                           // 100.
                           progress_bar_upload_file.Value = chunk_index * 100 / number_of_chunks;
                        }));
                           
                        // Cancellation is checked only after a chunk has been sent, and this
                        // return leaves the whole task, so no field test runs for a cancelled
                        // upload.
                        if (cancel_clicked.IsCancellationRequested)
                        {
                           Dispatcher.InvokeAsync(new Action(() =>
                           {
                              progress_bar_upload_file.Visibility = Visibility.Hidden;
                              textblock_cancel_upload.Visibility = Visibility.Hidden;
                              button_test.IsEnabled = true;
                           }));
                           return;
                        }
                     }

                     Dispatcher.InvokeAsync(new Action(() =>
                     {
                        progress_bar_upload_file.Visibility = Visibility.Hidden;
                        textblock_cancel_upload.Visibility = Visibility.Hidden;
                     }));
                  }
                  catch (Exception ex)
                  {
                     // An upload failure shows its message and re-enables the button; Invoke
                     // blocks the task until the UI has been updated.
                     Dispatcher.Invoke(new Action(() =>
                     {
                        textblock_error_message.Text = ex.Message;
                        canvas_running_animation.Visibility = Visibility.Hidden;
                        textbox_single_result.Visibility = Visibility.Hidden;
                        textblock_error_message.Visibility = Visibility.Visible;
                        progress_bar_upload_file.Visibility = Visibility.Hidden;
                        textblock_cancel_upload.Visibility = Visibility.Hidden;

                        button_test.IsEnabled = true;
                     }));
                     return;
                  }
               }

               // Shows the spinner and hides earlier output before the blocking TestField call.
               Dispatcher.InvokeAsync(new Action(() =>
               {
                  canvas_running_animation.Visibility = Visibility.Visible;
                  textbox_single_result.Visibility = Visibility.Hidden;
                  textblock_error_message.Visibility = Visibility.Hidden;
               }));

               result = client.TestField(field_to_test.id);

               Dispatcher.Invoke(new Action(() =>
               {
                  // SingleMatch shows only the first entry of field_values; Error shows the
                  // backend's message; NoMatches and any other type show fixed text in the error
                  // area.
                  switch (result.result_type)
                  {
                     case FieldParsingResults.ResultType.SingleMatch:

                        textbox_single_result.Text = result.field_values[0];

                        canvas_running_animation.Visibility = Visibility.Hidden;
                        textbox_single_result.Visibility = Visibility.Visible;
                        textblock_error_message.Visibility = Visibility.Hidden;
                        break;

                     case FieldParsingResults.ResultType.Error:
                        textblock_error_message.Text = result.error_message;
                        canvas_running_animation.Visibility = Visibility.Hidden;
                        textbox_single_result.Visibility = Visibility.Hidden;
                        textblock_error_message.Visibility = Visibility.Visible;
                        break;

                     case FieldParsingResults.ResultType.NoMatches:
                        textblock_error_message.Text = "No matches were found.";
                        canvas_running_animation.Visibility = Visibility.Hidden;
                        textbox_single_result.Visibility = Visibility.Hidden;
                        textblock_error_message.Visibility = Visibility.Visible;
                        break;

                     default:
                        textblock_error_message.Text = "Unknown result! Please contact the support";
                        canvas_running_animation.Visibility = Visibility.Hidden;
                        textbox_single_result.Visibility = Visibility.Hidden;
                        textblock_error_message.Visibility = Visibility.Visible;
                        break;
                  }

                  button_test.IsEnabled = true;
               }));
            }
            catch (Exception ex)
            {
               // Any exception from hashing, the pending-change wait, the availability check or
               // the test call ends up here and is shown in place of a result.
               Dispatcher.Invoke(new Action(() =>
               {
                  textblock_error_message.Text = ex.Message;
                  canvas_running_animation.Visibility = Visibility.Hidden;
                  textbox_single_result.Visibility = Visibility.Hidden;
                  textblock_error_message.Visibility = Visibility.Visible;

                  button_test.IsEnabled = true;
               }));

            }
         }));
      }

      private void hyperlink_cancel_upload_Click(object sender, RoutedEventArgs e)
      {
         // Only raises the flag; the upload loop sees it once the chunk in progress has been sent.
         cancel_clicked.Cancel();
      }

      /// <summary>
      /// Hashes the file's bytes, not its name: BitConverter gives pairs like AB-01, and removing
      /// dashes and lowercasing yields 32 hex characters. A missing or locked file throws to the
      /// caller.
      /// </summary>
      private String CalculateMD5(String filename)
      {
         using var md5 = MD5.Create();
         using var stream = File.OpenRead(filename);
         var hash = md5.ComputeHash(stream);
         return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
      }

      private void hyperlink_open_multiple_step_parsing_Click(object sender, RoutedEventArgs e)
      {
         // Same as the attachment reader panel: hands the configured value to Process.Start.
         Process.Start(EmailParserUISettings.RunMultipleStepParsing);
      }

      private void button_copy_text_Click(object sender, RoutedEventArgs e)
      {
         // Copies through the Windows Forms clipboard, then selects the whole result briefly as
         // visible feedback.
         System.Windows.Forms.Clipboard.SetText(textbox_single_result.Text);

         textbox_single_result.Focus();
         textbox_single_result.SelectAll();

         /// Deselect after 0.5 seconds.
         Task.Run(new Action(()=>
         {
            Thread.Sleep(500);

            // The wait runs on a pool thread so the UI stays responsive, and clearing the
            // selection goes back through the Dispatcher because only the UI thread may touch the
            // text box.
            Dispatcher.InvokeAsync(new Action(() =>
            {
               textbox_single_result.Select(0, 0);
            }));
         }));
      }
   }
}
