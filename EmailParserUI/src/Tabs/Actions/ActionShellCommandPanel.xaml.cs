/*
 * Panel for a shell command action whose only content is a More information link that opens a
 * reference page in the default browser; it holds no other code.
 */
using System.Windows;


namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionShellCommandPanel.xaml
    /// </summary>
    public partial class ActionShellCommandPanel : EpItemSubPanel
    {

        public ActionShellCommandPanel()
        {
            InitializeComponent();
        }

        private void hyperlink_more_information_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://msdn.microsoft.com/en-us/library/windows/desktop/ms682425(v=vs.85).aspx");
        }
    }
}
