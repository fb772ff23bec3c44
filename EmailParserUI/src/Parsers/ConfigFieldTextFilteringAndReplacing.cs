/*
 * Code-behind for a text filtering and replacing settings panel; every checkbox and text box
 * reports through the inherited FieldChangedHandler, so only the help links are handled here.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using EmailParser.WPF;

namespace EmailParserUI.Parsers
{
    public partial class ConfigFieldTextFilteringAndReplacing : CommonControls.EpItemSubPanel
    {
        public ConfigFieldTextFilteringAndReplacing() {
            // Builds the controls from the XAML and attaches their handlers, so no field change is
            // reported before this runs.
            InitializeComponent();
        }

         private void  hyperlink_more_information_Click(object sender, RoutedEventArgs e) {
            Process.Start(Constants.URL_MORE_INFORMATION);
        }

        private void hyperlink_professional_services_Click(object sender, RoutedEventArgs e) {
            Process.Start(Constants.URL_REGULAR_EXPRESSION);
        }

        private void hyperlink_what_is_a_regular_expression_Click(object sender, RoutedEventArgs e) {
        }
    }
}
