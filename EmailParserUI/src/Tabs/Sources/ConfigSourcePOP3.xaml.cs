/*
 * Shows a POP source's settings and keeps the SourcePOP held as DataContext in step where bindings
 * cannot. The password is copied by hand in both directions. The port text follows the default
 * port and secure connection checkboxes: 995 when secure and 110 when not. Every handler returns
 * early until the control is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using EmailParserUI.ApiClient.Model.Sources;


namespace EmailParserUI.Tabs.Sources {
    /// <summary>
    /// Used to display POP source configuration parameters
    /// </summary>
    public partial class ConfigSourcePOP : EpItemSubPanel {

        #region Constructor

        public ConfigSourcePOP() {
            InitializeComponent();
        }

        #endregion

        #region Closing events

        public override void  Closing() {
            // Base closing runs first, and then the status indicator panel is closed.
            base.Closing();
            this.panel_email_source_status_indicator.Closing();
        }

        #endregion

        #region General events

        private void checkbox_use_secure_connection_Checked(object sender, RoutedEventArgs e) {
            if (this.IsLoaded == false) {
                return;
            }

            // The port changes only while the default port box is checked. A port the user typed
            // is left as it is.
            if (checkbox_use_default_port.IsChecked.HasValue && checkbox_use_default_port.IsChecked.Value == true) {
                this.textbox_tcp_port.Text = "995";
            }

        }

        private void checkbox_use_secure_connection_Unchecked(object sender, RoutedEventArgs e) {
            if (this.IsLoaded == false) {
                return;
            }

            if (checkbox_use_default_port.IsChecked.HasValue && checkbox_use_default_port.IsChecked.Value == true) {
                this.textbox_tcp_port.Text = "110";
            }
        }

        private void checkbox_use_default_port_Checked(object sender, RoutedEventArgs e) {
            if (this.IsLoaded == false) {
                return;
            }

            // A null IsChecked counts as not secure, which gives 110. The port box stays disabled
            // while the default applies.
            if (checkbox_use_secure_connection.IsChecked.HasValue && checkbox_use_secure_connection.IsChecked.Value == true) {
                this.textbox_tcp_port.Text = "995";
            }
            else {
                this.textbox_tcp_port.Text = "110";
            }

            this.textbox_tcp_port.IsEnabled = false;
        }

        private void checkbox_use_default_port_Unchecked(object sender, RoutedEventArgs e) {
            if (this.IsLoaded == false) {
                return;
            }

            // Re-enables the port box and keeps the port it shows.
            this.textbox_tcp_port.IsEnabled = true;
        }

        /// <summary>
        /// Accepts only an exact SourcePOP. Its password is copied into the box because
        /// PasswordBox.Password cannot be bound. That copy raises PasswordChanged, which writes the
        /// same value back only if the control is already loaded.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if (e.NewValue == null || e.NewValue.GetType() != typeof(SourcePOP)) {
                return;
            }

            SourcePOP source_pop = e.NewValue as SourcePOP;
            this.passwordbox_pop_password.Password = source_pop.password;
        }

        private void passwordbox_pop_password_PasswordChanged(object sender, RoutedEventArgs e) {
            if (this.IsLoaded == false) {
                return;
            }

            // Any exception from this assignment is ignored, and the source keeps its previous
            // password.
            try {
                (this.DataContext as SourcePOP).password = this.passwordbox_pop_password.Password;
            }
            catch {

            }
           }

        #endregion
    }
}
