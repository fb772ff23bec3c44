/*
 * Shows the item groups as tabs in a tab control and raises SelectedGroupChanged with the newly
 * selected group. Add, rename, delete and menu actions work on the shared group collection in
 * LeftPanelMainArrows.ItemsStore. This control listens to that collection's changes so that a tab
 * stays selected. On load it looks up the scroll buttons, scroll viewer and tab panel from the tab
 * control's template. Scroll-button clicks and selection changes then meet in ScrollToItem, which
 * sets the horizontal offset from the summed tab widths.
 */
using EmailParserUI.ApiClient.Model;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;


namespace EmailParserUI.LeftPanel
{
    public partial class GroupTabs : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// These template parts stay null until the tab control's Loaded handler finds them, so
        /// code that scrolls before then either returns early or fails inside a try block.
        /// </summary>
        private Button button_scroll_left;
        private Button button_scroll_right;
        private ScrollViewer scroll_viewer_tabs;
        private Panel tab_panel;

        public GroupTabs()
        {
            InitializeComponent();

            // The handler is attached to the static store's collection, so it runs for every add
            // or delete, including those made outside this control.
            LeftPanelMainArrows.ItemsStore.groups.CollectionChanged += Groups_CollectionChanged;

        }

        public event EventHandler<ItemGroup> SelectedGroupChanged;

        private void tabcontrol_items_groups_Loaded(object sender, RoutedEventArgs e)
        {
            // FindName looks inside the applied control template, so these parts can only be found
            // after the template is applied, which is why this runs on Loaded and not in the
            // constructor.
            button_scroll_left = tab_control.Template.FindName("PART_LeftButton", tab_control) as Button;
            button_scroll_right = tab_control.Template.FindName("PART_RightButton", tab_control) as Button;
            scroll_viewer_tabs = tab_control.Template.FindName("PART_ScrollViewer_tabs", tab_control) as ScrollViewer;
            tab_panel = tab_control.Template.FindName("TabPanel_tabs", tab_control) as Panel;

            button_scroll_left.Click += Button_scroll_left_Click;
            button_scroll_right.Click += Button_scroll_right_Click;

            UpdateScrollButtonsAvailability();

            // Scrolling and resizing change ScrollableWidth, so the arrow buttons are shown or
            // hidden again on every scroll change.
            scroll_viewer_tabs.ScrollChanged += (s, r) =>
            {
                UpdateScrollButtonsAvailability();
            };

            tab_control.SelectionChanged += (s, r) =>
            {
                ScrollToSelectedItem();
            };
        }

        private void Groups_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // After a change leaves nothing selected, for example when the selected group is
            // deleted, the first tab is selected so a group is always current while any exist.
            if (tab_control.SelectedItem == null)
            {
                if (tab_control.HasItems)
                {
                    tab_control.SelectedItem = tab_control.Items[0];
                }
            }
        }

        /// <summary>
        /// Returns the selected group's number, or -1 when no tab is selected.
        /// </summary>
        public int GetSelectedGroup()
        {
            if (tab_control.SelectedItem != null)
                return (tab_control.SelectedItem as ItemGroup).number;

            return -1;
        }

        private void tabcontrol_items_groups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change that only removes a selection adds no items and raises nothing. The event's
            // sender is always null.
            if (e.AddedItems.Count > 0)
                SelectedGroupChanged?.Invoke(null, e.AddedItems[0] as ItemGroup);
        }

        // User renames group.
        private void menuitem_rename_panel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TabItem tab_item;

                // The menu can open over a tab or over the group menu button. For the button, the
                // selected tab is the target. Any other source ends the handler.
                var placement_target = (((sender as MenuItem).Parent as ContextMenu).PlacementTarget);
                if (placement_target is TabItem)
                {
                    // "..." tab button context menu
                    tab_item = ((((sender as MenuItem).Parent as ContextMenu).PlacementTarget) as TabItem);
                }
                else if (placement_target is Button)
                {
                    // tab context menu
                    tab_item = this.tab_control.ItemContainerGenerator.ContainerFromItem(tab_control.SelectedItem) as TabItem;
                }
                else
                {
                    return;
                }


                // The name TextBox is in the tab's content template, so it is found through the
                // first ContentPresenter below the tab item. Any failure along this chain is
                // swallowed and the click does nothing.
                ContentPresenter myContentPresenter = FindVisualChild<ContentPresenter>(tab_item);
                TextBox textbox_group_name = (TextBox)myContentPresenter.ContentTemplate.FindName("textbox_group_name", myContentPresenter);

                textbox_group_name.Visibility = Visibility.Visible;
                textbox_group_name.Focus();
                textbox_group_name.SelectAll();
            }
            catch { }
        }

        internal void ChangeUIState(MainWindow.UIState ui_state)
        {
            // Hidden, unlike Collapsed, keeps the grid's layout space. States not listed leave the
            // grid as it is.
            switch (ui_state)
            {
                case MainWindow.UIState.Loading:
                    this.main_grid.Visibility = Visibility.Hidden;
                    break;
                case MainWindow.UIState.LoadingError:
                    this.main_grid.Visibility = Visibility.Hidden;
                    break;
                case MainWindow.UIState.Loaded:
                    this.main_grid.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Searches depth-first and returns the first descendant of type T, checking each child
        /// before that child's own subtree. It returns null for a null root or when nothing
        /// matches.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    T childItem = FindVisualChild<T>(child);
                    if (childItem != null) return childItem;
                }
            }
            return null;
        }

        // User double clicks for rename.
        private void grid_tabitem_group_name_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click opens the editor. Marking it handled stops the MouseDown event
            // from bubbling further up to the tab.
            if (e.ClickCount == 2)
            {
                try
                {
                    ContentPresenter contentPresenter = (sender as Grid).TemplatedParent as ContentPresenter;
                    TextBox textbox_group_name = (TextBox)contentPresenter.ContentTemplate.FindName("textbox_group_name", contentPresenter);

                    textbox_group_name.Visibility = Visibility.Visible;
                    textbox_group_name.Focus();
                    textbox_group_name.SelectAll();
                    e.Handled = true;
                }
                catch { }
            }
        }

        // User failes to enter the text.
        private void textbox_group_name_LostFocus(object sender, RoutedEventArgs e)
        {
            // Hiding the box on lost focus ends editing when the user clicks elsewhere.
            try
            {
                (sender as TextBox).Visibility = Visibility.Hidden;
            }
            catch { }
        }

        // User enterst the text.
        private void textbox_group_name_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    (sender as TextBox).Visibility = Visibility.Hidden;
                }
            }
            catch { }
        }

        private void menuitem_delete_panel_Click(object sender, RoutedEventArgs e)
        {
            if (tab_control.SelectedItem == null)
                return;

            var selected_group = tab_control.SelectedItem as ItemGroup;

            // The user is asked to confirm only when at least one stored item belongs to the
            // group. An empty group is deleted at once, and any answer other than Yes keeps the
            // group.
            if (LeftPanelMainArrows.ItemsStore.dict_item_by_id.ToList().Exists(x => x.Value.group_number == selected_group.number))
            {
                if (System.Windows.MessageBox.Show("Items of selected group will be removed.\nAre you sure?", "Exit", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;
            }
            LeftPanelMainArrows.ItemsStore.DeleteGroup(selected_group);
        }

        private void UpdateScrollButtonsAvailability(double? horizontalOffset = null)
        {
            try
            {
                // Only ScrollableWidth decides visibility. A value of 0 means all tabs fit, so
                // both arrows collapse. The catch covers calls made before the template parts are
                // found.
                var offset = Math.Max(horizontalOffset ?? scroll_viewer_tabs.HorizontalOffset, 0);
                var extent = scroll_viewer_tabs.ScrollableWidth;
                extent = Math.Max(extent, 0);

                button_scroll_left.Visibility = extent == 0 ? Visibility.Collapsed : Visibility.Visible;
                button_scroll_right.Visibility = extent == 0 ? Visibility.Collapsed : Visibility.Visible;
            }
            catch { }
        }

        private void Button_scroll_left_Click(object sender, RoutedEventArgs e)
        {
            // The left edge of the viewport, less the tab panel's left margin and clamped at 0,
            // picks the tab that is partly hidden on the left. That tab is then brought fully into
            // view.
            var offset = Math.Max(scroll_viewer_tabs.HorizontalOffset - tab_panel.Margin.Left, 0);

            var item = GetItemByOffset(offset);
            ScrollToItem(item);
        }

        private void Button_scroll_right_Click(object sender, RoutedEventArgs e)
        {
            // This aims just past the viewport's right edge, 10 units further, clamped to the
            // total width, so the next tab hidden on the right is picked.
            var offset = scroll_viewer_tabs.HorizontalOffset + scroll_viewer_tabs.ViewportWidth + tab_panel.Margin.Left + 10;

            var item = GetItemByOffset(Math.Min(offset, scroll_viewer_tabs.ExtentWidth));
            ScrollToItem(item);
        }

        private TabItem GetItemByOffset(double offset)
        {
            var tab_items =
                (from item in tab_control.Items.Cast<object>()
                 select this.tab_control.ItemContainerGenerator.ContainerFromItem(item) as TabItem)
                    .ToList();

            // Tab widths are added from the left, and the first tab whose right edge reaches the
            // offset is returned. For example, with widths 80, 100 and 90 and offset 150, the
            // running edge of 180 is reached at the second tab. An offset past every tab gives the
            // last tab.
            double curOffset = 0;
            foreach (var ti in tab_items)
            {
                if (curOffset + ti.ActualWidth >= offset)
                    return ti;

                curOffset += ti.ActualWidth;
            }

            return tab_items.LastOrDefault();
        }

        private void ScrollToItem(TabItem si)
        {
            // These are the realized tabs that come before si, found by stopping at si. Their
            // summed width is si's left edge in panel coordinates.
            var items =
            (from item in tab_control.Items.Cast<object>()
             select this.tab_control.ItemContainerGenerator.ContainerFromItem(item) as TabItem)
                .Where(ti => ti != null)
                .TakeWhile(ti => ti != si)
                .ToList();

            var itemsWidth = items.Sum(ti => ti.ActualWidth);

            // When si's right edge is past the viewport's right edge, the view is scrolled so that
            // edge lines up. For example, with a left edge of 300, width 100 and viewport 250, the
            // target is 150, plus the panel margins when no tab up to si is selected, minus 3, and
            // clamped at 0.
            if (itemsWidth + si.ActualWidth > scroll_viewer_tabs.HorizontalOffset + scroll_viewer_tabs.ViewportWidth)
            {
                var delta = itemsWidth + si.ActualWidth - scroll_viewer_tabs.ViewportWidth;
                var offsetMargin =
                    items.Any(ti => ti.IsSelected) || si.IsSelected ? 0 : tab_panel.Margin.Left + tab_panel.Margin.Right;
                delta += offsetMargin - 3;
                delta = delta < 0 ? 0 : delta;
                scroll_viewer_tabs.ScrollToHorizontalOffset(delta);
                return;
            }

            // When si starts left of the current offset, the view is scrolled to its left edge.
            // The scroll viewer's margins are taken off when a tab before si is selected.
            if (itemsWidth < scroll_viewer_tabs.HorizontalOffset)
            {
                var delta = itemsWidth;
                var offsetMargin =
                    items.Any(ti => ti.IsSelected) ? scroll_viewer_tabs.Margin.Left + scroll_viewer_tabs.Margin.Right : 0;
                delta -= offsetMargin;
                scroll_viewer_tabs.ScrollToHorizontalOffset(delta);
            }
        }

        private void ScrollToSelectedItem()
        {
            var item = tab_control.SelectedItem;
            var si = this.tab_control.ItemContainerGenerator.ContainerFromItem(item) as TabItem;

            if (si == null || scroll_viewer_tabs == null)
                return;

            // A container with no width that has not loaded yet cannot be measured, so scrolling
            // is retried once it loads.
            if (si.ActualWidth == 0 && !si.IsLoaded)
            {
                si.Loaded += (s, e) =>
                {
                    ScrollToSelectedItem();
                };

                return;
            }

            ScrollToItem(si);
        }

        private void button_add_group_Click(object sender, RoutedEventArgs e)
        {
            // New groups are only numbered below 10, so the count check and the number check below
            // together limit the strip to ten groups.
            if (LeftPanelMainArrows.ItemsStore.groups.Count > 10)
                return;

            // 2. create new ItemGroups by default
            var new_group = new ItemGroup();
            // The number is raised from the new group's initial value until no existing group uses
            // it. For example, with groups 1 and 2 present and a start of 0, it tries 1 and 2,
            // then stops at 3.
            do
            {
                new_group.number++;
                if (LeftPanelMainArrows.ItemsStore.groups.FirstOrDefault(g => g.number == new_group.number) == null)
                    break;
            } while (new_group.number <= 10);
            // When every number below 10 is taken, the loop ends at 10 or more and nothing is
            // added.
            if (new_group.number >= 10)
                return;

            // Each free number from 0 to 9 gets a fixed default name, and any other number gets
            // "New group".
            switch (new_group.number)
            {
                case 0:
                    new_group.name = "INBOX";
                    break;
                case 1:
                    new_group.name = "公共";
                    break;
                case 2:
                    new_group.name = "毎日";
                    break;
                case 3:
                    new_group.name = "毎週";
                    break;
                case 4:
                    new_group.name = "毎月";
                    break;
                case 5:
                    new_group.name = "毎年";
                    break;
                case 6:
                    new_group.name = "1月";
                    break;
                case 7:
                    new_group.name = "3月";
                    break;
                case 8:
                    new_group.name = "7月";
                    break;
                case 9:
                    new_group.name = "10月";
                    break;
                default:
                    new_group.name = "New group";
                    break;
            }

            LeftPanelMainArrows.ItemsStore.groups.Add(new_group);
        }

        private void button_group_menu_Click(object sender, RoutedEventArgs e)
        {
            // Making the button the placement target sends the menu's rename action down its
            // Button branch, so the selected tab is renamed. The menu opens above the button.
            button_group_menu.ContextMenu.PlacementTarget = button_group_menu;
            button_group_menu.ContextMenu.Placement = PlacementMode.Top;
            button_group_menu.ContextMenu.IsOpen = true;
        }

    }
}
