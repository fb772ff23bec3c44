/*
 * Shows an IMAP source's settings and copies the edits that bindings do not carry back into the
 * SourceIMAP held as DataContext. The password is copied by hand in both directions. The port text
 * follows the default port and secure connection checkboxes. The folder comes from a browse dialog
 * or the INBOX default. Every handler returns early until the control is loaded, so values set
 * while it is being built cause no port or model changes.
 */
using System.Windows;
using System.Windows.Controls;
using EmailParserUI.ApiClient.Model.Sources;

namespace EmailParserUI.Tabs.Sources {
    /// <summary>
    /// Used to display IMAP source configuration parameters
    /// </summary>
    public partial class ConfigSourceIMAP : EpItemSubPanel {

        #region Constructor

        public ConfigSourceIMAP() {
            InitializeComponent();
            
        }

        #endregion

        #region General events

        /// <summary>
        /// Accepts only an exact SourceIMAP, not a subclass. It loads the stored password into the
        /// password box by hand, because PasswordBox.Password cannot be data-bound.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (e.NewValue == null || e.NewValue.GetType() != typeof(SourceIMAP)) {
                return;
            }

            SourceIMAP source_imap = e.NewValue as SourceIMAP;
            this.passwordbox_imap_password.Password = source_imap.password;
        }

        private void checkbox_use_default_port_Checked(object sender, RoutedEventArgs e) {
            if (this.IsLoaded == false) {
                return;
            }

            // The default port is 993 when a secure connection is checked and 143 otherwise. A
            // null IsChecked counts as unchecked. The port box stays disabled while the default is
            // used.
            if (checkbox_use_secure_connection.IsChecked.HasValue && checkbox_use_secure_connection.IsChecked.Value == true) {
                this.textbox_tcp_port.Text = "993";
            }
            else {
                this.textbox_tcp_port.Text = "143";
            }

            this.textbox_tcp_port.IsEnabled = false;
        }

        private void checkbox_use_default_port_Unchecked(object sender, RoutedEventArgs e) {
            if (this.IsLoaded == false) {
                return;
            }

            // Re-enables the port box but keeps the port it already shows, so editing starts from
            // the last default.
            this.textbox_tcp_port.IsEnabled = true;
        }

        private void checkbox_use_secure_connection_Checked(object sender, RoutedEventArgs e) {
            if (this.IsLoaded == false) {
                return;
            }

            // A secure connection moves the port to 993 only while the default port box is
            // checked. A port the user typed stays as it is.
            if (checkbox_use_default_port.IsChecked.HasValue && checkbox_use_default_port.IsChecked.Value == true) {
                this.textbox_tcp_port.Text = "993";
            }
        }

        private void checkbox_use_secure_connection_Unchecked(object sender, RoutedEventArgs e) {
            if (this.IsLoaded == false) {
                return;
            }

            // Unchecking secure drops the default back to 143, again only while the default port
            // box is checked.
            if (checkbox_use_default_port.IsChecked.HasValue && checkbox_use_default_port.IsChecked.Value == true) {
                this.textbox_tcp_port.Text = "143";
            }
        }

        private void checkbox_use_default_folder_Checked(object sender, RoutedEventArgs e) {
            if (this.IsLoaded == false) {
                return;
            }

            // Shows INBOX again as the folder.
            this.textblock_imap_folder.Text = "INBOX";
        }

        /// <summary>
        /// The dialog receives the source and the folder now shown. After it closes, a non-empty
        /// currently_selected_folder replaces both the shown folder and the source's
        /// inbox_imap_folder. An empty one keeps the current folder.
        /// </summary>
        private void button_browse_imap_folders_Click(object sender, RoutedEventArgs e) {
            var result = new BrowseImapFoldersDialog(this.DataContext as SourceIMAP, this.textblock_imap_folder.Text) {
                Owner = Window.GetWindow(this)
            };

            result.ShowDialog();
            
            if (result.currently_selected_folder.Length > 0) {
                this.textblock_imap_folder.Text = result.currently_selected_folder;
                (this.DataContext as SourceIMAP).inbox_imap_folder = result.currently_selected_folder;
            }

        }

        private void passwordbox_imap_password_PasswordChanged(object sender, RoutedEventArgs e) {
            // Any exception from the assignment is ignored, and the source keeps its previous
            // password.
            if (this.IsLoaded == false) {
                return;
            }

            try {
                (this.DataContext as SourceIMAP).password = this.passwordbox_imap_password.Password;
            }
            catch {

            }
        }

        private void hyperlink_help_email_filter_Click(object sender, RoutedEventArgs e) {
            var process_result = System.Diagnostics.Process.Start("https://www.emailparser.com/email-filter");
        }

        #endregion

        #region Closing events

        public override void  Closing() {
            base.Closing();
            this.panel_email_source_status_indicator.Closing();
        }

        #endregion
    }
}
