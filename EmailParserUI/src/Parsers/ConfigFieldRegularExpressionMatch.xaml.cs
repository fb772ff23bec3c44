/*
 * Code-behind for the regular-expression-match field panel. The constructor builds the
 * XAML-defined controls, whose check boxes report every edit through the inherited
 * FieldChangedHandler, and three hyperlink handlers each open a fixed web page.
 */
using System.Windows;
using System.Windows.Controls;
using EmailParserUI.Backend;

namespace EmailParserUI.Parsers
{
    /// <summary>
    /// Interaction logic for ConfigFieldRegularExpressionMatch.xaml
    /// </summary>
    public partial class ConfigFieldRegularExpressionMatch : CommonControls.EpItemSubPanel
    {
        public ConfigFieldRegularExpressionMatch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Process.Start with a web address hands it to the shell, so the user's default browser
        /// opens it and the call returns without waiting for the page.
        /// </summary>
        private void hyperlink_more_information_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://help.productsite.example/z-2271-set-output-item-field-regular-expression-match");
        }

        private void hyperlink_professional_services_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://productsite.example/pricing.aspx");
        }

        private void hyperlink_field_multiple_times_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://help.productsite.example/1108-set-output-item-field-multiple-times");
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }
    }
}
