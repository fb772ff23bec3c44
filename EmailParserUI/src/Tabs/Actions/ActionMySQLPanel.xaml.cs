/*
 * Edits an ActionMySQL's port and password. A PasswordBox has no bindable password, so the value
 * is copied by hand: into password on each change, and from e.NewValue into the box when the
 * context changes. A failed copy into the model is swallowed. Ticking the default-port box puts
 * 3306 in the port box.
 */
using System.Windows;
using System.Windows.Controls;
using EmailParserUI.ApiClient.Model.Actions;
using Microsoft.Win32;

namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionMySQLPanel.xaml
    /// </summary>
    public partial class ActionMySQLPanel : EpItemSubPanel
    {
        public ActionMySQLPanel()
        {
            InitializeComponent();
        }

        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://vendor.example/help/MySqlInsert");
        }

        private void passwordbox_mysql_password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                (DataContext as ActionMySQL).password = passwordbox_mysql_password.Password;
            }
            catch
            { }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reads e.NewValue rather than DataContext; both hold the new context while this event
            // runs.
            if (e.NewValue != null)
            {
                if (e.NewValue is ActionMySQL)
                {
                    passwordbox_mysql_password.Password = (e.NewValue as ActionMySQL).password;
                }
            }
        }

        private void checkbox_use_default_port_Checked(object sender, RoutedEventArgs e)
        {
            // Only the text box changes here. Unlike the forwarding panel, no port is written to
            // the model.
            textbox_port.Text = "3306";
        }
    }
}
