/*
 * Lets the user pick the folder where the bound ActionEmailSaver saves messages, using the Windows
 * Forms folder dialog. The chosen path goes to both the folder text box and save_emails_to, and
 * the link opens the help page.
 */
using EmailParserUI.ApiClient.Model.Actions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Animation;

namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionEmailSaverPanel.xaml
    /// </summary>
    public partial class ActionEmailSaverPanel : EpItemSubPanel
    {
        public ActionEmailSaverPanel()
        {
            InitializeComponent();
        }
      
        private void button_browse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            // Only an OK result updates anything; cancelling leaves both the box and the model as
            // they were.
            if ( folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textbox_folder_path.Text = folderBrowserDialog.SelectedPath;
                (DataContext as ActionEmailSaver).save_emails_to = folderBrowserDialog.SelectedPath;
            }

        }

        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://vendor.example/help/EmailSaver");
        }
    }
}
