/*
 * The main window's left column: the group tabs above the list of the selected group's items,
 * the tip shown once the example settings have been created, and the button that opens the
 * settings dialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.LeftPanel
{
    public partial class LeftPanel : UserControl
    {
        public LeftPanel()
        {
            InitializeComponent();
            ep_items_groups_tabs.SelectedGroupChanged += (s, group) => ep_items_list.ShowGroup(group.number);
        }

        internal void ChangeUIState(MainWindow.UIState ui_state)
        {
            ep_items_groups_tabs.ChangeUIState(ui_state);
            ep_items_list.Visibility = ui_state == MainWindow.UIState.Loaded ? Visibility.Visible : Visibility.Hidden;
        }

        private void button_settings_Click(object sender, RoutedEventArgs e)
        {
            (Window.GetWindow(this) as MainWindow)?.ShowSettingsDialog();
        }

        private void button_close_example_settings_tip_Click(object sender, RoutedEventArgs e)
        {
            example_settings_tip.Visibility = Visibility.Collapsed;
        }
    }
}
