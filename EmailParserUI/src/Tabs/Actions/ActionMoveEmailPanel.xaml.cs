/*
 * Edits an ActionMoveEmail: the mailbox folder the processed email is moved to.
 */
using System.Windows;

namespace EmailParserUI.Tabs.Actions
{
    public partial class ActionMoveEmailPanel : EpItemSubPanel
    {
        public ActionMoveEmailPanel()
        {
            InitializeComponent();
        }
    }
}
