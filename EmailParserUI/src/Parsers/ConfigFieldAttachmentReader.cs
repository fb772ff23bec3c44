/*
 * Code-behind for an attachment-reading settings panel; the XAML sends every field change to the
 * inherited FieldChangedHandler.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using EmailParser.Logic;
using EmailParser.WPF;

namespace EmailParserUI.Parsers
{
    public partial class ConfigFieldAttachmentReader : CommonControls.EpItemSubPanel
    {
        public ConfigFieldAttachmentReader() {
            InitializeComponent();
        }

        private void hyperlink_open_multiple_step_parsing_Click(object sender, RoutedEventArgs e) {
            // On .NET Framework Process.Start uses the shell by default, so the URL opens in the
            // default browser.
            Process.Start(Constants.URL_OPEN_MULTIPLE_STEP_PARSING);
        }
    }
}
