/*
 * Shell panel with an empty grid layout and a data-context handler that does nothing; it adds
 * nothing beyond what EpItemSubPanel provides.
 */
using EmailParserUI.ApiClient.Model.Sources;
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.Tabs.Sources
{
    /// <summary>
    /// Interaction logic for ConfigSourceHub.xaml
    /// </summary>
    public partial class ConfigSourceHub : EpItemSubPanel
    {
        public ConfigSourceHub()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
