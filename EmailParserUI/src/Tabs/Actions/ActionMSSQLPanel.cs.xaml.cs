/*
 * Holds the controls for the SQL Server action, which are declared in markup. The code builds them
 * and opens two help pages from links: one about the action and one about connection strings. The
 * DataContextChanged handler only tests whether the new context is an ActionMsSQL.
 */
using System.Windows;
using System.Windows.Controls;
using EmailParserUI.ApiClient.Model.Actions;
using Microsoft.Win32;

namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionMSSQLPanel.cs.xaml
    /// </summary>
    public partial class ActionMsSQLPanel : EpItemSubPanel
    {
        public ActionMsSQLPanel()
        {
            InitializeComponent();
        }

        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://vendor.example/help/SqlServer");
        }

        /// <summary>
        /// Opens the connection-strings page in the default browser; it is the same page the
        /// text-file panel's help link opens.
        /// </summary>
        private void hyperlink_connection_strings_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://vendor.example/DownloadConnectionStrings.htm");
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null)
            {
                if (DataContext is ActionMsSQL)
                {
                    
                }
            }
        }
    }
}
