/*
 * Panel holding a script code editor for a script action; Closing only defers to the base class
 * and the DataContextChanged handler does nothing.
 */
using EmailParserUI.ApiClient.Model.Actions;
using System.Windows;


namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionScriptPanel.xaml
    /// </summary>
    public partial class ActionScriptPanel : EpItemSubPanel
    {
        public ActionScriptPanel()
        {
            InitializeComponent();
        }

        public override void Closing()
        {
            base.Closing();
        }

        private void EpItemSubPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
    }
}
