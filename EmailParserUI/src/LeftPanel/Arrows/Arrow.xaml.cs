/*
 * Draws one connection between two pipeline items, either as a short horizontal line or as a
 * bracket-shaped route with a vertical leg, by writing coordinates into dependency properties that
 * the control's visuals read. The constructor stores the link, the item list used to measure
 * positions and the group currently shown. It also wires selection, adds a delete menu for real
 * links and builds the tooltip once. CalculatePoints then picks one of three layouts from the
 * link: a stub for an unused link point, a line running to the panel edge for cross-group links,
 * or a vertical route whose x comes from a lane handed out by the shared UsedLanesManager. Each
 * layout shows exactly one of the two paths, and the public position fields keep the last computed
 * values between calls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Actions;
using EmailParserUI.ApiClient.Model.Fields;
using EmailParserUI.ApiClient.Model.Filters;
using EmailParserUI.ApiClient.Model.Parsers;
using EmailParserUI.ApiClient.Model.Sources;
using EmailParserUI.InternalServices;
using EmailParserUI.LeftPanelMainArrows;
using Action = EmailParserUI.ApiClient.Model.Actions.Action;

namespace EmailParserUI.LeftPanel.Arrows
{
    public partial class Arrow : ContentControl
    {
        /// <summary>
        /// Geometry points, all defaulting to (0,0). The vertical layout fills Start, Intermediate1
        /// to 4 and End, while the horizontal layouts fill only Start and End. ArrowCap0 to 3 hold
        /// the arrowhead points in every layout.
        /// </summary>
        public static readonly DependencyProperty StartProperty = DependencyProperty.Register("Start", typeof(Point), typeof(Arrow), new FrameworkPropertyMetadata(new Point(0, 0)));
        public static readonly DependencyProperty Intermediate1Property = DependencyProperty.Register("Intermediate1", typeof(Point), typeof(Arrow), new FrameworkPropertyMetadata(new Point(0, 0)));
        public static readonly DependencyProperty Intermediate2Property = DependencyProperty.Register("Intermediate2", typeof(Point), typeof(Arrow), new FrameworkPropertyMetadata(new Point(0, 0)));
        public static readonly DependencyProperty Intermediate3Property = DependencyProperty.Register("Intermediate3", typeof(Point), typeof(Arrow), new FrameworkPropertyMetadata(new Point(0, 0)));
        public static readonly DependencyProperty Intermediate4Property = DependencyProperty.Register("Intermediate4", typeof(Point), typeof(Arrow), new FrameworkPropertyMetadata(new Point(0, 0)));
        public static readonly DependencyProperty EndProperty = DependencyProperty.Register("End", typeof(Point), typeof(Arrow), new FrameworkPropertyMetadata(new Point(0, 0)));
        public static readonly DependencyProperty ArrowCap0Property = DependencyProperty.Register("ArrowCap0", typeof(Point), typeof(Arrow), new FrameworkPropertyMetadata(new Point(0, 0)));
        public static readonly DependencyProperty ArrowCap1Property = DependencyProperty.Register("ArrowCap1", typeof(Point), typeof(Arrow), new FrameworkPropertyMetadata(new Point(0, 0)));
        public static readonly DependencyProperty ArrowCap2Property = DependencyProperty.Register("ArrowCap2", typeof(Point), typeof(Arrow), new FrameworkPropertyMetadata(new Point(0, 0)));
        public static readonly DependencyProperty ArrowCap3Property = DependencyProperty.Register("ArrowCap3", typeof(Point), typeof(Arrow), new FrameworkPropertyMetadata(new Point(0, 0)));

        /// <summary>
        /// Defaults to false and is not changed anywhere in this class.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(Arrow), new FrameworkPropertyMetadata(false));
        /// <summary>
        /// Registered with no default value; the constructor assigns gray.
        /// </summary>
        public static readonly DependencyProperty ArrowColorProperty = DependencyProperty.Register("ArrowColor", typeof(Brush), typeof(Arrow));
        public static readonly DependencyProperty TooltipTextProperty = DependencyProperty.Register("TooltipText", typeof(string), typeof(Arrow), new FrameworkPropertyMetadata(""));
        /// <summary>
        /// Both paths start collapsed, and every layout that draws makes exactly one of them
        /// Visible. A link that fails a check returns early, so it keeps whatever was shown before,
        /// which is nothing for a new arrow.
        /// </summary>
        public static readonly DependencyProperty HorizontalArrowPathVisibilityProperty = DependencyProperty.Register("HorizontalArrowPathVisibility", typeof(Visibility), typeof(Arrow), new FrameworkPropertyMetadata(Visibility.Collapsed));
        public static readonly DependencyProperty VerticalArrowPathVisibilityProperty = DependencyProperty.Register("VerticalArrowPathVisibility", typeof(Visibility), typeof(Arrow), new FrameworkPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Selected is raised by any mouse button press on the control. Deleted is raised by the
        /// context menu entry.
        /// </summary>
        public event EventHandler Selected;
        public event EventHandler Deleted;

        /// <summary>
        /// Last computed geometry. The vertical layout swaps the y values so that start_y_position
        /// ends up as the smaller one. The offsets are assigned only on some branches, so a branch
        /// that does not set one reuses the previous value, or 0 for a fresh arrow. panel_width is
        /// only read here, as the far x of the cross-group line, so the caller must set it before
        /// calculating.
        /// </summary>
        public double start_y_position, end_y_position, horizontal_offset_start, horizontal_offset_vertical_part, horizontal_offset_end, panel_width;
        public LinkBetweenItems link_data;

        /// <summary>
        /// items_list_control supplies item attach points. selected_ep_items_group decides which
        /// end of a link is local and whether names in the tooltip get a group suffix.
        /// </summary>
        private ItemsList items_list_control;
        private int selected_ep_items_group;

        public Brush ArrowColor
        {
            get => (Brush)GetValue(ArrowColorProperty);
            set => SetValue(ArrowColorProperty, value);
        }

        public string TooltipText
        {
            get => (string)GetValue(TooltipTextProperty);
            set => SetValue(TooltipTextProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }
        
        /// <summary>
        /// Leaves link_data null, so CalculatePoints(UsedLanesManager) returns at once; only the
        /// overload with explicit coordinates draws such an arrow.
        /// </summary>
        public Arrow()
        {
            InitializeComponent();
        }

        public Arrow(LinkBetweenItems corresponding_link, ItemsList items_list_control, int selected_ep_items_group)
        {
            InitializeComponent();

            // The handler is attached to this control, so the sender passed on by Selected is the
            // arrow itself.
            MouseDown += new MouseButtonEventHandler(Transparent_arrow_MouseDown);

            // Stubs for unused link points get no context menu and cannot be deleted from the
            // arrow.
            if (!corresponding_link.IsOfUnusedLinkPoints())
            {
                ContextMenu = new ContextMenu();

                // Add returns the index of the new entry, which is used to fetch it back and hook
                // up Click.
                int i = ContextMenu.Items.Add(new MenuItem { Header = "Delete connection" });
                (ContextMenu.Items[i] as MenuItem).Click += new RoutedEventHandler(Arrow_ContextMenuDeleteLink_Click);
            }

            link_data = corresponding_link;
            this.items_list_control = items_list_control;
            this.selected_ep_items_group = selected_ep_items_group;

            ArrowColor = Brushes.Gray;

            SetValue(VerticalArrowPathVisibilityProperty, Visibility.Collapsed);
            SetValue(HorizontalArrowPathVisibilityProperty, Visibility.Collapsed);

            // The text is computed once here. Later changes to item or group names do not reach an
            // existing arrow's tooltip.
            ToolTip = GetToolTipText(link_data);
        }

        private void Arrow_ContextMenuDeleteLink_Click(object sender, RoutedEventArgs e)
        {
            // The sender is the MenuItem, not the arrow, so a subscriber that needs the arrow must
            // hold its own reference to it.
            Deleted?.Invoke(sender, e);
        }

        private void Transparent_arrow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Selected?.Invoke(sender, e);
        }

        /// <summary>
        /// Returns the x the arrow reaches. For the vertical path this is the x of the vertical leg
        /// (lane*20+20 for lane-routed arrows, e.g. 60 for lane 2). For the horizontal path it is
        /// End.X (panel_width or horizontal_offset_end + 15). It returns 0 when neither path is
        /// visible or reading fails.
        /// </summary>
        public double GetArrowOccupedHorizontalSpace()
        {
            try
            {
                if ((Visibility)GetValue(VerticalArrowPathVisibilityProperty) == Visibility.Visible)
                {
                    return ((Point)GetValue(Intermediate3Property)).X;
                }
                else if ((Visibility)GetValue(HorizontalArrowPathVisibilityProperty) == Visibility.Visible)
                {
                    return ((Point)GetValue(EndProperty)).X;
                }

                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Chooses the layout. Unused link points are checked first, then cross-group links, and
        /// everything else is routed vertically. Any exception is swallowed, leaving the previous
        /// geometry in place.
        /// </summary>
        public void CalculatePoints(UsedLanesManager used_lanes_manager)
        {
            try
            {
                if (link_data == null) return;

                if (link_data.IsOfUnusedLinkPoints())
                {
                    CalculatePointsArrowUnusedLink();
                }
                else if (link_data.GoesAcrossGroups())
                {
                    CalculatePointsArrowAcrossGroups();
                }
                else
                {
                    CalculatePointsArrowVertical(used_lanes_manager);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Draws a straight line from the local item to x = panel_width. The arrowhead sits at the
        /// item end when the destination is local (the link comes in) and at the panel edge when
        /// the origin is local (the link goes out).
        /// </summary>
        private void CalculatePointsArrowAcrossGroups()
        {
            // When both ends belong to the shown group there is nothing to draw across groups.
            if (link_data.origin_item_group == link_data.destination_item_group && link_data.origin_item_group == selected_ep_items_group)
            {
                return;
            }
            if (link_data.link_type == LinkType.BetweenNormalFields || link_data.link_type == LinkType.BetweenDefaultFieldAndNormalField)
            {
                // These arrows shouldn't exist
                return;
            }
            // Both ends must exist in the store, even though only one of them gets positioned.
            if (!ItemsStore.dict_item_by_id.ContainsKey(link_data.origin_id) || !ItemsStore.dict_item_by_id.ContainsKey(link_data.destination_id))
            {
                return;
            }
            Point item_horizontal_point;
            // A local origin attaches at its bottom-left and a local destination at its top-left.
            // If neither end is in the shown group, nothing is drawn.
            if (link_data.origin_item_group == selected_ep_items_group)
            {
                item_horizontal_point = items_list_control.GetPositionOfItem(link_data.origin_id, items_list_control, ItemsList.ItemAttachPointType.LeftDown);
            }
            else if (link_data.destination_item_group == selected_ep_items_group)
            {
                item_horizontal_point = items_list_control.GetPositionOfItem(link_data.destination_id, items_list_control, ItemsList.ItemAttachPointType.LeftTop);
            }
            else
            {
                return;
            }

            // A zero Y is treated as "no position", so the method returns before touching any
            // property.
            if (item_horizontal_point.Y == 0) return;

            start_y_position = item_horizontal_point.Y;
            end_y_position = item_horizontal_point.Y;

            double origin_sub_offset;

            // Only links from a filter to an action or parser shift the start: -15 when the
            // filter's source is expanded, 0 when it is collapsed. For these kinds, an origin that
            // is not a Filter stops the drawing.
            if (link_data.link_type == LinkType.BetweenFilterAndAction || link_data.link_type == LinkType.BetweenFilterAndParser)
            {
                Item origin = ItemsStore.dict_item_by_id[link_data.origin_id];
                if (!(origin is Filter))
                {
                    return;
                }
                if (CollapsedFiltersAndFieldsLists.IsCollapsedItem((origin as Filter).filters_email_from_the_email_source_id))
                {
                    origin_sub_offset = 0;
                }
                else
                {
                    origin_sub_offset = -15;
                }
            }
            else
            {
                origin_sub_offset = 0;
            }

            // Example: with panel_width 200, y 120 and an expanded filter origin, the line runs
            // from (-15,120) to (200,120).
            SetValue(VerticalArrowPathVisibilityProperty, Visibility.Collapsed);
            SetValue(HorizontalArrowPathVisibilityProperty, Visibility.Visible);
            SetValue(StartProperty, new Point(origin_sub_offset, start_y_position));
            SetValue(EndProperty, new Point(panel_width, start_y_position));

            // For an incoming link the tip is at the line start and the wings are 5 to the right
            // and 2 above and below: (-15,120), (-10,118), (-10,120), (-10,122). Otherwise the tip
            // is at (200,120) and the wings are at x 195.
            if (link_data.destination_item_group == selected_ep_items_group)
            {
                Point cap0 = new Point(origin_sub_offset, start_y_position);
                Point cap1 = new Point(origin_sub_offset + 5, start_y_position - 2);
                Point cap2 = new Point(origin_sub_offset + 5, start_y_position);
                Point cap3 = new Point(origin_sub_offset + 5, start_y_position + 2);

                SetValue(ArrowCap0Property, cap0);
                SetValue(ArrowCap1Property, cap1);
                SetValue(ArrowCap2Property, cap2);
                SetValue(ArrowCap3Property, cap3);
            }
            else
            {
                Point cap0 = new Point(panel_width, start_y_position);
                Point cap1 = new Point(panel_width - 5, start_y_position - 2);
                Point cap2 = new Point(panel_width - 5, start_y_position);
                Point cap3 = new Point(panel_width - 5, start_y_position + 2);

                SetValue(ArrowCap0Property, cap0);
                SetValue(ArrowCap1Property, cap1);
                SetValue(ArrowCap2Property, cap2);
                SetValue(ArrowCap3Property, cap3);
            }
        }

        /// <summary>
        /// Draws a 15-unit stub for a link with only one real item: at the destination's top-left
        /// for incoming stubs and at the origin's bottom-left for outgoing ones. The stub is drawn
        /// only when that item is in the shown group.
        /// </summary>
        private void CalculatePointsArrowUnusedLink()
        {
            if (link_data.link_type != LinkType.UnusedLinkPointIncomingArrow && link_data.link_type != LinkType.UnusedLinkPointOutgoingArrow)
            {
                return;
            }
            if (link_data.link_type == LinkType.UnusedLinkPointOutgoingArrow && link_data.origin_item_group != selected_ep_items_group)
            {
                return;
            }
            if (link_data.link_type == LinkType.UnusedLinkPointIncomingArrow && link_data.destination_item_group != selected_ep_items_group)
            {
                return;
            }

            // Selects the item at the real end of the stub.
            int item_id;
            if (link_data.link_type == LinkType.UnusedLinkPointIncomingArrow)
            {
                item_id = link_data.destination_id;
            }
            else if (link_data.link_type == LinkType.UnusedLinkPointOutgoingArrow)
            {
                item_id = link_data.origin_id;
            }
            else return;

            if (!ItemsStore.dict_item_by_id.ContainsKey(item_id)) return;

            Item main_item = ItemsStore.dict_item_by_id[item_id];

            // A filter is collapsed
            if (main_item is Filter && CollapsedFiltersAndFieldsLists.IsCollapsedItem((main_item as Filter).filters_email_from_the_email_source_id))
            {
                return;
            }

            // A source is collapsed, do not draw an horizontal
            // line to avoid confusion with the item having
            // no links or other items connected to it
            if (main_item is Source && CollapsedFiltersAndFieldsLists.IsCollapsedItem((main_item as Source).id))
            {
                // If any filter of the collapsed source has an action or parser attached, the stub
                // is suppressed. Math.Abs makes both output (non-negative) and direct (negative)
                // references match the filter id.
                foreach (Filter f in ItemsStore.filters.Where(f => f.filters_email_from_the_email_source_id == (main_item as Source).id))
                {
                    if (ItemsStore.actions.Count(a => System.Math.Abs(a.apply_to_output_from_id) == f.id) > 0)
                    {
                        return;
                    }
                    if (ItemsStore.parsers.Count(p => System.Math.Abs(p.applied_to_emails_from_emailsource_or_filter_id) == f.id) > 0)
                    {
                        return;
                    }
                }
            }
                
            // The y comes from the same attach points that full links use, so stubs line up with
            // them.
            switch (link_data.link_type)
            {
                case LinkType.UnusedLinkPointIncomingArrow:

                    start_y_position = items_list_control.GetPositionOfItem(link_data.destination_id, items_list_control, ItemsList.ItemAttachPointType.LeftTop).Y;
                    end_y_position = start_y_position;

                    item_id = link_data.destination_id;
                    break;

                case LinkType.UnusedLinkPointOutgoingArrow:

                    start_y_position = items_list_control.GetPositionOfItem(link_data.origin_id, items_list_control, ItemsList.ItemAttachPointType.LeftDown).Y;
                    end_y_position = start_y_position;

                    item_id = link_data.origin_id;
                    break;
            }

            // A zero y means the item has no position, so nothing is drawn.
            if (start_y_position == 0 || !ItemsStore.dict_item_by_id.ContainsKey(item_id))
            {
                return;
            }
            
            Item item = ItemsStore.dict_item_by_id[item_id];

            // Fields and filters get a stub from x -15 to 0; every other item gets one from 0 to
            // 15. The vertical-part offset is set here but this layout does not read it.
            if (item is Field)
            {
                horizontal_offset_start = -15;
                horizontal_offset_vertical_part = 5;
                horizontal_offset_end = -15;
            }
            else if (item is Filter)
            {
                horizontal_offset_start = -15;
                horizontal_offset_vertical_part = 5;
                horizontal_offset_end = -15;
            }
            else
            {
                horizontal_offset_start = 0;
                horizontal_offset_vertical_part = 20;
                horizontal_offset_end = 0;
            }

            // Resets the color to gray in case it was changed after construction.
            ArrowColor = Brushes.Gray;
            SetValue(VerticalArrowPathVisibilityProperty, Visibility.Collapsed);
            SetValue(HorizontalArrowPathVisibilityProperty, Visibility.Visible);
            SetValue(StartProperty, new Point(horizontal_offset_start, start_y_position));
            SetValue(EndProperty, new Point(horizontal_offset_end + 15, start_y_position));

            // For an incoming stub the tip is at horizontal_offset_end and the wings are at +5.
            // For an outgoing stub the tip is at the far end (start + 15) and the wings are at
            // +10. Example: a parser at y 80 with an outgoing stub gets its tip at (15,80) and
            // wings at (10,78), (10,80), (10,82).
            switch (link_data.link_type)
            {
                case LinkType.UnusedLinkPointIncomingArrow:

                    SetValue(ArrowCap0Property, new Point(horizontal_offset_end, start_y_position));
                    SetValue(ArrowCap1Property, new Point(horizontal_offset_end + 5, start_y_position - 2));
                    SetValue(ArrowCap2Property, new Point(horizontal_offset_end + 5, start_y_position));
                    SetValue(ArrowCap3Property, new Point(horizontal_offset_end + 5, start_y_position + 2));
                    break;

                case LinkType.UnusedLinkPointOutgoingArrow:

                    SetValue(ArrowCap0Property, new Point(horizontal_offset_start + 15, start_y_position));
                    SetValue(ArrowCap1Property, new Point(horizontal_offset_start + 15 - 5, start_y_position - 2));
                    SetValue(ArrowCap2Property, new Point(horizontal_offset_start + 15 - 5, start_y_position));
                    SetValue(ArrowCap3Property, new Point(horizontal_offset_start + 15 - 5, start_y_position + 2));
                    break;
            }
        }

        /// <summary>
        /// Routes a link between two positioned items in the shown group as a bracket: horizontal
        /// out, vertical along a lane, horizontal back in.
        /// </summary>
        private void CalculatePointsArrowVertical(UsedLanesManager used_lanes_manager)
        {
            Point item_1_horizontal_point, item_2_horizontal_point;
            Item origin_item = null, destination_item = null;

            // Links from a default field start at the default field's position rather than at a
            // store item. origin_item stays null, so the origin-based offset rules below skip
            // them.
            if (link_data.link_type != LinkType.BetweenDefaultFieldAndNormalField)
            {
                // Normal arrows between two different items (including possibly intragroup arrows)

                if (!ItemsStore.dict_item_by_id.ContainsKey(link_data.origin_id) || !ItemsStore.dict_item_by_id.ContainsKey(link_data.destination_id))
                {
                    return;
                }

                origin_item = ItemsStore.dict_item_by_id[link_data.origin_id];
                destination_item = ItemsStore.dict_item_by_id[link_data.destination_id];

                item_1_horizontal_point = items_list_control.GetPositionOfItem(link_data.origin_id, items_list_control, ItemsList.ItemAttachPointType.LeftDown);
                item_2_horizontal_point = items_list_control.GetPositionOfItem(link_data.destination_id, items_list_control, ItemsList.ItemAttachPointType.LeftTop);
            }
            else
            {
                // Arrows between a source and its must have fields

                if (!ItemsStore.dict_item_by_id.ContainsKey(link_data.destination_id) || !(ItemsStore.dict_item_by_id[link_data.destination_id] is Field))
                {
                    return;
                }

                destination_item = ItemsStore.dict_item_by_id[link_data.destination_id];

                item_1_horizontal_point = items_list_control.GetPositionOfDefaultField(link_data.origin_default_field, items_list_control, ItemsList.ItemAttachPointType.LeftDown);
                item_2_horizontal_point = items_list_control.GetPositionOfItem(link_data.destination_id, items_list_control, ItemsList.ItemAttachPointType.LeftTop);

                horizontal_offset_start = -15;
                horizontal_offset_vertical_part = -15;
            }

            // A filter origin starts at -15 unless its source is collapsed, and a field origin
            // always starts at -15. A filter or field destination ends at -15. In every other case
            // the offsets keep their previous values.
            if (origin_item != null && origin_item is Filter)
            {
                if (!CollapsedFiltersAndFieldsLists.IsCollapsedItem((origin_item as Filter).filters_email_from_the_email_source_id))
                {
                    horizontal_offset_start = -15;
                }
            }
            if (origin_item != null && origin_item is Field)
            {
                horizontal_offset_start = -15;
            }

            if (destination_item != null)
            {
                if (destination_item is Filter || destination_item is Field)
                {
                    horizontal_offset_end = -15;
                }
            }

            if (origin_item != null && destination_item != null && origin_item is Field && destination_item is Field)
            {
                horizontal_offset_vertical_part = -15;
            }
            if (origin_item != null && destination_item != null && origin_item is Filter && destination_item is Filter)
            {
                horizontal_offset_vertical_part = -15;
            }

            // If either item lacks a position, or the two are less than 10 apart vertically, no
            // route is drawn and the old geometry stays.
            if (item_1_horizontal_point.Y == 0 || item_2_horizontal_point.Y == 0)
            {
                return;
            }
            if (System.Math.Abs(item_1_horizontal_point.Y - item_2_horizontal_point.Y) < 10)
            {
                return;
            }

            start_y_position = item_1_horizontal_point.Y;
            end_y_position = item_2_horizontal_point.Y;

            // The shared manager assigns a lane from the y span and the link type. The vertical
            // leg sits at lane*20+20, so lane 0 gives x 20 and lane 1 gives x 40, overriding any
            // vertical-part offset set above.
            int lane = used_lanes_manager.GetLane(start_y_position, end_y_position, link_data.link_type);
            SetValue(VerticalArrowPathVisibilityProperty, Visibility.Visible);
            SetValue(HorizontalArrowPathVisibilityProperty, Visibility.Collapsed);
            horizontal_offset_vertical_part = lane * 20 + 20;

            double extra = 5;
            if (System.Math.Abs(start_y_position - end_y_position) < 10)
            {
                extra = 1;
            }

            // The arrowhead is placed at the destination's y before any swap, with its tip at
            // horizontal_offset_end and its wings 5 to the right and 2 above and below.
            SetValue(ArrowCap0Property, new Point(horizontal_offset_end, end_y_position));
            SetValue(ArrowCap1Property, new Point(horizontal_offset_end + 5, end_y_position - 2));
            SetValue(ArrowCap2Property, new Point(horizontal_offset_end + 5, end_y_position + 2));
            SetValue(ArrowCap3Property, new Point(horizontal_offset_end, end_y_position));

            // Orders the ys so the route is always described top to bottom, and the fields keep
            // that order. Example: origin y 200 and destination y 80 put the cap at y 80, after
            // which start becomes 80 and end becomes 200.
            if (start_y_position > end_y_position)
            {
                double aux = start_y_position;
                start_y_position = end_y_position;
                end_y_position = aux;
            }

            // Example: start x -15, lane 1 (x 40), extra 5, y from 80 to 200 gives Start(-15,80),
            // I1(35,80), I2(40,85), I3(40,195), I4(35,200), End(end x,200). The 5-unit diagonals
            // cut the corners.
            SetValue(StartProperty, new Point(horizontal_offset_start, start_y_position));
            SetValue(Intermediate1Property, new Point(horizontal_offset_vertical_part - extra, start_y_position));
            SetValue(Intermediate2Property, new Point(horizontal_offset_vertical_part, start_y_position + extra));
            SetValue(Intermediate3Property, new Point(horizontal_offset_vertical_part, end_y_position - extra));
            SetValue(Intermediate4Property, new Point(horizontal_offset_vertical_part - extra, end_y_position));
            SetValue(EndProperty, new Point(horizontal_offset_end, end_y_position));
        }

        /// <summary>
        /// Resolves display names first, adding a group suffix when an item lies outside the shown
        /// group, then picks a sentence for the link type. A missing item, an unlisted type or any
        /// exception gives an empty string.
        /// </summary>
        private string GetToolTipText(LinkBetweenItems link_info)
        {
            try
            {
                string item_name_a = "", item_name_b = "";

                Item origin_item = null, destination_item = null;

                switch (link_info.link_type)
                {
                    case LinkType.BetweenDefaultFieldAndNormalField:

                        if (!ItemsStore.dict_item_by_id.ContainsKey(link_info.destination_id))
                        {
                            return "";
                        }

                        destination_item = ItemsStore.dict_item_by_id[link_info.destination_id];

                        item_name_b = ItemsStore.GetItemName(destination_item);
                        // The origin of this link type is a default field, so its own name is used
                        // instead of a store lookup.
                        item_name_a = link_info.origin_default_field.name;

                        break;

                    case LinkType.UnusedLinkPointIncomingArrow:

                        if (!ItemsStore.dict_item_by_id.ContainsKey(link_info.destination_id))
                        {
                            return "";
                        }

                        destination_item = ItemsStore.dict_item_by_id[link_info.destination_id];

                        if (link_info.destination_item_group == selected_ep_items_group)
                        {
                            item_name_b = ItemsStore.GetItemName(destination_item);
                        }
                        else
                        {
                            item_name_b = ItemsStore.GetItemName(destination_item) + " (group '" + ItemsStore.GetGroupName(link_info.destination_item_group) + "')";
                        }

                        break;

                    case LinkType.UnusedLinkPointOutgoingArrow:

                        if (!ItemsStore.dict_item_by_id.ContainsKey(link_info.origin_id))
                        {
                            return "";
                        }

                        origin_item = ItemsStore.dict_item_by_id[link_info.origin_id];

                        if (link_info.origin_item_group == selected_ep_items_group)
                        {
                            item_name_a = ItemsStore.GetItemName(origin_item);
                        }
                        else
                        {
                            item_name_a = ItemsStore.GetItemName(origin_item) + " (group '" + ItemsStore.GetGroupName(link_info.origin_item_group) + "')";
                        }

                        break;

                    default:

                        if (!ItemsStore.dict_item_by_id.ContainsKey(link_info.origin_id) || !ItemsStore.dict_item_by_id.ContainsKey(link_info.destination_id))
                        {
                            return "";
                        }

                        origin_item = ItemsStore.dict_item_by_id[link_info.origin_id];
                        destination_item = ItemsStore.dict_item_by_id[link_info.destination_id];

                        if (link_info.origin_item_group == selected_ep_items_group)
                        {
                            item_name_a = ItemsStore.GetItemName(origin_item);
                        }
                        else
                        {
                            item_name_a = ItemsStore.GetItemName(origin_item) + " (group '" + ItemsStore.GetGroupName(link_info.origin_item_group) + "')";
                        }

                        if (link_info.destination_item_group == selected_ep_items_group)
                        {
                            item_name_b = ItemsStore.GetItemName(destination_item);
                        }
                        else
                        {
                            item_name_b = ItemsStore.GetItemName(destination_item) + " (group '" + ItemsStore.GetGroupName(link_info.destination_item_group) + "')";
                        }

                        break;
                }

                // Both names are quoted even when empty, so an unused side reads as ''.
                item_name_a = "'" + item_name_a + "'";
                item_name_b = "'" + item_name_b + "'";

                switch (link_info.link_type)
                {
                    case LinkType.BetweenActions:
                        return item_name_b + " runs after " + item_name_a;

                    case LinkType.BetweenDefaultFieldAndNormalField:
                        return "Source " + item_name_b + " needs the field " + item_name_a + " to be parsed";

                    case LinkType.BetweenFilterAndAction:
                        // A non-negative apply_to_output_from_id means the action takes the
                        // filter's output; a negative one means it works directly on the emails
                        // reaching the filter.
                        if ((destination_item as Action).apply_to_output_from_id >= 0)   // Output from the filter
                        {
                            return item_name_b + " applied to output of " + item_name_a;
                        }
                        else
                        {
                            return item_name_b + " applied directly to emails from " + item_name_a;
                        }
                        
                    case LinkType.BetweenFilterAndParser:
                        // Uses the same sign rule for parsers: non-negative means filter output,
                        // negative means direct.
                        if ((destination_item as Parser).applied_to_emails_from_emailsource_or_filter_id >= 0)   // Output from the filter
                        {
                            return item_name_b + " applied to output of " + item_name_a;
                        }
                        else
                        {
                            return item_name_b + " applied directly to emails from " + item_name_a;
                        }
                        
                    case LinkType.BetweenFilters:
                        return "Filter " + item_name_b + " obtains emails from another filter";

                    case LinkType.BetweenNormalFields:
                        return "Source " + item_name_b + " needs the field " + item_name_a + " to be parsed";

                    case LinkType.BetweenParserAndAction:
                        return item_name_b + " runs after " + item_name_a;

                    case LinkType.BetweenSourceAndAction:
                        return item_name_b + " is applied to emails from " + item_name_a;

                    case LinkType.BetweenSourceAndParser:
                        return item_name_b + " is applied to emails from " + item_name_a;

                    case LinkType.UnusedLinkPointIncomingArrow:
                        if (destination_item is Parser)
                        {
                            return "Emails are parsed by " + item_name_b + " (parsed emails can be used by other sources).";
                        }
                        else if (destination_item is Action)
                        {
                            return item_name_b + " modify emails (modified emails can be used by other sources).";
                        }
                        else return "";

                    case LinkType.UnusedLinkPointOutgoingArrow:
                        // The text for an outgoing stub depends on the origin's kind. For a source
                        // it checks whether any filter reads from that source id.
                        Source origin_source = origin_item as Source;
                        if (origin_source != null)
                        {
                            if (ItemsStore.filters.Count(f => f.filters_email_from_the_email_source_id == origin_source.id) == 0)
                            {
                                return "No filter applied to emails from this source";
                            }
                            else
                            {
                                return "Emails from this source are filtered by one (or more) filters";
                            }
                        }
                        else if (origin_item is Filter)
                        {
                            return "Output from this filter is filtered by one (or more) filters";
                        }
                        else if (origin_item is Parser)
                        {
                            return "Parsed output from this parser is filtered by one (or more) filters";
                        }
                        else if (origin_item is Action)
                        {
                            return "Modified emails from this action are filtered by one (or more) filters";
                        }
                        else
                        {
                            return "";
                        }

                    default:
                        return "";
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Draws a vertical route from coordinates the caller supplies, with no item lookup and no
        /// lane request. The parameters shadow the fields of the same names, so the stored geometry
        /// fields stay unchanged. The corner cut drops to 1 when the ends are less than 10 apart,
        /// e.g. ys 50 and 56.
        /// </summary>
        public void CalculatePoints(double start_y_position, double end_y_position, double horizontal_offset_start, double horizontal_offset_vertical_part, double horizontal_offset_end)
        {
            SetValue(VerticalArrowPathVisibilityProperty, Visibility.Visible);
            SetValue(HorizontalArrowPathVisibilityProperty, Visibility.Collapsed);
            double extra = 5;
            if (System.Math.Abs(start_y_position - end_y_position) < 10)
            {
                extra = 1;
            }

            // The cap is placed at the caller's end y before ordering, just as in the lane-routed
            // layout.
            SetValue(ArrowCap0Property, new Point(horizontal_offset_end, end_y_position));
            SetValue(ArrowCap1Property, new Point(horizontal_offset_end + 5, end_y_position - 2));
            SetValue(ArrowCap2Property, new Point(horizontal_offset_end + 5, end_y_position + 2));
            SetValue(ArrowCap3Property, new Point(horizontal_offset_end, end_y_position));

            // Swaps the ys so the route is described top to bottom, matching the lane-routed
            // layout.
            if (start_y_position > end_y_position)
            {
                double aux = start_y_position;
                start_y_position = end_y_position;
                end_y_position = aux;
            }

            SetValue(StartProperty, new Point(horizontal_offset_start, start_y_position));
            SetValue(Intermediate1Property, new Point(horizontal_offset_vertical_part - extra, start_y_position));
            SetValue(Intermediate2Property, new Point(horizontal_offset_vertical_part, start_y_position + extra));
            SetValue(Intermediate3Property, new Point(horizontal_offset_vertical_part, end_y_position - extra));
            SetValue(Intermediate4Property, new Point(horizontal_offset_vertical_part - extra, end_y_position));
            SetValue(EndProperty, new Point(horizontal_offset_end, end_y_position));
        }
    }
}
