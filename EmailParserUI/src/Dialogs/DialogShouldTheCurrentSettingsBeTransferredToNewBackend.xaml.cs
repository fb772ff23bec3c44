/*
 * Shows a confirmation window when email processing moves between the app, the Windows service and
 * the cloud, and previews the settings on both sides. The constructor compares the saved run mode
 * with the requested one to pick which set of texts show_ui_state reveals, and it leaves both
 * choice buttons disabled. On load, auto-run is paused and a BackgroundWorker reads the current
 * settings into the left panel. The worker then switches the saved run mode to the new place for a
 * short time, signals the shared reconnect event and reads that place's settings into the right
 * panel. Finally it switches back and waits to reconnect, and only then enables the buttons; the
 * chosen answer stays in dialog_result when the window closes.
 */
using System;
using EmailParserUI.CommonControls;
using System.Windows;
using PreferencesDialog;
using EmailParserUI.Backend;
using System.Threading;
using EmailParserUI.Properties;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;
using EmailParserUI.Email_Processing;
namespace EmailParserUI.Dialogs
{
    /// <summary>
    /// Interaction logic for DialogShouldTheCurrentSettingsBeTransferredToNewBackend.xaml
    /// </summary>
    public partial class DialogShouldTheCurrentSettingsBeTransferredToNewBackend : Window
    {

        /// <summary>
        /// Picks which of the four direction texts is shown. error instead reveals status lines on
        /// top of whatever is already visible.
        /// </summary>
        public enum UIState
        {
            /// <summary>
            /// Saved place is App or Service and the new place is Cloud.
            /// </summary>
            local_to_online,
            /// <summary>
            /// Saved place is Cloud and the new place is App or Service.
            /// </summary>
            online_to_local,
            app_to_service,
            service_to_app,
            error
        }

        /// <summary>
        /// MoveCurrentSettings needs both sides to have been read. TakeTheSettingsFromTheOtherSide
        /// needs only the new place to be reachable. This matches when each button is enabled.
        /// </summary>
        public enum DialogMigrateSettingsConfirmResult
        {
            MoveCurrentSettings = 0,
            TakeTheSettingsFromTheOtherSide = 1,
            Cancel = 2
        }

        /// <summary>
        /// Bundles the target mode and the reconnect event handed to RunWorkerAsync, so DoWork
        /// takes them from e.Argument rather than from the window's fields.
        /// </summary>
        private class Left_panel_settings_loader_worker_argument
        {
            public RunMode running_mode;
            public AutoResetEvent force_backend_reconnect;
        }

        /// <summary>
        /// Stays Cancel unless a choice button is clicked. Closing from the title bar or with the
        /// close-window link leaves it unchanged.
        /// </summary>
        public DialogMigrateSettingsConfirmResult dialog_result = DialogMigrateSettingsConfirmResult.Cancel;

        /// <summary>
        /// Place the user is switching to. While the dialog is open, the saved RunMode setting
        /// still names the current place, except during the short preview switch.
        /// </summary>
        RunMode new_running_mode;

        /// <summary>
        /// Shared with the code that holds the backend connection. DoWork sets it right after
        /// saving a new RunMode, then polls until the connection reports that mode.
        /// </summary>
        AutoResetEvent force_backend_reconnect;
        /// <summary>
        /// Runs the preview off the UI thread because it sleeps and retries for seconds. It has no
        /// completion handler, so every UI update goes through Dispatcher.Invoke inside DoWork.
        /// </summary>
        BackgroundWorker left_panel_settings_loader;
        /// <summary>
        /// Only wires up the worker and picks the texts. Nothing connects to any place until the
        /// window has loaded.
        /// </summary>
        public DialogShouldTheCurrentSettingsBeTransferredToNewBackend(RunMode new_running_mode, AutoResetEvent force_backend_reconnect)
        {
            InitializeComponent();
            this.new_running_mode = new_running_mode;
            this.force_backend_reconnect = force_backend_reconnect;
            this.left_panel_settings_loader = new BackgroundWorker();
            left_panel_settings_loader.DoWork += Left_panel_settings_loader_DoWork;

            // The saved setting names the place in use now. It is stored as an int and cast back
            // to RunMode.
            var e = (RunMode)Properties.Settings.Default.RunMode;
            // Both choices stay disabled until the worker has read the sides each one depends on.
            button_move_settings.IsEnabled = false;
            button_use_new_place_settings.IsEnabled = false;

            // Example: saved App with new Cloud gives local_to_online, and saved Cloud with new
            // Service gives online_to_local. Each branch returns, so later checks cannot override
            // it. If the two modes are equal, no branch matches and every direction text stays
            // collapsed.
            if (e == RunMode.App || e == RunMode.Service)
            {
                if (new_running_mode == RunMode.Cloud)
                {
                    show_ui_state(UIState.local_to_online);
                    return;
                }
            }
            if (new_running_mode == RunMode.App || new_running_mode == RunMode.Service)
            {
                if (e == RunMode.Cloud)
                {
                    show_ui_state(UIState.online_to_local);
                    return;
                }
            }

            // Reached only when neither side is Cloud.
            if (e == RunMode.App && new_running_mode == RunMode.Service)
            {
                show_ui_state(UIState.app_to_service);
                return;
            }
            if (e == RunMode.Service && new_running_mode == RunMode.App)
            {
                show_ui_state(UIState.service_to_app);
                return;
            }
        }

        /// <summary>
        /// For a direction state, shows that direction's heading, panel caption and both button
        /// captions, collapses the other three of each and hides any error lines. error only adds
        /// whichever of the three optional texts is non-null and leaves the direction texts as they
        /// were.
        /// </summary>
        void show_ui_state(UIState state, string first_line_status_text = null, string second_line_status_text = null, string action_link_text = null)
        {
            switch (state)
            {
                case UIState.local_to_online:
                    {
                        //left panel settings
                        text_my_computer_local_to_online.Visibility = Visibility.Visible;
                        text_my_computer_online_to_local.Visibility = Visibility.Collapsed;
                        text_my_computer_app_to_service.Visibility = Visibility.Collapsed;
                        text_my_computer_service_to_app.Visibility = Visibility.Collapsed;

                        text_cloud_local_to_online.Visibility = Visibility.Visible;
                        text_cloud_online_to_local.Visibility = Visibility.Collapsed;
                        text_cloud_app_to_service.Visibility = Visibility.Collapsed;
                        text_cloud_service_to_app.Visibility = Visibility.Collapsed;

                        text_service_app_local_to_online.Visibility = Visibility.Visible;
                        text_service_app_online_to_local.Visibility = Visibility.Collapsed;
                        text_service_app_app_to_service.Visibility = Visibility.Collapsed;
                        text_service_app_service_to_app.Visibility = Visibility.Collapsed;

                        //right panel settings
                        text_my_computer_local_to_online_new.Visibility = Visibility.Visible;
                        text_my_computer_online_to_local_new.Visibility = Visibility.Collapsed;
                        text_my_computer_app_to_service_new.Visibility = Visibility.Collapsed;
                        text_my_computer_service_to_app_new.Visibility = Visibility.Collapsed;

                        //action_link
                        text_status.Visibility = Visibility.Collapsed;
                        text_status_error.Visibility = Visibility.Collapsed;
                        hyperlink_control_panel_text.Visibility = Visibility.Collapsed;
                        break;
                    }
                case UIState.online_to_local:
                    {
                        //left panel settings
                        text_my_computer_local_to_online.Visibility = Visibility.Collapsed;
                        text_my_computer_online_to_local.Visibility = Visibility.Visible;
                        text_my_computer_app_to_service.Visibility = Visibility.Collapsed;
                        text_my_computer_service_to_app.Visibility = Visibility.Collapsed;

                        text_cloud_local_to_online.Visibility = Visibility.Collapsed;
                        text_cloud_online_to_local.Visibility = Visibility.Visible;
                        text_cloud_app_to_service.Visibility = Visibility.Collapsed;
                        text_cloud_service_to_app.Visibility = Visibility.Collapsed;

                        text_service_app_local_to_online.Visibility = Visibility.Collapsed;
                        text_service_app_online_to_local.Visibility = Visibility.Visible;
                        text_service_app_app_to_service.Visibility = Visibility.Collapsed;
                        text_service_app_service_to_app.Visibility = Visibility.Collapsed;

                        //right panel settings
                        text_my_computer_local_to_online_new.Visibility = Visibility.Collapsed;
                        text_my_computer_online_to_local_new.Visibility = Visibility.Visible;
                        text_my_computer_app_to_service_new.Visibility = Visibility.Collapsed;
                        text_my_computer_service_to_app_new.Visibility = Visibility.Collapsed;

                        //action_link
                        text_status.Visibility = Visibility.Collapsed;
                        text_status_error.Visibility = Visibility.Collapsed;
                        hyperlink_control_panel_text.Visibility = Visibility.Collapsed;
                        break;
                    }
                case UIState.app_to_service:
                    {
                        //left panel settings
                        text_my_computer_local_to_online.Visibility = Visibility.Collapsed;
                        text_my_computer_online_to_local.Visibility = Visibility.Collapsed;
                        text_my_computer_app_to_service.Visibility = Visibility.Visible;
                        text_my_computer_service_to_app.Visibility = Visibility.Collapsed;

                        text_cloud_local_to_online.Visibility = Visibility.Collapsed;
                        text_cloud_online_to_local.Visibility = Visibility.Collapsed;
                        text_cloud_app_to_service.Visibility = Visibility.Visible;
                        text_cloud_service_to_app.Visibility = Visibility.Collapsed;

                        text_service_app_local_to_online.Visibility = Visibility.Collapsed;
                        text_service_app_online_to_local.Visibility = Visibility.Collapsed;
                        text_service_app_app_to_service.Visibility = Visibility.Visible;
                        text_service_app_service_to_app.Visibility = Visibility.Collapsed;

                        //right panel settings
                        text_my_computer_local_to_online_new.Visibility = Visibility.Collapsed;
                        text_my_computer_online_to_local_new.Visibility = Visibility.Collapsed;
                        text_my_computer_app_to_service_new.Visibility = Visibility.Visible;
                        text_my_computer_service_to_app_new.Visibility = Visibility.Collapsed;

                        //action_link
                        text_status.Visibility = Visibility.Collapsed;
                        text_status_error.Visibility = Visibility.Collapsed;
                        hyperlink_control_panel_text.Visibility = Visibility.Collapsed;
                        break;
                    }
                case UIState.service_to_app:
                    {
                        //left panel settings
                        text_my_computer_local_to_online.Visibility = Visibility.Collapsed;
                        text_my_computer_online_to_local.Visibility = Visibility.Collapsed;
                        text_my_computer_app_to_service.Visibility = Visibility.Collapsed;
                        text_my_computer_service_to_app.Visibility = Visibility.Visible;

                        text_cloud_local_to_online.Visibility = Visibility.Collapsed;
                        text_cloud_online_to_local.Visibility = Visibility.Collapsed;
                        text_cloud_app_to_service.Visibility = Visibility.Collapsed;
                        text_cloud_service_to_app.Visibility = Visibility.Visible;

                        text_service_app_local_to_online.Visibility = Visibility.Collapsed;
                        text_service_app_online_to_local.Visibility = Visibility.Collapsed;
                        text_service_app_app_to_service.Visibility = Visibility.Collapsed;
                        text_service_app_service_to_app.Visibility = Visibility.Visible;

                        //right panel settings
                        text_my_computer_local_to_online_new.Visibility = Visibility.Collapsed;
                        text_my_computer_online_to_local_new.Visibility = Visibility.Collapsed;
                        text_my_computer_app_to_service_new.Visibility = Visibility.Collapsed;
                        text_my_computer_service_to_app_new.Visibility = Visibility.Visible;

                        //action_link
                        text_status.Visibility = Visibility.Collapsed;
                        text_status_error.Visibility = Visibility.Collapsed;
                        hyperlink_control_panel_text.Visibility = Visibility.Collapsed;
                        break;
                    }
                case UIState.error:
                    {
                        // A message here takes the left panel's place, since that side has no
                        // settings to show.
                        if (first_line_status_text != null)
                        {
                            text_status.Text = first_line_status_text;
                            text_status.Visibility = Visibility.Visible;

                            left_panel_settings.Visibility = Visibility.Collapsed;
                        }

                        // A message here takes the right panel's place in the same way.
                        if (second_line_status_text != null)
                        {
                            text_status_error.Text = second_line_status_text;
                            text_status_error.Visibility = Visibility.Visible;

                            right_panel_settings.Visibility = Visibility.Collapsed;
                        }

                        // Shows the message followed by the close-window link.
                        if (action_link_text != null)
                        {
                            hyperlink_control_panel_text_link_text.Text = action_link_text;
                            hyperlink_control_panel_text.Visibility = Visibility.Visible;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Auto-run stays paused for the whole time the dialog is open and is resumed in
        /// Window_Unloaded. A failure to pause is ignored so the preview still starts.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Wrapper.PauseAutoRun();
            }
            catch { }

            try
            {
                // The worker receives the mode and the event through its argument object.
                var worker_argument = new Left_panel_settings_loader_worker_argument()
                {
                    running_mode = new_running_mode,
                    force_backend_reconnect = force_backend_reconnect
                };

                left_panel_settings_loader.RunWorkerAsync(worker_argument);
            }
            catch { }
        }

        /// <summary>
        /// Runs on the worker thread, and its order matters. The current settings are read before
        /// the saved RunMode changes, and the new place is read only after the connection reports
        /// the new mode. The mode is restored before any button is enabled, so the window ends with
        /// the connection back on the current place. An exception escaping a step ends the worker
        /// silently with both buttons still disabled.
        /// </summary>
        void Left_panel_settings_loader_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                bool connected_to_the_new_running_mode = false;
                // If the argument is not of this type, _ is null and the next line throws into the
                // outer catch.
                Left_panel_settings_loader_worker_argument _ = e.Argument as Left_panel_settings_loader_worker_argument;
                RunMode new_running_mode = _.running_mode;
                // Read before anything changes so it can be written back at the end.
                RunMode current_running_mode = (RunMode)Properties.Settings.Default.RunMode;
                AutoResetEvent force_backend_reconnect = _.force_backend_reconnect;
                //temporarily change the run mode
                {
                    // Decides both whether the left panel gets data and whether the move button
                    // can be enabled.
                    var my_computer_settings_read_success = false;

                    //load the old left panel
                    var current_settings = new ReadOnlyLeftPanel.ReadOnlyLeftPanelDataContextType();
                    try
                    {
                        // Called on the current connection before its collections and totals are
                        // read. Any exception in this block marks the current side as unreadable.
                        Wrapper.GetOutput();
                        foreach (var item in Wrapper.email_sources)
                        {
                            current_settings.email_sources.Add(item);
                        }

                        foreach (var item in Wrapper.email_parsers)
                        {
                            current_settings.email_parsers.Add(item);
                        }

                        foreach (var item in Wrapper.actions)
                        {
                            current_settings.actions.Add(item);
                        }

                        {
                            // Only the size from the pair is kept; the path is ignored.
                            var t = Wrapper.GetProcessedEmailsSizeAndPath();
                            current_settings.total_processed_emails_size = t.Item1;
                        }
                        {
                            // Item1 is the count of processed emails and Item2 is the time of the
                            // most recent one.
                            var t = Wrapper.GetTotalProcessedEmailsAndDateOfLastProcessingOne();
                            current_settings.total_number_of_processed_emails = t.Item1;
                            current_settings.last_processed_email_time = t.Item2;

                        }
                        my_computer_settings_read_success = true;
                    }
                    catch
                    {
                        my_computer_settings_read_success = false;
                    }

                    // Controls belong to the UI thread, so the panel is set through its
                    // Dispatcher. Invoke waits until the update is done, before the backend is
                    // switched.
                    left_panel_settings.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            if (my_computer_settings_read_success)
                            {
                                left_panel_settings.DataContext = current_settings;
                            }
                            else
                            {
                                // The left status line replaces the left panel. The worker still
                                // goes on to preview the new place.
                                this.show_ui_state(UIState.error, first_line_status_text: "we could not connect to your running mode new configuration");
                            }
                        }
                        catch { }
                    }));

                    // The service is installed and started only when it is the target and not
                    // already running, so the reconnect below has something to reach.
                    if (new_running_mode == RunMode.Service && !Backend.WindowsServiceHelper.IsRunning())
                    {
                        try
                        {
                            WindowsServiceHelper.Install();
                            WindowsServiceHelper.Start();
                        }
                        catch
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                show_general_error();
                                try
                                {
                                    this.show_ui_state(UIState.error, action_link_text: "we could not connect to your running mode new configuration");
                                }
                                catch { }
                            }));
                            return;
                        }

                    }

                    // Saved and then signalled. The loop below waits until the connection reports
                    // this mode.
                    Properties.Settings.Default.RunMode = (int)new_running_mode;
                    Properties.Settings.Default.Save();

                    var setevernt = force_backend_reconnect.Set();

                    {
                        // Polls up to 15 times with a 500 ms pause after every try, even a
                        // successful one. A place that never answers therefore costs about 7.5
                        // seconds. An exception during a try counts as a failed attempt.
                        int retry_counter = 0;
                        do
                        {
                            try
                            {
                                retry_counter++;
                                if ((Wrapper.GetCurrentConnectionRunMode()) == new_running_mode)
                                {
                                    var getoutput = Wrapper.GetOutput();
                                    // Auto-run is paused on the newly connected place as well, as
                                    // Window_Loaded did on the first connection.
                                    var pause = Wrapper.PauseAutoRun();

                                    connected_to_the_new_running_mode = true;
                                }
                            }
                            catch { }
                            Thread.Sleep(500);
                        }
                        while (!connected_to_the_new_running_mode && retry_counter < 15);
                    }

                    // The new place's lists are read only after a confirmed connection, so they
                    // come from it and not from the old one.
                    if (connected_to_the_new_running_mode)
                    {
                        try
                        {
                            var new_current_settings = new ReadOnlyLeftPanel.ReadOnlyLeftPanelDataContextType();

                            foreach (var item in Wrapper.email_sources)
                            {
                                new_current_settings.email_sources.Add(item);
                            }

                            foreach (var item in Wrapper.email_parsers)
                            {
                                new_current_settings.email_parsers.Add(item);
                            }

                            foreach (var item in Wrapper.actions)
                            {
                                new_current_settings.actions.Add(item);
                            }

                            {
                                var t = Wrapper.GetProcessedEmailsSizeAndPath();
                                new_current_settings.total_processed_emails_size = t.Item1;
                            }
                            {
                                var t = Wrapper.GetTotalProcessedEmailsAndDateOfLastProcessingOne();
                                new_current_settings.total_number_of_processed_emails = t.Item1;
                                new_current_settings.last_processed_email_time = t.Item2;

                            }

                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                try
                                {
                                    right_panel_settings.DataContext = new_current_settings;
                                }
                                catch { }
                            }));
                        }
                        catch
                        {
                            connected_to_the_new_running_mode = false;
                            this.Dispatcher.Invoke(new Action(show_general_error));
                        }
                    }
                    else
                    {
                        // Shows the right-hand error line in place of the right panel.
                        this.Dispatcher.Invoke(new Action(show_general_error));
                    }

                    //restore running mode
                    Properties.Settings.Default.RunMode = (int)current_running_mode;
                    // Written back whatever happened above, even if the new place was never
                    // reached, so the saved mode ends as it began.
                    Properties.Settings.Default.Save();

                    // The second signal moves the connection back. The wait that follows uses the
                    // same schedule of 15 tries at 500 ms.
                    var setevernt2 = force_backend_reconnect.Set();

                    bool original_mode_connected = false;
                    {
                        int retry_counter = 0;
                        do
                        {
                            try
                            {
                                retry_counter++;
                                if ((Wrapper.GetCurrentConnectionRunMode()) == current_running_mode)
                                {
                                    var getoutput = Wrapper.GetOutput();
                                    var pause = Wrapper.PauseAutoRun();
                                    original_mode_connected = true;
                                }
                            }
                            catch { }
                            Thread.Sleep(500);
                        }
                        while (!original_mode_connected && retry_counter < 15);
                    }

                    // Example: if the current read failed but the new place answered, only the
                    // use-new button is enabled. If the new place never answered, neither button
                    // is enabled, and the close-window link is added under the earlier right-hand
                    // error.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            if (my_computer_settings_read_success && connected_to_the_new_running_mode && original_mode_connected)
                            {
                                button_move_settings.IsEnabled = true;
                            }

                            if (connected_to_the_new_running_mode && original_mode_connected)
                            {
                                button_use_new_place_settings.IsEnabled = true;
                            }
                            else
                            {
                                this.show_ui_state(UIState.error, action_link_text: "we could not connect to your running mode new configuration");
                            }
                        }
                        catch { }
                    }));
                }
            }
            catch { }
        }

        /// <summary>
        /// Called through Dispatcher.Invoke. UI exceptions are caught here so they do not surface
        /// from the worker's Invoke call.
        /// </summary>
        void show_general_error()
        {
            try
            {
                this.show_ui_state(UIState.error, second_line_status_text: "we could not connect to your running mode new configuration");
            }
            catch { }
        }

        /// <summary>
        /// Maps App, Cloud and Service to fixed key-like strings. Any other value gives an empty
        /// string.
        /// </summary>
        string generate_left_right_bottom_new_running_mode_text(RunMode mode)
        {
            switch (mode)
            {
                case RunMode.App:
                    return "StringNewRunningModeApp2";
                case RunMode.Cloud:
                    return "StringNewRunningModeCloud2";
                case RunMode.Service:
                    return "StringNewRunningModeService2";

            }
            return "";
        }

        /// <summary>
        /// Closing lets Window_Unloaded resume auto-run.
        /// </summary>
        private void button_move_settings_Click(object sender, RoutedEventArgs e)
        {
            dialog_result = DialogMigrateSettingsConfirmResult.MoveCurrentSettings;
            this.Close();
        }

        /// <summary>
        /// Reachable only after the new place answered, since the button stays disabled otherwise.
        /// </summary>
        private void button_use_new_place_settings_Click(object sender, RoutedEventArgs e)
        {
            dialog_result = DialogMigrateSettingsConfirmResult.TakeTheSettingsFromTheOtherSide;
            this.Close();
        }

        private void button_cancel_Click(object sender, RoutedEventArgs e)
        {
            dialog_result = DialogMigrateSettingsConfirmResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Resumes the auto-run paused in Window_Loaded. A failure to resume is ignored.
        /// </summary>
        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Wrapper.ResumeAutoRun();
            }
            catch { }
        }

        /// <summary>
        /// Leaves dialog_result at Cancel.
        /// </summary>
        private void hyperlink_close_window_clicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens the explanation page with the system's default handler for web addresses.
        /// </summary>
        private void hyperlink_bring_me_to_migrate_settings_explain_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://support.example/wiki/migrate-settings");
        }
    }
}
