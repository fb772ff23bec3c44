/*
 * Shows the status text of the Source in DataContext and keeps it live by subscribing through
 * EventRedirector to backend events for that source id. A status is either fetched with
 * client.GetItemStatus or taken from an item_status_changed event, then written on the UI thread
 * to the text box and to the ShownStatusText and DoingSomeWork properties. The Reset button swaps
 * in a "Resetting..." box, calls client.ResetSource off the UI thread and swaps back. Closing must
 * be called when the control goes away so the event subscription is dropped.
 */
using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Fields;
using static EmailParserUI.ApiClient.Proxy;
using System.Threading;
using System.Threading.Tasks;
using EmailParserUI.ApiClient.Model.Sources;
using EmailParserUI.LeftPanelMainArrows;
using System.Windows.Threading;

namespace EmailParserUI.Tabs
{
    /// <summary>
    /// Interaction logic for SourceStatusIndicator.xaml
    /// </summary>
    public partial class SourceStatusIndicator : UserControl
    {
        /// <summary>
        /// Public mirror of the shown status text, null until the first status arrives.
        /// </summary>
        public static readonly DependencyProperty ShownStatusTextProperty = DependencyProperty.Register("ShownStatusText", typeof(string), typeof(SourceStatusIndicator), new UIPropertyMetadata(null)); 
        /// <summary>
        /// True while a reset runs or while the status text begins with "‡".
        /// </summary>
        private static readonly DependencyProperty DoingSomeWorkProperty = DependencyProperty.Register("DoingSomeWork", typeof(bool), typeof(SourceStatusIndicator)); 

        public SourceStatusIndicator()
        {
            InitializeComponent();

            SetValue(DoingSomeWorkProperty, false);
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribes for the old source first, so a control reused for another source stops
            // getting the old source's events.
            if (e.OldValue is Source)
            {
                EventRedirector.UnsubscribeFromEPEvents(ReceivedBackendEventForThisSource);
            }

            if (DataContext is Source)
            {
                Source source = (DataContext as Source);
                EventRedirector.SubscribeToEventForThisEPItem(ReceivedBackendEventForThisSource, source.id);
                // Fetches the initial status, since only later changes arrive as events.
                UpdateSourceStatusTextBlock(source.id);
            }
        }

        public void Closing()
        {
            EventRedirector.UnsubscribeFromEPEvents(ReceivedBackendEventForThisSource);
        }

        private void button_reset_email_source_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetValue(DoingSomeWorkProperty, true);
                textblock_resetting.Visibility = Visibility.Visible;
                textblock_email_source_status.Visibility = Visibility.Hidden;

                // Read on the UI thread before the task starts, because a dependency property such
                // as DataContext can't be read from the worker thread.
                int source_id = (DataContext as Source).id;

                Task t = Task.Run(() =>
                {
                    // Runs on a worker thread, so the UI stays responsive while the "Resetting..."
                    // box shows for at least two seconds before client.ResetSource is called.
                    Thread.Sleep(2000);
                    try
                    {
                        client.ResetSource(source_id);
                    }
                    catch (Exception ex)
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            textblock_resetting.Visibility = Visibility.Hidden;
                            textblock_email_source_status.Visibility = Visibility.Visible;
                            SetValue(DoingSomeWorkProperty, false);
                            MessageBox.Show(ex.Message);
                        }));
                        return;
                    }
                    // Visibility changes and the window lookup must happen on the UI thread, so
                    // they are marshalled back with Dispatcher.Invoke after ResetSource returns.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        textblock_resetting.Visibility = Visibility.Hidden;
                        textblock_email_source_status.Visibility = Visibility.Visible;

                        MainWindow mw = Window.GetWindow(this) as MainWindow;
                        // Set on force_output_and_event_refresh is called only when the control
                        // sits in a MainWindow.
                        if (mw != null)
                        { bool mark_cached_outputs_outdated = mw.force_output_and_event_refresh.Set(); }
                    }));
                });
            }
            catch { }
        }

        private void ReceivedBackendEventForThisSource(Event e)
        {
            // Other event types are ignored; for a status change the new text comes in
            // event_extra_info, so no extra fetch is needed.
            if (e.event_type == EventType.item_status_changed)
            {
                UpdateSourceStatusTextBlock(e.ep_item_id, e.event_extra_info);
            }
        }

        private void UpdateSourceStatusTextBlock(int this_email_source_item_id, string status = null)
        {
            try
            {
                // A null status means fetch it from the client; a given status is shown as is.
                if (status == null)
                {
                    // On the UI thread the blocking fetch moves to a task, and only the UI updates
                    // come back through the dispatcher.
                    if (Dispatcher.CheckAccess())
                    {
                        Task t = Task.Factory.StartNew
                        (() => {
                            try
                            {
                                string status_2 = client.GetItemStatus(this_email_source_item_id);
                                Dispatcher.InvokeAsync(() =>
                                {
                                    textblock_email_source_status.Text = status_2;
                                    SetValue(ShownStatusTextProperty, status_2);
                                    SetValue(DoingSomeWorkProperty, status_2.StartsWith("‡"));
                                });
                            }
                            catch { }
                        }
                        );
                    }
                    else
                    {
                        // Already off the UI thread, so the fetch runs here directly and only the
                        // updates are queued to the dispatcher.
                        string status_2 = client.GetItemStatus(this_email_source_item_id);
                        Dispatcher.InvokeAsync(() => { 
                            textblock_email_source_status.Text = status_2;
                            SetValue(ShownStatusTextProperty, status_2);
                            SetValue(DoingSomeWorkProperty, status_2.StartsWith("‡"));
                        });    
                    }
                }
                else
                {
                    if (Dispatcher.CheckAccess())
                    {
                        textblock_email_source_status.Text = status;
                        SetValue(ShownStatusTextProperty, status);
                        // For example, a status beginning with "‡" sets DoingSomeWork true, while
                        // "Ready" sets it false.
                        SetValue(DoingSomeWorkProperty, status.StartsWith("‡"));
                    }
                    else
                    {
                        // Off the UI thread the update is queued without waiting for it to run.
                        var t = Dispatcher.InvokeAsync(() => {
                            textblock_email_source_status.Text = status;
                            SetValue(ShownStatusTextProperty, status);
                            SetValue(DoingSomeWorkProperty, status.StartsWith("‡"));
                        });
                    }
                }
            }
            catch { }
        }

    }
}
