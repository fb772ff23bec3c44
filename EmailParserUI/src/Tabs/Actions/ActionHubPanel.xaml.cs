/*
 * Edits an ActionHub: besides the item it runs after, it also runs after each item ticked here.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Actions;
using EmailParserUI.LeftPanelMainArrows;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace EmailParserUI.Tabs.Actions
{
    public partial class ActionHubPanel : EpItemSubPanel
    {
        /// <summary>
        /// The hub's settings are edited only through the checkboxes that the data context handler
        /// builds below.
        /// </summary>
        public ActionHubPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clear runs before the type test, so a context that is not an ActionHub leaves the panel
        /// empty rather than showing the previous hub's checkboxes.
        /// </summary>
        private void EpItemSubPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            stackpanel_items.Children.Clear();
            if (!(DataContext is ActionHub hub)) return;

            // The hub itself is left out so it cannot be ticked to run after itself.
            foreach (Item item in ItemsStore.sources.Cast<Item>().Concat(ItemsStore.filters).Concat(ItemsStore.parsers).Concat(ItemsStore.actions).Where(i => i.id != hub.id))
            {
                // A null run_after_these_items counts as nothing ticked.
                var checkbox = new CheckBox { Content = ItemsStore.GetItemName(item), IsChecked = hub.run_after_these_items != null && hub.run_after_these_items.Contains(item.id) };
                checkbox.Checked += (s, a) => SetRunAfter(hub, item.id, true);
                checkbox.Unchecked += (s, a) => SetRunAfter(hub, item.id, false);
                stackpanel_items.Children.Add(checkbox);
            }
        }

        private void SetRunAfter(ActionHub hub, int item_id, bool run_after)
        {
            // A new collection is built rather than the old one edited. The id is removed first so
            // ticking never duplicates it: ticking 5 on [3, 5] gives [3, 5], and unticking it
            // gives [3].
            var ids = new ObservableCollection<int>((hub.run_after_these_items ?? new ObservableCollection<int>()).Where(id => id != item_id));
            if (run_after) ids.Add(item_id);
            hub.run_after_these_items = ids;
        }
    }
}
