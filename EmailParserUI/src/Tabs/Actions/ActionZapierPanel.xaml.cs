/*
 * Panel for a Zapier webhook action: the XAML holds the webhook URL box and a column list, and the
 * code-behind only opens Zapier login and webhook help pages through Process.Start.
 */
using EmailParserUI.ApiClient.Model.Actions;

using EmailParserUI.Utils;
using WPF = System.Windows.Controls;
using System.Windows;
using EmailParserUI.ApiClient.Model.Fields;
using System.Diagnostics;
using PROC = System.Diagnostics.Process;
namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionZapierPanel.xaml
    /// </summary>
    public partial class ActionZapierPanel : EpItemSubPanel
    {
        public ActionZapierPanel()
        {
            InitializeComponent();
        }

        private void hyperlink_zapier_login_Click(object sender, RoutedEventArgs e)
        {
            PROC.Start(WEBSITE_LINKS.SERVICE_ZAPIER_LOGIN);
        }

        private void hyperlink_zapier_webhook_info_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start can return null when no new process is started, for example when an
            // already-running browser opens the page.
            var t = PROC.Start(WEBSITE_LINKS.SERVICE_WEBHOOK_KEY_INFO);
        }
    }
}
