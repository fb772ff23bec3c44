/*
 * Edits an ActionSendEmail held in DataContext. The password is copied by hand between the
 * PasswordBox and SMTP_password in both directions. The port gets the default for the security
 * mode (none 25, SSL 465, TLS 587) when the default-port box is checked, or when a security radio
 * button is picked while that box stays checked. A folder dialog sets the attachments path.
 */
using EmailParserUI.ApiClient.Model.Actions;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using static EmailParserUI.ApiClient.Model.Actions.ActionSendEmail;



namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionSendEMailPanel.xaml
    /// </summary>
    public partial class ActionSendEMailPanel : EpItemSubPanel
    {

        public ActionSendEMailPanel()
        {
            InitializeComponent();
        }

        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            var appLocation = Process.Start("https://bridatix.ee/en/enduserguide/Rakendused/Email/5.3.Actions/3.3.Saadetakse_eposti_sõnum");
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext == null)
                return;

            if ((this.DataContext is ActionSendEmail) == false)
                return;

            var asem = this.DataContext as ActionSendEmail;

            // PasswordBox.Password cannot be data-bound, so it is loaded here; setting it raises
            // PasswordChanged, which writes the same value back to the model.
            if (e.NewValue != null)
                if (e.NewValue is ActionSendEmail)
                    passwordbox_smtp_password.Password = (e.NewValue as ActionSendEmail).SMTP_password;
        }

        private void checkbox_use_default_port_Checked(object sender, RoutedEventArgs e)
        {
            if ((this.DataContext is ActionSendEmail) == false)
                return;

            var tmp = (this.DataContext as ActionSendEmail).SMTP_security;
            var data_context = this.DataContext as ActionSendEmail;

            // Uses the model's current SMTP_security; a value outside the three cases leaves the
            // port unchanged.
            switch (tmp)
            {
                case SMTPSecurityProtocolSendEmail.None:
                        textbox_port.Text = "25";
                        data_context.SMTP_server_port = 25;
                    break;

                case SMTPSecurityProtocolSendEmail.SSL:
                        textbox_port.Text = "465";
                        data_context.SMTP_server_port = 465;
                    break;

                case SMTPSecurityProtocolSendEmail.TLS:
                        textbox_port.Text = "587";
                        data_context.SMTP_server_port = 587;
                    break;

                default:
                    break;
            }
        }

        private void passwordbox_smtp_password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Any exception, including one from a DataContext that is not an ActionSendEmail, is
            // ignored, and the typed password is then not stored.
            try
            {
                (this.DataContext as ActionSendEmail).SMTP_password = passwordbox_smtp_password.Password;
            }
            catch { }
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if ((this.DataContext is ActionSendEmail) == false)
                return;

            // Only an explicit unchecked state stops the update; an indeterminate (null) state is
            // treated like checked.
            if (checkbox_use_default_port.IsChecked.HasValue)
                if (checkbox_use_default_port.IsChecked.Value == false)
                    return;

            var data_context = this.DataContext as ActionSendEmail;

            // The clicked button decides the port rather than SMTP_security. Example: choosing SSL
            // with the default box checked sets the text to 465 and SMTP_server_port to 465.
            if (sender == this.radiobutton_none)
            {
                textbox_port.Text = "25";
                data_context.SMTP_server_port = 25;
                return;
            }

            if (sender == this.radiobutton_ssl)
            {
                textbox_port.Text = "465";
                data_context.SMTP_server_port = 465;
                return;
            }

            if (sender == this.radiobutton_tls)
            {
                textbox_port.Text = "587";
                data_context.SMTP_server_port = 587;
                return;
            }
        }

        private void button_browse_folder_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();

            // Cancelling the dialog leaves the path text and attach_files_at unchanged.
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textbox_attachments_path.Text = dialog.SelectedPath;

                // Puts the caret after the last character of the chosen path.
                textbox_attachments_path.SelectionStart = textbox_attachments_path.Text.Length;

                (this.DataContext as ActionSendEmail).attach_files_at = dialog.SelectedPath;

            }
        }
    }
}
