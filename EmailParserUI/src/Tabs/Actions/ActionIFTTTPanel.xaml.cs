/*
 * Panel for an IFTTT webhook action. Its XAML holds the webhook key, event name and column list;
 * the code-behind only opens IFTTT pages from the hyperlinks. Each handler passes a WEBSITE_LINKS
 * address to Process.Start, which opens it in the default browser.
 */
using EmailParserUI.ApiClient.Model.Actions;

using PROC = System.Diagnostics.Process;
using EmailParserUI.Utils;
using WPF = System.Windows.Controls;
using System.Windows;
using EmailParserUI.ApiClient.Model.Fields;
namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionIFTTTPanel.xaml
    /// </summary>
    public partial class ActionIFTTTPanel : EpItemSubPanel
    {
        public ActionIFTTTPanel()
        {
            InitializeComponent();
        }

       

        private void hyperlink_ifttt_login_Click(object sender, RoutedEventArgs e)
        {
            PROC.Start(WEBSITE_LINKS.IFTTT_LOGIN);
        }

        /// <summary>
        /// Opens the same account page as the account-main-page link below.
        /// </summary>
        private void hyperlink_my_applets_Click(object sender, RoutedEventArgs e)
        {
            PROC.Start(WEBSITE_LINKS.IFTTT_ACCOUNT);
        }

        private void hyperlink_new_applet_Click(object sender, RoutedEventArgs e)
        {
            PROC.Start(WEBSITE_LINKS.IFTTT_NEW);
        }

        /// <summary>
        /// Opens the shared webhook-key help page that the Zapier panel also uses.
        /// </summary>
        private void hyperlink_ifttt_webhook_info_Click(object sender, RoutedEventArgs e)
        {
            PROC.Start(WEBSITE_LINKS.SERVICE_WEBHOOK_KEY_INFO);
        }

        private void hyperlink_account_main_page_Click(object sender, RoutedEventArgs e)
        {
            PROC.Start(WEBSITE_LINKS.IFTTT_ACCOUNT);
        }

        private void hyperlink_webhooks_settings_Click(object sender, RoutedEventArgs e)
        {
            PROC.Start(WEBSITE_LINKS.IFTTT_SETTINGS_WEBHOOKS);
        }
    }
}
