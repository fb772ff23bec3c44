/*
 * Shows an EpTextEditor filling a grid as the panel's only content. The code-behind just builds
 * that tree from the markup, and its collection-changed handler takes no action.
 */
using EmailParserUI.ApiClient.Model;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace EmailParserUI.Tabs.Fields
{
    /// <summary>
    /// Interaction logic for ConfigFieldScriptCS.xaml
    /// </summary>
    public partial class ConfigFieldScriptCS : EpItemSubPanel
    {
        public ConfigFieldScriptCS()
        {
            InitializeComponent();
        }

        private void Script_referenced_assemblies_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

        }
    }
}
