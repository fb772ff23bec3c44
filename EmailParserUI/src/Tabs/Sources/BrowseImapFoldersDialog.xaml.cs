/*
 * Lists the folders of one IMAP source by asking the backend to queue a folder-listing task and
 * polling that task on a background worker. The constructor records the source and the preselected
 * folder and shows only the spinner. Window_Loaded starts the worker, which then either fills the
 * list through the dispatcher or shows the error text in its place. Closing or double-clicking
 * copies the selection into currently_selected_folder, which the caller reads after the dialog
 * closes.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Sources;
using static EmailParserUI.ApiClient.Proxy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace EmailParserUI.Tabs.Sources
{
    /// <summary>
    /// Interaction logic for BrowseImapFoldersDialog.xaml
    /// </summary>
    public partial class BrowseImapFoldersDialog : Window
    {
        /// <summary>
        /// Bound as the list's ItemsSource in the constructor and filled on the UI thread once the
        /// task result arrives.
        /// </summary>
        ObservableCollection<string> retrieved_list_of_items { get; set; }
            = new ObservableCollection<string>();
        SourceIMAP current_email_source;
        BackgroundWorker background_worker_get_folders = new BackgroundWorker();
        /// <summary>
        /// Holds the preselected folder on entry. Once the dialog closes, it holds the chosen
        /// folder, or an empty string when nothing was selected.
        /// </summary>
        public string currently_selected_folder;
        public BrowseImapFoldersDialog(SourceIMAP current_email_source_param, string currently_selected_folder_param)
        {
            InitializeComponent();

            current_email_source = current_email_source_param;
            currently_selected_folder = currently_selected_folder_param;

            this.Title += current_email_source.name;
            // Starts with only the spinner visible. The three row-0 elements share one grid cell,
            // so each state change shows exactly one of them.
            stackpanel_loading.Visibility = Visibility.Visible;
            textblock_error.Visibility = Visibility.Hidden;
            listview_imap_folders.Visibility = Visibility.Hidden;

            listview_imap_folders.ItemsSource = retrieved_list_of_items;

        }


        // Background Thread Result List

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // DoWork runs on a pool thread, so every control access inside it goes through
            // Dispatcher.Invoke.
            background_worker_get_folders.DoWork += new DoWorkEventHandler(background_worker_get_folders_DoWork);
            background_worker_get_folders.RunWorkerAsync();
        }

        private void background_worker_get_folders_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Beginning the enqueing of the task of retrieving the IMAP folders

                int task_id = client.BeginTaskGetImapFolders(current_email_source.id);
                int retry_count = 0;
                TaskResultOfArrayOfstring task_result_get_folders;
                // Polls once a second while the task stays Enqueued, for at most 10 polls. A task
                // still Enqueued on the tenth poll leaves retry_count at 10 and ends in the "Too
                // many retries." error after about 10 seconds.
                do
                {
                    task_result_get_folders = client.GetTaskResultGetImapFolders(task_id);
                    Thread.Sleep(1000);
                    retry_count++;

                } while (task_result_get_folders.status == TaskStatus.Enqueued && retry_count < 10);

                // Errors and timeouts are thrown so that the catch below shows their message
                // instead of the list.
                if(task_result_get_folders.status == TaskStatus.Errored)
                {
                    throw new Exception("An error was found while retrieving folders :" + task_result_get_folders.error_message);
                }
                if (retry_count >= 10 && task_result_get_folders.status == TaskStatus.Enqueued)
                {
                    throw new Exception("Too many retries.");
                }

                this.Dispatcher.Invoke(() =>
                {
                    foreach (var folder_name in task_result_get_folders.result)
                    {
                        retrieved_list_of_items.Add(folder_name);

                        // Selecting the folder that matches the one passed in keeps the caller's
                        // current choice highlighted. The comparison is exact and case-sensitive.
                        if (folder_name.Equals(currently_selected_folder))
                        {
                            listview_imap_folders.SelectedItem = folder_name;
                        }
                    }
                    if (listview_imap_folders.SelectedItem != null)
                    {
                        listview_imap_folders.ScrollIntoView(listview_imap_folders.SelectedItem);
                    }
                    listview_imap_folders.ItemsSource = task_result_get_folders.result;

                    stackpanel_loading.Visibility = Visibility.Hidden;
                    textblock_error.Visibility = Visibility.Hidden;
                    listview_imap_folders.Visibility = Visibility.Visible;
                });
            }
            catch (Exception ex)
            {
                // Any failure while showing the error is discarded, so DoWork itself never ends
                // with an exception.
                try
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        stackpanel_loading.Visibility = Visibility.Hidden;
                        textblock_error.Visibility = Visibility.Visible;
                        listview_imap_folders.Visibility = Visibility.Hidden;

                        textblock_error.Text = ex.Message;
                    });
                }
                catch
                {

                }
            }
        }

        private void button_close_Click(object sender, RoutedEventArgs e)
        {
            // SelectedValue is the folder string itself, because no SelectedValuePath is set.
            if (listview_imap_folders.SelectedValue != null)
            {
                currently_selected_folder = listview_imap_folders.SelectedValue as string;
            }
            else
            {
                currently_selected_folder = "";
            }


            Close();
        }

        /// <summary>
        /// Raised through the ListBoxItem style's EventSetter, so only a double-click on an item
        /// accepts the selection, the same way the Close button does.
        /// </summary>
        private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (listview_imap_folders.SelectedValue != null)
            {
                currently_selected_folder = listview_imap_folders.SelectedValue as string;
            }
            else
            {
                currently_selected_folder = "";
            }
            Close();
        }
    }
}
