/*
 * Shown for an action whose type is not chosen yet.
 */
using System.Windows;

namespace EmailParserUI.Tabs.Actions
{
    public partial class ActionEmptyPanel : EpItemSubPanel
    {
        public ActionEmptyPanel()
        {
            InitializeComponent();
        }
    }
}
