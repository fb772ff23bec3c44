/*
 * Shows and drives the authorization state of one mail account against the service. The host fills
 * control_parameters before the control loads; Loaded copies the name and icon, then starts a
 * BackgroundWorker. The worker asks the service to check the state as a task, polls it every two
 * seconds, and maps the result to one of the panel states. Sign in asks the service to start the
 * flow, opens what it returns, and restarts the same check, which keeps polling while the service
 * reports it is waiting for the browser. All visibility and button changes go through
 * ChangeUIState on the UI thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.ComponentModel;
using EmailParserUI.ApiClient.Model;
using System.Text.RegularExpressions;
using System.Threading;
using EmailParserUI.ApiClient;
using EmailParserUI.Settings;
using TaskStatus = EmailParserUI.ApiClient.Model.TaskStatus;

namespace EmailParserUI.Tabs
{
    /// <summary>
    /// Interaction logic for OAuthPanel.xaml
    /// </summary>
    public partial class OAuthPanel : UserControl
    {
        /// <summary>
        /// Filled by the host before Loaded; its fields are read both by the UI handlers and by the
        /// worker thread.
        /// </summary>
        public class OAuthPanelParameters
        {
            public OAuthPanelParameters()
            {
            }

            /// <summary>
            /// Pushed into ServiceNameProperty on Loaded, where it becomes the sign-in button text.
            /// </summary>
            public String service_name = "";
            /// <summary>
            /// Opened by the remove-authorization button; an empty value gives the Error state
            /// instead.
            /// </summary>
            public String url_remove_auth = "";
            public ImageSource image_source_of_service_icon = null;
            public OAuthServiceType service_type;
            /// <summary>
            /// Sent to BeginTaskCheckOAuthState each time a check task is started.
            /// </summary>
            public int item_id;

            /// <summary>
            /// Called on the worker thread by the check and on the UI thread by sign in; the result
            /// must match the address pattern or the panel shows an error.
            /// </summary>
            public delegate String GetAccountEmailAddressMethodType();
            public GetAccountEmailAddressMethodType GetAccountEmailAddress = null;

            /// <summary>
            /// Invoked on the UI thread, inside the same Dispatcher call that shows the Authorized
            /// state.
            /// </summary>
            public delegate void OnAuthorizedMethodType();
            public OnAuthorizedMethodType OnAuthorized = null;
        }
        /// <summary>
        /// Only UserControl_Loaded tests this for null; the worker and the button handlers
        /// dereference it directly.
        /// </summary>
        public OAuthPanelParameters control_parameters = null;

        /// <summary>
        /// Each value selects which single status text is visible. CheckingAuthorization and
        /// WaitingForAuthorizationInBrowser also disable the three buttons and spin the sync icon.
        /// </summary>
        enum OAuthPanelUIState
        {
            NothingYet,
            NotYetAuthorized,
            CheckingAuthorization,
            WaitingForAuthorizationInBrowser,
            NoRefreshToken,
            Authorized,
            Error
        }

        /// <summary>
        /// One worker is shared by Loaded, the check button and sign in. Each caller tests IsBusy
        /// first, so a request made while a check runs is dropped rather than queued.
        /// </summary>
        BackgroundWorker check_source_oauth_state_worker = null;

        public OAuthPanel()
        {
            InitializeComponent();

            check_source_oauth_state_worker = new BackgroundWorker();
            check_source_oauth_state_worker.DoWork += Check_source_oauth_state_worker_DoWork;

            // Hides every status text until the first check reports.
            ChangeUIState(OAuthPanelUIState.NothingYet);
        }

        /// <summary>
        /// The sign-in button text binds to this property by element name, with a "Sign in with
        /// {0}" format.
        /// </summary>
        public static readonly DependencyProperty ServiceNameProperty =
            DependencyProperty.Register("ServiceName", typeof(String), typeof(OAuthPanel),
                new FrameworkPropertyMetadata(""));



        #region User Interface

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //take in the input of the control
            if (control_parameters != null)
            {
                this.SetValue(ServiceNameProperty, control_parameters.service_name);
                image_service_icon.Source = control_parameters.image_source_of_service_icon;
            }

            //then we can check the state of the oauth
            if (!check_source_oauth_state_worker.IsBusy)
            {
                // Loaded can fire again when the control is re-added to the visual tree; the
                // IsBusy test keeps RunWorkerAsync from being called on a busy worker, which would
                // throw.
                check_source_oauth_state_worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// NothingYet, NotYetAuthorized, NoRefreshToken and Authorized differ only in which text is
        /// shown; all of them keep the buttons enabled and the icon still. error_text is used only
        /// by Error, and every other state clears the error text.
        /// </summary>
        private void ChangeUIState(OAuthPanelUIState ui_state, String error_text = "")
        {
            switch (ui_state)
            {
                case OAuthPanelUIState.NothingYet:
                    textblock_not_yet_authorized.Visibility = Visibility.Collapsed;
                    textblock_checking_authorization.Visibility = Visibility.Collapsed;
                    textblock_waiting_for_authorization_in_the_browser.Visibility = Visibility.Collapsed;
                    textblock_no_refresh_token.Visibility = Visibility.Collapsed;
                    textblock_authorized.Visibility = Visibility.Collapsed;
                    textblock_auth_errors.Visibility = Visibility.Collapsed;
                    textblock_windows_7_warning.Visibility = Visibility.Collapsed;
                    
                    button_sign_in.IsEnabled = true;
                    button_check_authorization.IsEnabled = true;
                    button_remove_authorization.IsEnabled = true;
                    textblock_auth_error_text.Text = "";
                    icon_checking_authorization.Spin = false;

                    break;

                case OAuthPanelUIState.NotYetAuthorized:
                    textblock_not_yet_authorized.Visibility = Visibility.Visible;
                    textblock_checking_authorization.Visibility = Visibility.Collapsed;
                    textblock_waiting_for_authorization_in_the_browser.Visibility = Visibility.Collapsed;
                    textblock_no_refresh_token.Visibility = Visibility.Collapsed;
                    textblock_authorized.Visibility = Visibility.Collapsed;
                    textblock_auth_errors.Visibility = Visibility.Collapsed;
                    textblock_windows_7_warning.Visibility = Visibility.Collapsed;

                    button_sign_in.IsEnabled = true;
                    button_check_authorization.IsEnabled = true;
                    button_remove_authorization.IsEnabled = true;
                    textblock_auth_error_text.Text = "";
                    icon_checking_authorization.Spin = false;

                    break;

                case OAuthPanelUIState.CheckingAuthorization:
                    textblock_not_yet_authorized.Visibility = Visibility.Collapsed;
                    textblock_checking_authorization.Visibility = Visibility.Visible;
                    textblock_waiting_for_authorization_in_the_browser.Visibility = Visibility.Collapsed;
                    textblock_no_refresh_token.Visibility = Visibility.Collapsed;
                    textblock_authorized.Visibility = Visibility.Collapsed;
                    textblock_auth_errors.Visibility = Visibility.Collapsed;
                    textblock_windows_7_warning.Visibility = Visibility.Collapsed;

                    button_sign_in.IsEnabled = false;
                    button_check_authorization.IsEnabled = false;
                    button_remove_authorization.IsEnabled = false;
                    textblock_auth_error_text.Text = "";
                    icon_checking_authorization.Spin = true;

                    break;

                case OAuthPanelUIState.WaitingForAuthorizationInBrowser:
                    textblock_not_yet_authorized.Visibility = Visibility.Collapsed;
                    textblock_checking_authorization.Visibility = Visibility.Collapsed;
                    textblock_waiting_for_authorization_in_the_browser.Visibility = Visibility.Visible;
                    textblock_no_refresh_token.Visibility = Visibility.Collapsed;
                    textblock_authorized.Visibility = Visibility.Collapsed;
                    textblock_auth_errors.Visibility = Visibility.Collapsed;
                    // Major*10+Minor folds the OS version into one number, so 6.1 gives 61 and 6.2
                    // gives 62; the warning is shown only at 61 or below.
                    if ((Environment.OSVersion.Version.Major * 10 + Environment.OSVersion.Version.Minor) <= 61)
                    {
                        textblock_windows_7_warning.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        textblock_windows_7_warning.Visibility = Visibility.Collapsed;
                    }

                    button_sign_in.IsEnabled = false;
                    button_check_authorization.IsEnabled = false;
                    button_remove_authorization.IsEnabled = false;
                    textblock_auth_error_text.Text = "";
                    icon_checking_authorization.Spin = true;

                    break;

                case OAuthPanelUIState.NoRefreshToken:
                    textblock_not_yet_authorized.Visibility = Visibility.Collapsed;
                    textblock_checking_authorization.Visibility = Visibility.Collapsed;
                    textblock_waiting_for_authorization_in_the_browser.Visibility = Visibility.Collapsed;
                    textblock_no_refresh_token.Visibility = Visibility.Visible;
                    textblock_authorized.Visibility = Visibility.Collapsed;
                    textblock_auth_errors.Visibility = Visibility.Collapsed;
                    textblock_windows_7_warning.Visibility = Visibility.Collapsed;

                    button_sign_in.IsEnabled = true;
                    button_check_authorization.IsEnabled = true;
                    button_remove_authorization.IsEnabled = true;
                    textblock_auth_error_text.Text = "";
                    icon_checking_authorization.Spin = false;

                    break;

                case OAuthPanelUIState.Authorized:
                    textblock_not_yet_authorized.Visibility = Visibility.Collapsed;
                    textblock_checking_authorization.Visibility = Visibility.Collapsed;
                    textblock_waiting_for_authorization_in_the_browser.Visibility = Visibility.Collapsed;
                    textblock_no_refresh_token.Visibility = Visibility.Collapsed;
                    textblock_authorized.Visibility = Visibility.Visible;
                    textblock_auth_errors.Visibility = Visibility.Collapsed;
                    textblock_windows_7_warning.Visibility = Visibility.Collapsed;

                    button_sign_in.IsEnabled = true;
                    button_check_authorization.IsEnabled = true;
                    button_remove_authorization.IsEnabled = true;
                    textblock_auth_error_text.Text = "";
                    icon_checking_authorization.Spin = false;

                    break;

                case OAuthPanelUIState.Error:
                    textblock_not_yet_authorized.Visibility = Visibility.Collapsed;
                    textblock_checking_authorization.Visibility = Visibility.Collapsed;
                    textblock_waiting_for_authorization_in_the_browser.Visibility = Visibility.Collapsed;
                    textblock_no_refresh_token.Visibility = Visibility.Collapsed;
                    textblock_authorized.Visibility = Visibility.Collapsed;
                    textblock_auth_errors.Visibility = Visibility.Visible;
                    textblock_windows_7_warning.Visibility = Visibility.Collapsed;

                    button_sign_in.IsEnabled = true;
                    button_check_authorization.IsEnabled = true;
                    button_remove_authorization.IsEnabled = true;
                    textblock_auth_error_text.Text = error_text;
                    icon_checking_authorization.Spin = false;

                    break;

                default:
                    break;
            }
        }

        private void button_check_authorization_Click(object sender, RoutedEventArgs e)
        {
            // Resetting first clears any earlier result or error text before the worker takes
            // over.
            ChangeUIState(OAuthPanelUIState.NothingYet);

            if (!check_source_oauth_state_worker.IsBusy)
            {
                check_source_oauth_state_worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Runs off the UI thread, so every UI change is marshalled through Dispatcher.Invoke. It
        /// first validates the address, then loops: start a check task, poll until it leaves
        /// Running, then show the result. Only the browser-waiting result repeats the loop, and it
        /// does so with a new task.
        /// </summary>
        private void Check_source_oauth_state_worker_DoWork(object sender, DoWorkEventArgs e)
        {
            String account_email_address;

            try
            {
                // A missing callback or a non-matching address ends the check in the Error state
                // before any request is sent.
                if (control_parameters.GetAccountEmailAddress == null)
                {
                    throw new Exception("Can't find email adress");
                }
                account_email_address = control_parameters.GetAccountEmailAddress();

                Regex r = new Regex(@"^[\w-\.]+@([\w-]+\.)+[\w-]+$");
                if (!r.Match(account_email_address).Success)
                {
                    throw new Exception("Please enter the email address of the account to check.");
                }
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() =>
                {
                    ChangeUIState(OAuthPanelUIState.Error, ex.Message);
                });
                return;
            }

            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    // Disables the buttons for the whole check, so the UI cannot start a second
                    // check or sign-in while it runs.
                    ChangeUIState(OAuthPanelUIState.CheckingAuthorization);
                });

                bool do_repeat = false;

                do
                {
                    //create task
                    int task_id = Proxy.client.BeginTaskCheckOAuthState(control_parameters.item_id); //equals the id of the source

                    TaskResultOfOAuthState task_result;

                    // Sleeps before each query, so even a task that finishes at once costs two
                    // seconds. The number of polls has no limit, so this loop ends only when the
                    // status leaves Running or a call throws.
                    do
                    {
                        //wait a while
                        Thread.Sleep(2000);

                        //query result
                        task_result = Proxy.client.GetTaskRestultCheckOAuthState(task_id);

                    }
                    while (task_result.status == TaskStatus.Running); 

                    // A status other than Finished or Errored, or an unlisted result, leaves
                    // do_repeat as the previous pass set it. That is false on the first task and
                    // true after a waiting result.
                    switch (task_result.status)
                    {
                        case TaskStatus.Finished:

                            switch (task_result.result)
                            {
                                case OAuthState.authorized:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        ChangeUIState(OAuthPanelUIState.Authorized);

                                        // Runs after the Authorized state is shown, still on the
                                        // UI thread. It runs on every check that finds the account
                                        // authorized, not only after a sign-in.
                                        if (control_parameters.OnAuthorized != null)
                                        {
                                            control_parameters.OnAuthorized();
                                        }
                                    });
                                    do_repeat = false;
                                    break;

                                case OAuthState.not_authorized:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        ChangeUIState(OAuthPanelUIState.NotYetAuthorized);
                                    });
                                    do_repeat = false;
                                    break;

                                // The only result that repeats: a fresh check task is started, so
                                // the panel keeps polling until the service reports a different
                                // state.
                                case OAuthState.waiting_from_authorization_in_browser:
                                    this.Dispatcher.Invoke(() => {
                                        ChangeUIState(OAuthPanelUIState.WaitingForAuthorizationInBrowser);
                                    });
                                    do_repeat = true;
                                    break;

                                case OAuthState.no_refresh_token:
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        ChangeUIState(OAuthPanelUIState.NoRefreshToken);
                                    });
                                    do_repeat = false;
                                    break;
                            }
                            break;

                        // The service's own error_message becomes the visible error text.
                        case TaskStatus.Errored:
                            this.Dispatcher.Invoke(() =>
                            {
                                ChangeUIState(OAuthPanelUIState.Error, task_result.error_message);
                            });
                            do_repeat = false;
                            break;
                    }
                } while (do_repeat == true);
            }
            catch (Exception ex)
            {
                // Any exception from the proxy calls ends the loop and shows its message.
                this.Dispatcher.Invoke(() => {
                    ChangeUIState(OAuthPanelUIState.Error, ex.Message);
                });
            }
        }

        /// <summary>
        /// Validates the address on the UI thread, then moves the service call and the launch onto
        /// a pool thread so the UI does not block. The state check is restarted whether or not the
        /// launch succeeded, because the restart follows the catch.
        /// </summary>
        private void button_sign_in_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //get email address
                if ( control_parameters.GetAccountEmailAddress == null )
                {
                    ChangeUIState(OAuthPanelUIState.Error, "Can't find email adress");
                    icon_checking_authorization.Spin = false;
                    return;
                }

                String account_email_address = control_parameters.GetAccountEmailAddress();

                Regex r = new Regex(@"^[\w-\.]+@([\w-]+\.)+[\w-]+$");
                if (!r.Match(account_email_address).Success)
                {
                    ChangeUIState(OAuthPanelUIState.Error, "Please enter the email address of the account to check.");
                    icon_checking_authorization.Spin = false;
                    return;
                }

                Task.Run(() =>
                {
                    try
                    {
                        // Whatever StartOAuthFlow returns is passed to Process.Start. Both calls
                        // share one catch, so a failure in either shows the same message.
                        System.Diagnostics.Process.Start(Proxy.client.StartOAuthFlow(account_email_address, control_parameters.service_type));
                    } catch
                    {
                        this.Dispatcher.Invoke(() => {
                            ChangeUIState(OAuthPanelUIState.Error, "Can't start the authorization flow");
                            icon_checking_authorization.Spin = false;
                        });
                    }

                    // Runs even after the catch above, so a failed launch's Error state is
                    // replaced by CheckingAuthorization once the worker starts. The IsBusy test
                    // and the start happen on the UI thread, like the other callers.
                    this.Dispatcher.Invoke(() =>
                    {
                        if (!check_source_oauth_state_worker.IsBusy)
                        {
                            check_source_oauth_state_worker.RunWorkerAsync();
                        }
                    });

                });
            }
            catch (Exception ex)
            {
                ChangeUIState(OAuthPanelUIState.Error, ex.Message);
            }
        }

        /// <summary>
        /// Only launches url_remove_auth; the panel state is not rechecked afterwards, so the
        /// change appears only after the next check.
        /// </summary>
        private void button_remove_authorization_Click(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(control_parameters.url_remove_auth))
            {
                ChangeUIState(OAuthPanelUIState.Error, "Can't find the region");
                return;
            }

            System.Diagnostics.Process.Start(control_parameters.url_remove_auth);
        }

        #endregion

        /// <summary>
        /// Sends the cancel request on a pool thread and ignores any failure. The panel is not
        /// changed here; a running check loop reflects the cancel only through the state the
        /// service reports next.
        /// </summary>
        private void hyperlink_cancel_waiting_for_authorization_in_the_browser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Task.Run(() =>
                {
                    try
                    {
                        Proxy.client.CancelOAuthWaitingForAuthorization();
                    }
                    catch
                    {
                    }
                });


            }
            catch
            {
            }
        }
    }
}
