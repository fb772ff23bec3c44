/*
 * Edits an ActionEmailDeleter, which has no settings: it deletes the processed email from its source.
 */
using System.Windows;

namespace EmailParserUI.Tabs.Actions
{
    public partial class ActionEmailDeletePanel : EpItemSubPanel
    {
        public ActionEmailDeletePanel()
        {
            InitializeComponent();
        }
    }
}
