/*
 * Test area for a field that captures from text: the test text is the field's test_input_text,
 * and the test button lets pending edits reach the backend, runs the field there and lists the
 * values it captured, or says why there are none.
 */
using EmailParserUI.ApiClient.Model.Fields;
using EmailParserUI.LeftPanelMainArrows;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using static EmailParserUI.ApiClient.Proxy;

namespace EmailParserUI.Tabs.Fields
{
    public partial class TestingAreaForTextFields : EpItemSubPanel
    {
        public TestingAreaForTextFields()
        {
            InitializeComponent();
        }

        private void button_test_Click(object sender, RoutedEventArgs e)
        {
            // Only a Field can be tested; with any other DataContext the click does nothing.
            if (!(DataContext is Field field)) return;

            // The button stays disabled until the background run reports back, so only one test
            // runs per click, and the old results are cleared meanwhile.
            button_test.IsEnabled = false;
            textblock_result.Text = "Testing...";
            listbox_results.ItemsSource = null;

            Task.Run(() =>
            {
                string message;
                FieldParsingResults result = null;
                try
                {
                    // Waits at most 10 × 500 ms = 5 seconds for pending edits to reach the backend
                    // so the field is tested as edited; after that it tests anyway. The store is
                    // queried through Dispatcher.Invoke, on the UI thread.
                    for (int i = 0; i < 10 && Dispatcher.Invoke(() => ItemsStore.IsTherePendingChangesToBeUploadedToTheBackend()); i++)
                    {
                        Thread.Sleep(500);
                    }
                    result = client.TestField(field.id);
                    switch (result.result_type)
                    {
                        case FieldParsingResults.ResultType.SingleMatch:
                            message = "One value was captured.";
                            break;
                        case FieldParsingResults.ResultType.MultipleMatches:
                            message = result.field_values.Count + " values were captured.";
                            break;
                        case FieldParsingResults.ResultType.NoMatches:
                            message = "No matches were found.";
                            break;
                        // Any other result type shows the backend's error message instead of a
                        // count.
                        default:
                            message = result.error_message;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // When the call throws, result stays null, so the list is left empty.
                    message = ex.Message;
                }

                // Back on the UI thread, the message, list and button are updated on every path,
                // errors included.
                Dispatcher.Invoke(() =>
                {
                    textblock_result.Text = message;
                    listbox_results.ItemsSource = result?.field_values;
                    button_test.IsEnabled = true;
                });
            });
        }
    }
}
