/*
 * The items of the selected group, in processing order: each source followed by its filters,
 * each parser followed by its fields, then the actions. A click opens the item's tab; the row menus
 * add the items that hang below a row, fold a source's filters or a parser's fields away, and
 * delete. Links between the rows (which item takes emails or output from which) are drawn as
 * arrows to the left of the rows, each in a lane of its own; the list is rebuilt whenever the
 * store's lists or the group change.
 */
using EmailParserUI.ApiClient;
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Fields;
using EmailParserUI.ApiClient.Model.Filters;
using EmailParserUI.ApiClient.Model.Parsers;
using EmailParserUI.ApiClient.Model.Sources;
using EmailParserUI.InternalServices;
using EmailParserUI.LeftPanel.Arrows;
using EmailParserUI.LeftPanelMainArrows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Action = EmailParserUI.ApiClient.Model.Actions.Action;

namespace EmailParserUI.LeftPanel
{
    public partial class ItemsList : UserControl
    {
        /// <summary>
        /// Passed to GetPositionOfItem and GetPositionOfDefaultField to pick the upper or lower
        /// point on a row's left edge.
        /// </summary>
        public enum ItemAttachPointType
        {
            LeftTop,
            LeftDown,
        }

        /// <summary>
        /// Left margin that sets filters and fields in under their source or parser.
        /// </summary>
        private const double INDENT = 15;

        /// <summary>
        /// Stays -1 until ShowGroup is called, and InGroup compares every item's group number
        /// against it.
        /// </summary>
        private int selected_group = -1;
        /// <summary>
        /// Remembered so that Rebuild can underline the same item again on the newly created rows.
        /// </summary>
        private Item underlined_item;
        /// <summary>
        /// Cleared and refilled on each Rebuild and read by UnderlineItem and GetPositionOfItem, so
        /// a filter or field that is folded away has no entry and no position.
        /// </summary>
        private readonly Dictionary<int, Border> rows_by_item_id = new Dictionary<int, Border>();
        /// <summary>
        /// The arrows drawn in the last pass, kept so that selecting one can recolour all of them.
        /// </summary>
        private readonly List<Arrow> arrows = new List<Arrow>();

        public ItemsList()
        {
            InitializeComponent();
            ItemsStore.SourcesFiltersParsersFieldsOrActionsListHaveChanged += (s, e) => Rebuild();
            // Arrow positions come from laid-out rows, so drawing after a resize or a change of
            // visibility waits at Loaded priority, after layout and render have finished.
            SizeChanged += (s, e) => Dispatcher.InvokeAsync(DrawArrows, DispatcherPriority.Loaded);
            IsVisibleChanged += (s, e) => Dispatcher.InvokeAsync(DrawArrows, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Looked up on each use; it is null while the control is in no MainWindow.
        /// </summary>
        private MainWindow main_window => Window.GetWindow(this) as MainWindow;

        public void ShowGroup(int group_number)
        {
            selected_group = group_number;
            Rebuild();
        }

        /// <summary>
        /// Recreates every header and row from the store, keeping the order of the store's lists.
        /// It ends by restoring the underline and scheduling the arrows, which need the new rows to
        /// be laid out first.
        /// </summary>
        public void Rebuild()
        {
            // Both are cleared together so that no old row stays reachable for underlining or
            // arrow positions.
            stackpanel_items.Children.Clear();
            rows_by_item_id.Clear();

            // A new item gets its id from the client before its tab opens, and the tab receives
            // the selected group.
            AddHeader("Email sources", "Add email source", () => main_window.tab_manager.ShowTabNewSource(Proxy.client.GetNewId(), selected_group));
            foreach (Source source in ItemsStore.sources.Where(InGroup))
            {
                AddRow(source, 0);
                // A folded source keeps its own row; only its filters are left out, so links that
                // end at those filters find no row.
                if (CollapsedFiltersAndFieldsLists.IsCollapsedItem(source.id)) continue;
                // A filter is shown only under its own source, and only if the filter is in the
                // selected group as well.
                foreach (Filter filter in ItemsStore.filters.Where(f => f.filters_email_from_the_email_source_id == source.id && InGroup(f)))
                {
                    AddRow(filter, INDENT);
                }
            }

            AddHeader("Parsers", "Add parser", () => main_window.tab_manager.ShowTabNewParser(Proxy.client.GetNewId(), selected_group));
            foreach (Parser parser in ItemsStore.parsers.Where(InGroup))
            {
                AddRow(parser, 0);
                if (CollapsedFiltersAndFieldsLists.IsCollapsedItem(parser.id)) continue;
                // Fields follow the same rule: they appear under their parser and must be in the
                // selected group too.
                foreach (Field field in ItemsStore.fields.Where(f => f.belongs_to_the_parser_id == parser.id && InGroup(f)))
                {
                    AddRow(field, INDENT);
                }
            }

            AddHeader("Actions", "Add action", () => main_window.tab_manager.ShowTabNewAction(Proxy.client.GetNewId(), selected_group));
            foreach (Action action in ItemsStore.actions.Where(InGroup))
            {
                AddRow(action, 0);
            }

            // Re-applies the remembered underline, since the old rows it was on are gone.
            UnderlineItem(underlined_item);
            Dispatcher.InvokeAsync(DrawArrows, DispatcherPriority.Loaded);
        }

        private bool InGroup(Item item) => item.group_number == selected_group;

        /// <summary>
        /// The button is added before the title, so the title, as the DockPanel's last child, fills
        /// the remaining width.
        /// </summary>
        private void AddHeader(string title, string add_tooltip, System.Action add)
        {
            var header = new DockPanel { Margin = new Thickness(0, 10, 0, 4) };
            var button_add = new Button { Content = "+", ToolTip = add_tooltip, Width = 20 };
            // Through Run, an exception from the add action is shown in a message box instead of
            // escaping.
            button_add.Click += (s, e) => Run(add);
            DockPanel.SetDock(button_add, Dock.Right);
            header.Children.Add(button_add);
            header.Children.Add(new TextBlock { Text = title, FontWeight = FontWeights.Bold });
            stackpanel_items.Children.Add(header);
        }

        private void AddRow(Item item, double indent)
        {
            // The grey colour for a disabled item is fixed when the row is built.
            var text = new TextBlock { Text = ItemsStore.GetItemName(item), Padding = new Thickness(4), Foreground = item.enabled ? Brushes.Black : Brushes.Gray };
            // Tag holds the item, so UnderlineItem can match rows against an item by id.
            var row = new Border
            {
                Child = text,
                Tag = item,
                Margin = new Thickness(indent, 2, 0, 2),
                BorderBrush = Brushes.LightGray,
                BorderThickness = new Thickness(1),
                Background = Brushes.White,
                Cursor = System.Windows.Input.Cursors.Hand,
                ContextMenu = new ContextMenu(),
            };
            // Unlike the menu entries, this click does not go through Run.
            row.MouseLeftButtonUp += (s, e) => main_window.tab_manager.ShowTabEditItem(item as object);

            // Only sources and parsers get an add entry and a fold entry; every row gets Enable or
            // Disable and Delete.
            if (item is Source source)
            {
                AddMenuItem(row, "Add filter", () => main_window.tab_manager.ShowTabNewFilter(Proxy.client.GetNewId(), source, selected_group));
                AddCollapseMenuItem(row, item.id, "filters");
            }
            else if (item is Parser parser)
            {
                AddMenuItem(row, "Add field", () => main_window.tab_manager.ShowTabNewField(Proxy.client.GetNewId(), parser, selected_group));
                AddCollapseMenuItem(row, item.id, "fields");
            }
            // The label is chosen when the row is built, and this action flips the flag without
            // calling Rebuild.
            AddMenuItem(row, item.enabled ? "Disable" : "Enable", () => item.enabled = !item.enabled);
            AddMenuItem(row, "Delete", () => Delete(item));

            // Keyed by id, so a later row with the same id takes the earlier one's place in the
            // map.
            rows_by_item_id[item.id] = row;
            stackpanel_items.Children.Add(row);
        }

        private void AddMenuItem(Border row, string header, System.Action click)
        {
            var menu_item = new MenuItem { Header = header };
            menu_item.Click += (s, e) => Run(click);
            row.ContextMenu.Items.Add(menu_item);
        }

        /// <summary>
        /// The folded state is read when the menu is built and the action writes the opposite, so
        /// each click toggles it. Rebuild then creates fresh menus that carry the new label.
        /// </summary>
        private void AddCollapseMenuItem(Border row, int item_id, string what)
        {
            bool is_collapsed = CollapsedFiltersAndFieldsLists.IsCollapsedItem(item_id);
            AddMenuItem(row, (is_collapsed ? "Show " : "Hide ") + what, () =>
            {
                CollapsedFiltersAndFieldsLists.SetCollapsed(item_id, !is_collapsed);
                Rebuild();
            });
        }

        /// <summary>
        /// Any exception is reported by its message only, and the list is left as it was.
        /// </summary>
        private void Run(System.Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "EmailParser");
            }
        }

        /// <summary>
        /// Removes the item, with the filters of a source and the fields of a parser, after the
        /// user confirms.
        /// </summary>
        private void Delete(Item item)
        {
            // Any answer other than Yes leaves the store untouched.
            if (MessageBox.Show("Delete '" + ItemsStore.GetItemName(item) + "'?", "EmailParser", MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;

            // The tab manager closes the tabs of what leaves the store.
            switch (item)
            {
                case Source source:
                    // The matches are copied with ToList before the removals start, so removing
                    // does not change the collection the query is still reading. Filters of the
                    // source in every group are removed, not only the ones on show.
                    foreach (Filter f in ItemsStore.filters.Where(f => f.filters_email_from_the_email_source_id == source.id).ToList()) ItemsStore.filters.Remove(f);
                    ItemsStore.sources.Remove(source);
                    break;
                case Filter filter:
                    ItemsStore.filters.Remove(filter);
                    break;
                case Parser parser:
                    // The parser's fields are removed the same way, across all groups.
                    foreach (Field f in ItemsStore.fields.Where(f => f.belongs_to_the_parser_id == parser.id).ToList()) ItemsStore.fields.Remove(f);
                    ItemsStore.parsers.Remove(parser);
                    break;
                case Field field:
                    ItemsStore.fields.Remove(field);
                    break;
                case Action action:
                    ItemsStore.actions.Remove(action);
                    break;
            }
        }

        /// <summary>
        /// Rows are matched by id rather than by reference, so an item object that was replaced in
        /// the store still finds its row; passing null clears every underline.
        /// </summary>
        public void UnderlineItem(Item item)
        {
            underlined_item = item;
            foreach (Border row in rows_by_item_id.Values)
            {
                (row.Child as TextBlock).TextDecorations = (item != null && (row.Tag as Item).id == item.id) ? TextDecorations.Underline : null;
            }
        }

        /// <summary>
        /// The left edge of the item's row, a third of the way down (LeftTop, where arrows come
        /// in) or two thirds down (LeftDown, where arrows leave), in the list's coordinates. An
        /// item that has no row gives (0,0), which the arrows read as "no position".
        /// </summary>
        public Point GetPositionOfItem(int item_id, ItemsList items_list, ItemAttachPointType attach_point)
        {
            // A folded child has no entry, and a row of a hidden list is not visible; both cases
            // give (0,0).
            if (!items_list.rows_by_item_id.TryGetValue(item_id, out Border row) || !row.IsVisible) return new Point(0, 0);

            // For a row 30 high, LeftTop gives y 10 and LeftDown gives y 20.
            double y = attach_point == ItemAttachPointType.LeftTop ? row.ActualHeight / 3 : row.ActualHeight * 2 / 3;
            // The translation adds the row's place in the list and its indent margin, so an
            // indented filter gets x 15.
            return row.TranslatePoint(new Point(0, y), items_list.stackpanel_items);
        }

        /// <summary>
        /// The list shows no default email fields, so none has a position.
        /// </summary>
        public Point GetPositionOfDefaultField(DefaultField default_field, ItemsList items_list, ItemAttachPointType attach_point)
        {
            return new Point(0, 0);
        }

        /// <summary>
        /// Collects links across every group from the references stored on the items. Parsers and
        /// actions that have no origin get an incoming stub, and sources, filters and parsers that
        /// feed nothing get an outgoing stub.
        /// </summary>
        private List<LinkBetweenItems> GetLinks()
        {
            var links = new List<LinkBetweenItems>();

            void Link(Item origin, Item destination, LinkType link_type)
            {
                links.Add(new LinkBetweenItems
                {
                    origin_id = origin.id,
                    destination_id = destination.id,
                    link_type = link_type,
                    origin_item_group = origin.group_number,
                    destination_item_group = destination.group_number,
                });
            }

            // A stub link has the same item at both ends.
            void Unused(Item item, LinkType link_type)
            {
                links.Add(new LinkBetweenItems
                {
                    origin_id = item.id,
                    destination_id = item.id,
                    link_type = link_type,
                    origin_item_group = item.group_number,
                    destination_item_group = item.group_number,
                });
            }

            foreach (Filter filter in ItemsStore.filters)
            {
                // A filter lists the filters it takes from, and each listed filter becomes the
                // origin. A null list counts as empty, and ids that are not filters are skipped.
                foreach (int id in filter.ids_of_additional_filters ?? Enumerable.Empty<int>())
                {
                    if (ItemsStore.GetItemLocal(id) is Filter other) Link(other, filter, LinkType.BetweenFilters);
                }
            }
            foreach (Parser parser in ItemsStore.parsers)
            {
                // The sign is dropped before the lookup, so -5 and 5 both mean item 5. An origin
                // that is neither a source nor a filter, such as a missing item, gives the parser
                // an incoming stub instead.
                Item origin = ItemsStore.GetItemLocal(Math.Abs(parser.applied_to_emails_from_emailsource_or_filter_id));
                if (origin is Source) Link(origin, parser, LinkType.BetweenSourceAndParser);
                else if (origin is Filter) Link(origin, parser, LinkType.BetweenFilterAndParser);
                else Unused(parser, LinkType.UnusedLinkPointIncomingArrow);

                var parser_fields = ItemsStore.fields.Where(f => f.belongs_to_the_parser_id == parser.id).ToList();
                foreach (Field field in parser_fields)
                {
                    // A field is fed by another field of the same parser whose name equals its
                    // get_field_from; the first such field wins, and a field never links to
                    // itself.
                    Field from = parser_fields.FirstOrDefault(f => f != field && f.name == field.get_field_from);
                    if (from != null) Link(from, field, LinkType.BetweenNormalFields);
                }
            }
            foreach (Action action in ItemsStore.actions)
            {
                // The sign is dropped here as well, and any other kind of origin, or none, gives
                // the action an incoming stub.
                Item origin = ItemsStore.GetItemLocal(Math.Abs(action.apply_to_output_from_id));
                if (origin is Source) Link(origin, action, LinkType.BetweenSourceAndAction);
                else if (origin is Filter) Link(origin, action, LinkType.BetweenFilterAndAction);
                else if (origin is Parser) Link(origin, action, LinkType.BetweenParserAndAction);
                else if (origin is Action) Link(origin, action, LinkType.BetweenActions);
                else Unused(action, LinkType.UnusedLinkPointIncomingArrow);
            }
            // This pass runs last because it searches the finished list. Actions never get an
            // outgoing stub, and fields are not checked at all.
            foreach (Item item in ItemsStore.sources.Cast<Item>().Concat(ItemsStore.filters).Concat(ItemsStore.parsers))
            {
                if (!links.Any(l => !l.IsOfUnusedLinkPoints() && l.origin_id == item.id)) Unused(item, LinkType.UnusedLinkPointOutgoingArrow);
            }
            return links;
        }

        /// <summary>
        /// Removes a link by clearing the reference that makes it.
        /// </summary>
        private void DeleteLink(LinkBetweenItems link)
        {
            // The link is stored on its destination, so the destination's type decides which
            // reference is cleared.
            Item destination = ItemsStore.GetItemLocal(link.destination_id);
            switch (destination)
            {
                case Parser parser:
                    parser.applied_to_emails_from_emailsource_or_filter_id = 0;
                    break;
                case Action action:
                    action.apply_to_output_from_id = 0;
                    break;
                case Filter filter:
                    // Only the origin's id is taken out of the filter's list; its other entries
                    // stay.
                    filter.ids_of_additional_filters.Remove(link.origin_id);
                    break;
                case Field field:
                    field.get_field_from = "";
                    break;
            }
        }

        /// <summary>
        /// Recreates every arrow from GetLinks on each call. One UsedLanesManager is shared by all
        /// arrows of a pass, so lanes taken by earlier arrows are known to later ones, and every
        /// lane is free again on the next call.
        /// </summary>
        private void DrawArrows()
        {
            canvas_arrows.Children.Clear();
            arrows.Clear();

            var used_lanes_manager = new UsedLanesManager();
            double occupied = 0;
            foreach (LinkBetweenItems link in GetLinks())
            {
                var arrow = new Arrow(link, this, selected_group) { panel_width = column_arrows.ActualWidth };
                arrow.CalculatePoints(used_lanes_manager);
                arrow.Selected += (s, e) =>
                {
                    // Selecting an arrow colours it blue and every other arrow grey.
                    foreach (Arrow a in arrows) a.ArrowColor = a == arrow ? Brushes.DodgerBlue : Brushes.Gray;
                };
                // Each pass of the loop captures its own link, so each arrow deletes only the link
                // it draws.
                arrow.Deleted += (s, e) => DeleteLink(link);
                arrows.Add(arrow);
                canvas_arrows.Children.Add(arrow);
                occupied = Math.Max(occupied, arrow.GetArrowOccupedHorizontalSpace());
            }
            // The column is the widest arrow plus 10, but never under 60; arrows reaching 35 give
            // 60, and one reaching 80 gives 90.
            column_arrows.Width = new GridLength(Math.Max(60, occupied + 10));
        }
    }
}
