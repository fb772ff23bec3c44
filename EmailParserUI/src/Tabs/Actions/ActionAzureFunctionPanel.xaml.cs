/*
 * Edits an ActionAzureFunction, which has no settings of its own in this version.
 */
using System.Windows;

namespace EmailParserUI.Tabs.Actions
{
    public partial class ActionAzureFunctionPanel : EpItemSubPanel
    {
        public ActionAzureFunctionPanel()
        {
            InitializeComponent();
        }
    }
}
