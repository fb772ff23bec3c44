/*
 * Lets the user choose between running as a desktop app and running as a Windows service, and
 * starts the switch. selected_run_mode holds the pending choice. The saved setting is never
 * changed here; it is only compared with that choice, so the apply area shows only while the two
 * differ. The radio buttons' Checked handlers keep the field, the apply area and the highlighted
 * border in step. Applying passes the choice to DialogMigrateSettings and then closes the settings
 * window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using EmailParserUI.ApiClient;
using FontAwesome5;
using System.Diagnostics;
using EmailParserUI.Labels;
using EmailParserUI.LeftPanelMainArrows;


namespace EmailParserUI.Settings
{
    /// <summary>
    /// Interaction logic for PanelRunningMode.xaml
    /// </summary>
    public partial class PanelRunningMode : UserControl
    {

        /// <summary>
        /// Pending choice from the radio buttons. It starts as the saved mode and is read by the
        /// apply handler when the migration dialog is built.
        /// </summary>
        public DialogSettings.RunMode selected_run_mode;


        public PanelRunningMode()
        {
            InitializeComponent();

            DataContext = Properties.Settings.Default;

            // The stored value is cast straight to the enum. A value that matches neither case
            // below leaves both radio buttons unchecked and neither border highlighted.
            selected_run_mode = (DialogSettings.RunMode)Properties.Settings.Default.RunMode;

            // Checking a radio button here fires its Checked handler, which sets the border
            // highlight. The choice equals the saved mode at this point, so the apply area stays
            // hidden.
            switch (selected_run_mode)
            {
                case DialogSettings.RunMode.App:
                    radiobutton_run_local.IsChecked = true;
                    break;
                case DialogSettings.RunMode.Service:
                    radiobutton_run_service.IsChecked = true;
                    break;
            }

            // Start in the no-pending-change layout, with the apply area hidden and the online
            // grid shown.
            area_change_running_mode_transfering_settings_or_not.Visibility = Visibility.Collapsed;
            grid_try_email_parser_online.Visibility = Visibility.Visible;
        }

        private void hyperlink_what_is_email_parser_online_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(link.website);
        }

        private void link_service_more_info_web_site_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/windows-service/");
        }

        private void hyperlink_more_info_service_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/windows-service/");
        }


        private void button_change_run_mode_apply_changes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both as-casts give null if the panel isn't hosted in a DialogSettings owned by a
                // MainWindow. The resulting exception is caught below, and the settings window
                // stays open.
                DialogSettings parent_window = Window.GetWindow(this) as DialogSettings;
                MainWindow owner = parent_window.Owner as MainWindow;

                // IsChecked is a nullable bool and .Value below would throw on null, so an
                // indeterminate box counts as not transferring.
                if (checkbox_transfer_settings.IsChecked == null)
                {
                    checkbox_transfer_settings.IsChecked = false;
                }

                // Open tabs and the output panel are cleared before the migration dialog opens.
                // ShowDialog blocks, so the settings window closes only after that dialog returns.
                owner.tab_manager.CloseAllTabs();
                owner.tab_manager.output_panel.Clear();

                new DialogMigrateSettings(selected_run_mode, owner.is_reconnecting_thread_active, checkbox_transfer_settings.IsChecked.Value)
                {
                    Owner = owner,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }
                .ShowDialog();

                parent_window.Close();
            }
            catch
            { }
        }

        private void radiobutton_run_local_Checked(object sender, RoutedEventArgs e)
        {
            selected_run_mode = DialogSettings.RunMode.App;
            ChangeApplyChangesAreaUIState(selected_run_mode);
            UpdateBackgroundSelectedRunMode();
        }

        private void radiobutton_run_service_Checked(object sender, RoutedEventArgs e)
        {
            selected_run_mode = DialogSettings.RunMode.Service;
            ChangeApplyChangesAreaUIState(selected_run_mode);
            UpdateBackgroundSelectedRunMode();
        }

        /// <summary>
        /// Exactly one of the two borders is highlighted, following the pending choice rather than
        /// the saved setting.
        /// </summary>
        private void UpdateBackgroundSelectedRunMode()
        {
            switch (selected_run_mode)
            {
                case DialogSettings.RunMode.App:
                    border_run_app.Background = Brushes.AliceBlue;
                    border_run_service.Background = Brushes.Transparent;
                    break;
                case DialogSettings.RunMode.Service:
                    border_run_app.Background = Brushes.Transparent;
                    border_run_service.Background = Brushes.AliceBlue;
                    break;
            }
        }


        /// <summary>
        /// The parameter hides the field of the same name. For example, with App saved and Service
        /// picked, the apply area shows with the "As a Windows Service with" label; picking App
        /// again hides it and brings back the online grid.
        /// </summary>
        private void ChangeApplyChangesAreaUIState(DialogSettings.RunMode selected_run_mode)
        {
            if (selected_run_mode != (DialogSettings.RunMode)Properties.Settings.Default.RunMode)
            {
                area_change_running_mode_transfering_settings_or_not.Visibility = Visibility.Visible;
                grid_try_email_parser_online.Visibility = Visibility.Collapsed;

                switch (selected_run_mode)
                {
                    case DialogSettings.RunMode.App:
                        textblock_change_run_mode_button.Text = "Change Now";
                        textblock_change_run_mode_checkbox.Text = "As a Windows App with";
                        break;
                    case DialogSettings.RunMode.Service:
                        textblock_change_run_mode_button.Text = "Change Now";
                        textblock_change_run_mode_checkbox.Text = "As a Windows Service with";

                        break;
                }

            }
            else
            {
                area_change_running_mode_transfering_settings_or_not.Visibility = Visibility.Collapsed;
                grid_try_email_parser_online.Visibility = Visibility.Visible;
            }

        }

        private void hyperlink_ad_ep_online_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://demo.vendor.example/");
        }
    }
}
