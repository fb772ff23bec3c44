/*
 * Fills and drives the settings and about dialog. The constructor picks the starting tab and hides
 * the version panel. Window_Loaded then starts a BackgroundWorker that reads the backend debug
 * mode, the license RTF and the assembly version and link time, and pushes each result to the UI
 * thread through Dispatcher.Invoke. Click handlers save the UI debug flag to user settings and
 * send backend calls through Proxy.client on pool threads. ChangeUIState lets the owner show the
 * load-and-save tab only after loading has finished.
 */
using EmailParserUI;
using EmailParserUI.ApiClient;
using ICSharpCode.AvalonEdit;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;

namespace EmailParserUI.Settings
{
    /// <summary>
    /// Interaction logic for DialogSettings.xaml
    /// </summary>
    public partial class DialogSettings : Window
    {
        public enum RunMode
        {
            App,
            Service,
            Cloud,
            EpOfflineProductionUseEmailParserExe = App,
            EpOnlineDeveloper = Cloud,
        }

        /// <summary>
        /// These are all workers
        /// 
        /// </summary>
        private BackgroundWorker background_worker_load_other_things = new BackgroundWorker();

        //#####################################################################################################

        #region ***** INITIALIZATION AND CLEANUP *****

        public DialogSettings(int starting_tab_index=0)
        {
            InitializeComponent();

            // Setting SelectedIndex here raises SelectionChanged, so a starting index of 3 also
            // starts the About logo fade.
            tab_control_main.SelectedIndex = starting_tab_index;

            // Stays hidden until the worker replaces the @version@, @build-date@ and
            // @current-year@ tokens, so the raw placeholders never show; if that step throws, the
            // panel stays hidden.
            this.stackpanel_version_info.Visibility = Visibility.Hidden;
        }

        #endregion ***** INITIALIZATION AND CLEANUP *****

        //#####################################################################################################

        public void ChangeUIState(MainWindow.UIState ui_state)
        {
            // Any exception in this method is swallowed.
            try
            {
                // Loading and LoadingError both hide the load-and-save tab, and only Loaded shows
                // it; any other state changes nothing in this switch.
                switch (ui_state)
                {
                    case MainWindow.UIState.Loading:
                        this.tab_control_main.IsEnabled = true;
                        this.tabitem_load_and_save_settings.Visibility = Visibility.Hidden;
                        break;
                    case MainWindow.UIState.LoadingError:
                        this.tab_control_main.IsEnabled = true;
                        this.tabitem_load_and_save_settings.Visibility = Visibility.Hidden;
                        break;
                    case MainWindow.UIState.Loaded:
                        this.tab_control_main.IsEnabled = true;
                        this.tabitem_load_and_save_settings.Visibility = Visibility.Visible;
                        break;
                }

                if (this.tab_control_main.SelectedItem != null)
                {
                    if ((this.tab_control_main.SelectedItem as TabItem).Visibility != Visibility.Visible)
                    {
                        this.tab_control_main.SelectedIndex = 0;
                    }
                }
            }
            catch
            {
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //##### GET THE DATES OF THE FILE AND ITEMS TO UPDATE AFTER THE WINDOW SHOWS UP ######
            background_worker_load_other_things.DoWork += LoadOtherThingsOfTheDialog;
            // DoWork runs on a pool thread, so the dialog appears at once and fills in as each
            // part finishes.
            background_worker_load_other_things.RunWorkerAsync();
        }

        #region ***** BACKEND WORKING THREADS *****

        /// <summary>
        /// Three independent try blocks, so a failure in one, such as an unreachable backend, still
        /// lets the license and version load.
        /// </summary>
        void LoadOtherThingsOfTheDialog(object sender, DoWorkEventArgs e)
        {
            //#####
            //##### DEBUG MODE
            //#####
            // BACKEND DEBUG MODE
            try
            {
                // The UI debug checkbox is set before GetDebugMode, so it is shown even when the
                // backend call throws.
                this.Dispatcher.Invoke(() =>
                {
                    this.checkbox_is_debug_mode_ui_enabled.IsChecked = Properties.Settings.Default.IsUIDebugModeEnabled;
                });
                var current_backend_debug_mode = Proxy.client.GetDebugMode();
                this.Dispatcher.Invoke(() =>
                {
                    this.checkbox_is_debug_mode_backend_enabled.IsChecked = current_backend_debug_mode;
                });
            }
            catch
            {
            }

            //#####
            //##### LICENSE
            //#####
            try
            {
                // The resource is a string holding RTF, so it is encoded as UTF-8 bytes to give
                // Selection.Load a stream.
                var license = Properties.Resources.license;
                byte[] byteArray = Encoding.UTF8.GetBytes(license);

                using (var reader = new MemoryStream(byteArray))
                {
                    // We need the position to start at 0 or else we get a shifted text.
                    reader.Position = 0;
                    // Invoke is synchronous, so the stream is still open while the RichTextBox
                    // reads it. SelectAll first makes Load replace the whole document instead of
                    // inserting at the caret.
                    this.Dispatcher.Invoke(() =>
                    {
                        this.rtf_license.SelectAll();
                        this.rtf_license.Selection.Load(reader, DataFormats.Rtf);
                    });
                }
            }
            catch
            {
            }

            //#####
            //##### BUILD DATE AND VERSION INFO
            //#####
            try
            {
                var executing_assembly = System.Reflection.Assembly.GetExecutingAssembly();

                var v = executing_assembly.GetName().Version;

                // The build date comes from the PE link timestamp in the file header, not from the
                // file's write time.
                var build_date = GetLinkerTime(executing_assembly);

                this.Dispatcher.Invoke(() =>
                {
                    this.textblock_build_date.Text = this.textblock_build_date.Text.Replace("@build-date@", build_date.ToShortDateString());
                    this.textblock_copyright.Text = this.textblock_copyright.Text.Replace("@current-year@", build_date.Year.ToString());
                    this.textblock_version.Text = this.textblock_version.Text.Replace("@version@", v.Major.ToString() + "." + v.Minor.ToString());
                    this.stackpanel_version_info.Visibility = Visibility.Visible;
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the first 2048 bytes of the assembly file and takes the COFF TimeDateStamp,
        /// counted in seconds since the Unix epoch. A header offset that puts the stamp past the
        /// buffer makes BitConverter throw, and the caller's try catches it.
        /// </summary>
        DateTime GetLinkerTime(Assembly assembly)
        {
            TimeZoneInfo target = null; // local time zone

            var filePath = assembly.Location;

            var buffer = new byte[2048];

            // Read in some of the file to get the PE header
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                stream.Read(buffer, 0, 2048);

            // Get PE header and linker timestamp
            var peHeader = BitConverter.ToInt32(buffer, 60);
            // Offset 60 (0x3C) holds e_lfanew, the position of the PE signature. The 4-byte
            // signature plus the 2-byte Machine and 2-byte NumberOfSections fields put
            // TimeDateStamp at that position + 8.
            var linkTimeStamp = BitConverter.ToInt32(buffer, peHeader + 8);

            // Convert linker timestamp to UTC DateTime
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // For example, a stamp of 86400 lands exactly one day after the epoch, in UTC.
            var utcTime = epoch.AddSeconds(linkTimeStamp);

            // target is always null here, so the result is in the machine's local time zone.
            var tz = target ?? TimeZoneInfo.Local;
            var localTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, tz);
            return localTime;
        }

        #endregion ***** BACKEND WORKING THREADS *****

        //#####################################################################################################

        #region ***** WIND EVENTS ******

        #region * Product website *

        private void link_emailparser_website_Click(object sender, RoutedEventArgs e)
        {
            var p = Process.Start("https://www.product.example");
        }

        #endregion * Product website *

        #region * Company website *

        private void link_obvolix_website_Click(object sender, RoutedEventArgs e)
        {
            var p = Process.Start("https://www.company.example");
        }

        #endregion * Company website *

        private void tab_control_main_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // IF ABOUT TAB THEN SHOW LOGO
            if (tab_control_main.SelectedIndex == 3)
            {
                var story = this.FindResource("storyboard_animate_email_parser_about_image") as Storyboard;
                story.Begin();
            }
        }

        #region * LOG FILE *

        private void link_show_log_file_Click(object sender, RoutedEventArgs e)
        {
            var d = new DialogDownloadLogFile();
            d.Owner = this;
            // ShowDialog blocks this window until the log dialog closes, and its result is not
            // used.
            var result = d.ShowDialog();
        }

        #endregion * LOG FILE *

        #region * LICENSE *

        private void button_register_license_Click(object sender, RoutedEventArgs e)
        {
            string key = textbox_license_key.Text.Trim();
            textblock_license_result.Text = "Checking...";
            Task.Run(() =>
            {
                string result;
                try
                {
                    result = "Result: " + Proxy.client.ValidateLicenseKey(key);
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }
                Dispatcher.Invoke(() => textblock_license_result.Text = result);
            });
        }

        #endregion * LICENSE *

        #region * LOAD AND SAVE SETTINGS *

        private void button_save_settings_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = "Settings files (*.parserfile)|*.parserfile|All files (*.*)|*.*", FileName = "settings.parserfile" };
            if (dialog.ShowDialog() == true)
            {
                new DialogSaveSettingsShowProgress(dialog.FileName) { Owner = this }.ShowDialog();
            }
        }

        private void button_load_settings_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Settings files (*.parserfile;*.zip)|*.parserfile;*.zip|All files (*.*)|*.*" };
            if (dialog.ShowDialog() == true)
            {
                (Owner as MainWindow)?.CallbackLoadSettingsOnReceivedMessage(dialog.FileName);
            }
        }

        #endregion * LOAD AND SAVE SETTINGS *

        #region * RESTART THE BACKEND *

        private void link_restart_backend_process_Click(object sender, RoutedEventArgs e)
        {
            // Exit is sent on a pool thread and the task is not awaited, so the click returns at
            // once. Nothing in this handler starts the backend again.
            _ = Task.Run(() =>
            {
                Proxy.client.Exit();
            });
        }



        #endregion * RESTART THE BACKEND *

        #region * DEBUG MODE *

        private void checkbox_is_debug_mode_ui_enabled_Click(object sender, RoutedEventArgs e)
        {
            // A null (indeterminate) IsChecked counts as off.
            var is_debug_mode_enabled = this.checkbox_is_debug_mode_ui_enabled.IsChecked.HasValue ? (bool)this.checkbox_is_debug_mode_ui_enabled.IsChecked : false;

            Properties.Settings.Default.IsUIDebugModeEnabled = is_debug_mode_enabled;
            // Saved immediately, so the flag persists as a user-scoped setting without any further
            // action in the dialog.
            Properties.Settings.Default.Save();
        }

        private void checkbox_is_debug_mode_backend_enabled_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is read here on the UI thread because the pool thread below may not touch
            // the control.
            var is_checked = this.checkbox_is_debug_mode_backend_enabled.IsChecked.HasValue ? (bool)this.checkbox_is_debug_mode_backend_enabled.IsChecked : false;

            _ = Task.Run(() =>
            {
                try
                {
                    // A failed call puts the checkbox back to its previous state.
                    Proxy.client.SetDebugMode(is_checked);
                }
                catch
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        this.checkbox_is_debug_mode_backend_enabled.IsChecked = !is_checked;
                    });
                }
            });
        }

        #endregion * DEBUG MODE *

        /// <summary>
        /// PreviewKeyDown tunnels down from the window, so Escape closes the dialog even when a
        /// focused child would handle the key itself; Handled stops any further routing.
        /// </summary>
        private void settings_dialog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When the user presses down the escape key we close the window
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }

        #endregion ***** WIND EVENTS ******
    }
}
