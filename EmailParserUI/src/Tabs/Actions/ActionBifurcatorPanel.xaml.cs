/*
 * Holds the controls for a branching condition, a left-side type, the two values compared and a
 * condition choice, all declared in markup; the code only builds them and opens the help page
 * when the link is clicked.
 */
using EmailParserUI.ApiClient.Model.Actions;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionBifurcatorPanel.xaml
    /// </summary>
    public partial class ActionBifurcatorPanel : EpItemSubPanel
    {
        public ActionBifurcatorPanel()
        {
            InitializeComponent();
        }
    
        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://vendor.example/help/ActionBifurcater");
        }
    }
}
