/*
 * Lists the labels of a Gmail source: the backend queues a label-listing task, which is waited for
 * on a background task; the labels or the error then take the spinner's place. OK or a double click
 * closes with DialogResult true and the chosen label in currently_selected_label.
 */
using EmailParserUI.ApiClient.Model.Sources;
using System;
using System.Threading.Tasks;
using System.Windows;
using static EmailParserUI.ApiClient.Proxy;

namespace EmailParserUI.Tabs.Sources
{
    public partial class BrowseGmailLabelsDialog : Window
    {
        private readonly SourceGmail current_email_source;
        public string currently_selected_label;

        public BrowseGmailLabelsDialog(SourceGmail current_email_source_param, string currently_selected_label_param)
        {
            InitializeComponent();
            current_email_source = current_email_source_param;
            currently_selected_label = currently_selected_label_param;
            Title += current_email_source.name;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            int source_id = current_email_source.id;
            Task.Run(() =>
            {
                try
                {
                    var task_result = BackendTask.WaitFor(client.BeginTaskGetGmailLabels(source_id), client.GetTaskResultGetGmailLabels, r => r.status, r => "The labels could not be retrieved: " + r.error_message);

                    Dispatcher.Invoke(() =>
                    {
                        listbox_labels.ItemsSource = task_result.result;
                        listbox_labels.SelectedItem = currently_selected_label;
                        running_animation.Visibility = Visibility.Hidden;
                        listbox_labels.Visibility = Visibility.Visible;
                    });
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(() =>
                    {
                        running_animation.Visibility = Visibility.Hidden;
                        textblock_error.Text = ex.Message;
                        textblock_error.Visibility = Visibility.Visible;
                    });
                }
            });
        }

        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            if (listbox_labels.SelectedItem == null) return;

            currently_selected_label = listbox_labels.SelectedItem as string;
            DialogResult = true;
        }
    }
}
