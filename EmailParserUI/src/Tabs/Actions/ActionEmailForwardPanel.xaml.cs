/*
 * Edits the SMTP settings of an ActionEmailForward bound as DataContext. A PasswordBox password
 * cannot be data-bound, so it is copied by hand in both directions: into the model on every
 * change, and back into the box when a new model arrives. Port defaults follow the security
 * choice: 25 for None, 465 for SSL and 587 for TLS. Each default is written to both the port box
 * and SMTP_server_port, either when the default-port box is ticked or when a security button is
 * checked while that box is ticked.
 */
using EmailParserUI.ApiClient.Model.Actions;
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionEmailForwardPanel.xaml
    /// </summary>
    public partial class ActionEmailForwardPanel : EpItemSubPanel
    {
        public ActionEmailForwardPanel()
        {
            InitializeComponent();
        }

        private void passwordbox_smtp_password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // If DataContext is not an ActionEmailForward, the as-cast gives null and the
            // resulting exception is swallowed, so typing then has no effect on any model.
            try
            {
                (DataContext as ActionEmailForward).SMTP_password = passwordbox_smtp_password.Password;
            }
            catch
            { }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
          
             if (DataContext != null)
             {
                 if (DataContext is ActionEmailForward)
                 {
                     // Setting Password here raises PasswordChanged, which writes the same value
                     // straight back into the model.
                     passwordbox_smtp_password.Password = (DataContext as ActionEmailForward).SMTP_password;
                 }
             }
        }

        private void hyperlink_send_email_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://vendor.example/help/EmailForward");
        }

        private void checkbox_use_default_port_Checked(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is ActionEmailForward))
            {
                return;
            }
            // The switch reads SMTP_security from the model, not from the radio buttons; any value
            // outside the three cases leaves the port untouched.
            switch ((DataContext as ActionEmailForward).SMTP_security)
            {
                case ActionEmailForward.SMTPSecurityProtocolForward.None:
                    textbox_SMTP_server_port.Text = "25";
                    (DataContext as ActionEmailForward).SMTP_server_port = 25;
                    break;
                case ActionEmailForward.SMTPSecurityProtocolForward.SSL:
                    textbox_SMTP_server_port.Text = "465";
                    (DataContext as ActionEmailForward).SMTP_server_port = 465;
                    break;
                case ActionEmailForward.SMTPSecurityProtocolForward.TLS:
                    textbox_SMTP_server_port.Text = "587";
                    (DataContext as ActionEmailForward).SMTP_server_port = 587;
                    break;

                default:
                    break;
            }
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is ActionEmailForward))
            {
                return;
            }
            // A null IsChecked skips this test and falls through to set the port, so only an
            // explicit false stops it.
            if(checkbox_use_default_port.IsChecked.HasValue)
            {
                if(!(bool)checkbox_use_default_port.IsChecked)
                {
                    return;
                }
            }

            // sender tells which button fired. For example, checking radiobutton_ssl while the box
            // is ticked sets both the text and SMTP_server_port to 465.
            if(sender == radiobutton_none)
            {
                textbox_SMTP_server_port.Text = "25";
                (DataContext as ActionEmailForward).SMTP_server_port = 25;
            }
            else if(sender == radiobutton_ssl)
            {
                textbox_SMTP_server_port.Text = "465";
                (DataContext as ActionEmailForward).SMTP_server_port = 465;
            }
            else if(sender == radiobutton_tls)
            {
                textbox_SMTP_server_port.Text = "587";
                (DataContext as ActionEmailForward).SMTP_server_port = 587;
            }
        }
    }
}
