/*
 * Redraws, after a short delay, the curved arrows beside the item list in the main window's left
 * panel. Every trigger only starts redraw_timer: a list change, a selection change, or a call to
 * UpdateFlowArrows. The tick rebuilds the arrows list from Wrapper's sources, filters, parsers and
 * actions, and reads each item's vertical position from the left panel. It then sets the control's
 * width from the longest arrow and fills six path collections, sorted by color and highlight.
 * UserControl_Loaded must run before any tick, because it wires the tick handler and sets
 * main_window.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using EmailParserUI.Backend;

namespace EmailParserUI;

public partial class LeftPanelFlowArrows : UserControl
{
    /// <summary>
    /// Chooses which pair of path collections an arrow is added to. Each color has a plain
    /// collection and a highlighted one.
    /// </summary>
    public enum ArrowColor
    {
        Gray,
        Red,
        Green,
        Black
    }

    /// <summary>
    /// One edge between two item ids, rebuilt on every tick. highlighted is true when the edge
    /// matches a connection of the selected item in either direction.
    /// </summary>
    private class FlowArrow
    {
        public int from_id;

        public int to_id;

        public Type target_type;

        public ArrowColor color;

        public bool highlighted;
    }

    /// <summary>
    /// Set in UserControl_Loaded. The tick reads gui_leftPanel from it to look up item positions.
    /// </summary>
    private MainWindow main_window;

    /// <summary>
    /// Counts the ticks that ended because a position was still negative. Only a tick that resolves
    /// every position resets it to 0.
    /// </summary>
    private int position_retries;

    /// <summary>
    /// The last Item from the most recent selection. It stays until another selection replaces it,
    /// so its links stay highlighted.
    /// </summary>
    private Item selected_item;

    /// <summary>
    /// Every change only starts this timer, and the tick stops it first thing, so a burst of events
    /// before a tick gives one redraw.
    /// </summary>
    private DispatcherTimer redraw_timer = new DispatcherTimer();

    private List<FlowArrow> arrows = new List<FlowArrow>();

    /// <summary>
    /// Hides the base property with new, so the background only changes when the setter is called
    /// through a LeftPanelFlowArrows reference; a UIElement reference skips it.
    /// </summary>
    public new bool IsEnabled
    {
        get
        {
            return base.IsEnabled;
        }
        set
        {
            if (value)
            {
                Background = Brushes.White;
            }
            else
            {
                Background = Brushes.LightGray;
            }

            base.IsEnabled = value;
        }
    }

    public LeftPanelFlowArrows()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Schedules a redraw for the next timer tick instead of drawing right away, since item
    /// positions may not be laid out yet.
    /// </summary>
    public void UpdateFlowArrows()
    {
        redraw_timer.IsEnabled = true;
        redraw_timer.Start();
    }

    /// <summary>
    /// If any step here throws, the empty catch skips the steps after it, so a tick could later run
    /// with main_window still null.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        try
        {
            // 200 ms gives the list time to lay out before positions are read.
            redraw_timer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            redraw_timer.Tick += Timer_redraw_arrows_Tick;
            redraw_timer.IsEnabled = false;
            // Only the top-level collections are hooked here. Nested filter and field collections
            // get hooked in AListHaveChanged as their owners are added.
            Wrapper.email_sources.CollectionChanged += AListHaveChanged;
            Wrapper.parsers.CollectionChanged += AListHaveChanged;
            Wrapper.actions.CollectionChanged += AListHaveChanged;
            main_window = Window.GetWindow(this) as MainWindow;
        }
        catch
        {
        }
    }

    /// <summary>
    /// Takes the last added item of a selection change. A change that only removes items, or adds
    /// something that is not an Item, returns early and keeps the previous highlight.
    /// </summary>
    public void ASelectionHasChanged(object sender, SelectionChangedEventArgs e)
    {
        if (e.AddedItems.Count == 0)
        {
            return;
        }

        if (!(e.AddedItems[e.AddedItems.Count - 1] is Item))
        {
            return;
        }

        selected_item = e.AddedItems[e.AddedItems.Count - 1] as Item;
        redraw_timer.IsEnabled = true;
        redraw_timer.Start();
    }

    /// <summary>
    /// Shared handler for the top-level collections and the nested ones. Any change schedules a
    /// redraw. For Add or Replace it also subscribes to the new items' inner collections, so later
    /// edits inside them redraw as well.
    /// </summary>
    private void AListHaveChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        redraw_timer.IsEnabled = true;
        redraw_timer.Start();
        // sender is compared by reference to tell which collection raised the event.
        if (sender == Wrapper.email_sources && (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace))
        {
            foreach (EmailSource item in e.NewItems)
            {
                item.email_filters.CollectionChanged += AListHaveChanged;
            }
        }

        if (sender == Wrapper.parsers && (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace))
        {
            foreach (EmailParserUI.Backend.Parser item2 in e.NewItems)
            {
                item2.fields.CollectionChanged += AListHaveChanged;
            }
        }
    }

    /// <summary>
    /// y_position is the centre line of the running step. Values of 10 or less are ignored and the
    /// current visibility is kept. Example: y 100 gives a top margin of 94, so the 12-pixel icon
    /// spans 94 to 106, 15 pixels in from the right edge.
    /// </summary>
    public void ShowRunningAnimation(double y_position)
    {
        if (y_position > 10.0)
        {
            gui_executing_animation.Margin = new Thickness(0.0, y_position - 6.0, 15.0, 0.0);
            gui_executing_animation.Visibility = Visibility.Visible;
        }
    }

    public void HideRunningAnimation()
    {
        gui_executing_animation.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Returns 0 for any other type, which is also the id the drawing code treats as "no item".
    /// </summary>
    private int GetItemId(object item)
    {
        if (item is EmailSource)
        {
            return (item as EmailSource).id;
        }

        if (item is EmailFilter)
        {
            return (item as EmailFilter).id;
        }

        if (item is Parser)
        {
            return (item as Parser).id;
        }

        if (item is Backend.Action)
        {
            return (item as Backend.Action).id;
        }

        return 0;
    }

    /// <summary>
    /// Collects the ids linked to item on its input side. Direction does not matter to its only
    /// caller, GetConnections, which emits both orders.
    /// </summary>
    private List<int> GetUpstreamIds(Item item)
    {
        List<int> list = new List<int>();
        // A source has no input, so it returns before the hub scan.
        if (item is EmailSource)
        {
            return list;
        }

        if (item is EmailFilter)
        {
            list.Add((item as EmailFilter).filters_email_from_the_email_source_id);
        }
        else if (item is Parser)
        {
            // The sign of this id marks the failure path (the tick draws it red), so Math.Abs
            // recovers the plain source id.
            list.Add(Math.Abs((item as Parser).applied_to_emails_from_emailsource_or_filter_id));
        }
        else if (item is Backend.Action)
        {
            list.Add(Math.Abs((item as Backend.Action).apply_to_output_from_id));
        }

        // Any hub that lists this item in run_after_these_items is linked to it, so the hub's id
        // is added too.
        foreach (ActionHub hub in Wrapper.actions.Where((Backend.Action it) => it is ActionHub))
        {
            if (hub.run_after_these_items == null)
            {
                continue;
            }

            foreach (int item2 in hub.run_after_these_items)
            {
                if (item2 == item.id)
                {
                    list.Add(hub.id);
                }
            }
        }

        // A hub is drawn with arrows from each id in its own run_after_these_items, so those ids
        // are its upstream.
        if (item is ActionHub && (item as ActionHub).run_after_these_items != null)
        {
            list.AddRange((item as ActionHub).run_after_these_items);
        }

        return list;
    }

    /// <summary>
    /// Finds the items whose input id equals this item's id in absolute value, so both success and
    /// failure branches count. Sources and filters feed parsers and actions; parsers and actions
    /// feed only actions. Any other type gives an empty list.
    /// </summary>
    private List<Item> GetDownstreamItems(Item item)
    {
        if (item is EmailSource)
        {
            int id = (item as EmailSource).id;
            List<Item> list = new List<Item>();
            list.AddRange(from it in Wrapper.parsers
                          where Math.Abs(it.applied_to_emails_from_emailsource_or_filter_id) == id
                          select it);
            list.AddRange(from it in Wrapper.actions
                          where Math.Abs(it.apply_to_output_from_id) == id
                          select it);
            return list;
        }

        if (item is EmailFilter)
        {
            int id2 = (item as EmailFilter).id;
            List<Item> list2 = new List<Item>();
            list2.AddRange(from it in Wrapper.parsers
                           where Math.Abs(it.applied_to_emails_from_emailsource_or_filter_id) == id2
                           select it);
            list2.AddRange(from it in Wrapper.actions
                           where Math.Abs(it.apply_to_output_from_id) == id2
                           select it);
            return list2;
        }

        if (item is Parser)
        {
            int id3 = (item as Parser).id;
            List<Item> list3 = new List<Item>();
            list3.AddRange(from it in Wrapper.actions
                           where Math.Abs(it.apply_to_output_from_id) == id3
                           select it);
            return list3;
        }

        if (item is Backend.Action)
        {
            int id4 = (item as Backend.Action).id;
            List<Item> list4 = new List<Item>();
            list4.AddRange(from it in Wrapper.actions
                           where Math.Abs(it.apply_to_output_from_id) == id4
                           select it);
            return list4;
        }

        return new List<Item>();
    }

    /// <summary>
    /// Turns every linked id into two pairs, one in each order. Example: parser 7 reading filter 3
    /// and feeding action 12 gives (12,7), (7,12), (3,7), (7,3). Duplicates are allowed, because
    /// only Exists is run on the result.
    /// </summary>
    private List<Tuple<int, int>> GetConnections(Item item)
    {
        List<int> list = new List<int>();
        List<Tuple<int, int>> list2 = new List<Tuple<int, int>>();
        list.AddRange(from it in GetDownstreamItems(item)
                      select it.id);
        list.AddRange(GetUpstreamIds(item));
        foreach (int connected_id in list)
        {
            list2.Add(new Tuple<int, int>(connected_id, item.id));
            list2.Add(new Tuple<int, int>(item.id, connected_id));
        }

        return list2;
    }

    /// <summary>
    /// Undirected equality of two pairs. Example: (3,7) against (7,3) is true, and (3,7) against
    /// (3,8) is false.
    /// </summary>
    private bool IsSameConnection(Tuple<int, int> first, Tuple<int, int> second)
    {
        if (first.Item1 != second.Item1 || first.Item2 != second.Item2)
        {
            if (first.Item1 == second.Item2)
            {
                return first.Item2 == second.Item1;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Has two phases: build the arrows list, then turn it into path figures. A failure in the
    /// first phase keeps whatever was drawn before. A negative position in the second phase clears
    /// the drawing and retries later.
    /// </summary>
    private void Timer_redraw_arrows_Tick(object sender, EventArgs e)
    {
        LeftPanel gui_leftPanel = main_window.gui_leftPanel;
        try
        {
            // Stopped first so each scheduling gives one tick. After this, only the retry path
            // below restarts the timer.
            redraw_timer.Stop();
            List<Tuple<int, int>> highlighted_connections;
            if (selected_item != null)
            {
                Item selectedItem = selected_item;
                highlighted_connections = GetConnections(selectedItem);
            }
            else
            {
                highlighted_connections = new List<Tuple<int, int>>();
            }

            arrows.Clear();

            // A filter with additional filters gets one gray arrow from each listed id into the
            // filter.
            foreach (EmailSource email_source in Wrapper.email_sources)
            {
                foreach (EmailFilter email_filter in email_source.email_filters)
                {
                    // Local copies give each highlight lambda its own captured value.
                    EmailFilter local_current_filter = email_filter;
                    if (local_current_filter.apply_additional_filters)
                    {
                        foreach (int item in local_current_filter.ids_of_additional_filters)
                        {
                            int local_current_parser_id = item;
                            arrows.Add(new FlowArrow
                            {
                                from_id = local_current_parser_id,
                                to_id = local_current_filter.id,
                                target_type = typeof(Parser),
                                color = ArrowColor.Gray,
                                highlighted = highlighted_connections.Exists((Tuple<int, int> it) => IsSameConnection(it, new Tuple<int, int>(local_current_parser_id, local_current_filter.id)))
                            });
                        }
                    }
                }
            }

            foreach (Parser parser in Wrapper.parsers)
            {
                Parser local_current_parser = parser;
                // A negative input id means the failure path. Example: -4 draws a red arrow from
                // item 4 to this parser, and 4 draws a gray one.
                int num = Math.Abs(local_current_parser.applied_to_emails_from_emailsource_or_filter_id);
                int id = local_current_parser.id;
                ArrowColor color = (local_current_parser.applied_to_emails_from_emailsource_or_filter_id < 0) ? ArrowColor.Red : ArrowColor.Gray;
                arrows.Add(new FlowArrow
                {
                    from_id = num,
                    to_id = id,
                    target_type = typeof(Parser),
                    color = color,
                    highlighted = highlighted_connections.Exists((Tuple<int, int> it) => IsSameConnection(it, new Tuple<int, int>(num, id)))
                });
            }

            foreach (Backend.Action action in Wrapper.actions)
            {
                // Actions with this value are skipped. The check also keeps Math.Abs below from
                // running on int.MinValue, which would throw OverflowException.
                if (action.apply_to_output_from_id == int.MinValue)
                {
                    continue;
                }

                // A hub gets one gray arrow from each id it runs after. Its own
                // apply_to_output_from_id is not drawn.
                if (action is ActionHub element)
                {
                    foreach (int item2 in (action as ActionHub).run_after_these_items ?? Enumerable.Empty<int>())
                    {
                        int local_current_action_hub_id = item2;
                        arrows.Add(new FlowArrow
                        {
                            from_id = local_current_action_hub_id,
                            to_id = element.id,
                            target_type = typeof(Backend.Action),
                            color = ArrowColor.Gray,
                            highlighted = highlighted_connections.Exists((Tuple<int, int> it) => IsSameConnection(it, new Tuple<int, int>(local_current_action_hub_id, element.id)))
                        });
                    }
                }
                else
                {
                    int num2 = Math.Abs(action.apply_to_output_from_id);
                    int id2 = action.id;
                    ArrowColor color2;
                    // An action's color comes only from run_condition: failure or
                    // condition-not-met is red, success or condition-met is green, anything else
                    // is gray. The sign of its input id only affects which item the arrow starts
                    // from.
                    if (action.run_condition == Backend.Action.RunCondition.AfterThisActionFails || action.run_condition == Backend.Action.RunCondition.WhenAConditionIsNotMet)
                    {
                        color2 = ArrowColor.Red;
                    }
                    else if (action.run_condition == Backend.Action.RunCondition.WhenAConditionIsMet || action.run_condition == Backend.Action.RunCondition.AfterThisActionSuccessfullyRuns)
                    {
                        color2 = ArrowColor.Green;
                    }
                    else
                    {
                        color2 = ArrowColor.Gray;
                    }

                    arrows.Add(new FlowArrow
                    {
                        from_id = num2,
                        to_id = id2,
                        target_type = typeof(Backend.Action),
                        color = color2,
                        highlighted = highlighted_connections.Exists((Tuple<int, int> it) => IsSameConnection(it, new Tuple<int, int>(num2, id2)))
                    });
                }
            }
        }
        catch
        {
            // Any exception while building the list ends this redraw with no retry and keeps the
            // figures already on screen.
            redraw_timer.Stop();
            return;
        }

        try
        {
            // All six collections are emptied up front, so each successful pass draws from
            // scratch.
            gui_gray_arrows.Clear();
            gui_green_arrows.Clear();
            gui_red_arrows.Clear();
            gui_grayHighlightedArrows.Clear();
            gui_greenHighlightedArrows.Clear();
            gui_redHighlightedArrows.Clear();
            // Maps item id to vertical position. Id 0 means "no item" and is never looked up.
            Dictionary<int, double> dictionary = new Dictionary<int, double>();
            foreach (FlowArrow item3 in arrows)
            {
                if (item3.to_id != 0 && !dictionary.ContainsKey(item3.to_id))
                {
                    // A negative position means the panel has not laid the item out yet. The pass
                    // is abandoned with the collections already cleared. Counter values 0 to 5
                    // pass the check, so it restarts six times before giving up.
                    double num3 = gui_leftPanel.ReturnPositionOfItem(item3.to_id);
                    if (num3 < 0.0)
                    {
                        DebugModeHelper.ShowDebugMessage("Positions are still unknown");
                        if (position_retries++ < 6)
                        {
                            redraw_timer.Start();
                        }

                        return;
                    }

                    // A position of exactly 0 is not stored, so any arrow touching that item is
                    // skipped below.
                    if (num3 > 0.0)
                    {
                        dictionary.Add(item3.to_id, num3);
                    }
                }

                if (item3.from_id != 0 && !dictionary.ContainsKey(item3.from_id))
                {
                    double num4 = gui_leftPanel.ReturnPositionOfItem(item3.from_id);
                    if (num4 < 0.0)
                    {
                        DebugModeHelper.ShowDebugMessage("Positions are still unknown");
                        if (position_retries++ < 6)
                        {
                            redraw_timer.Start();
                        }

                        return;
                    }

                    if (num4 > 0.0)
                    {
                        dictionary.Add(item3.from_id, num4);
                    }
                }
            }

            // Reached only when every position resolved, so later failures get the full six
            // retries again.
            position_retries = 0;
            // Ends up holding the largest vertical distance between the ends of any drawable
            // arrow.
            double num5 = 0.0;
            foreach (FlowArrow item4 in arrows)
            {
                if (item4.from_id != 0 && item4.to_id != 0 && dictionary.ContainsKey(item4.from_id) && dictionary.ContainsKey(item4.to_id))
                {
                    double num6 = Math.Abs(dictionary[item4.to_id] - dictionary[item4.from_id]);
                    if (num6 > num5)
                    {
                        num5 = num6;
                    }
                }
            }

            double num7 = 200.0;
            // The width scales with the longest arrow and is capped at 200. Example: a span of 300
            // gives 300/5 + 10 = 70, and a span of 1000 gives 210, capped to 200.
            base.Width = num5 / 5.0 + 10.0;
            if (base.Width > num7)
            {
                base.Width = num7;
            }

            foreach (FlowArrow item5 in arrows)
            {
                if (item5.from_id != 0
                    && item5.to_id != 0
                    && dictionary.ContainsKey(item5.from_id)
                    && dictionary.ContainsKey(item5.to_id))
                {
                    // The arrow leaves at the right edge 3 px below the source and ends 1 px in, 3
                    // px above the target, so arrows into and out of one item do not meet.
                    Point point = new Point(base.Width, dictionary[item5.from_id] + 3.0);
                    Point point2 = new Point(base.Width - 1.0, dictionary[item5.to_id] - 3.0);
                    // Very short arrows are skipped. Example: when from and to are the same item,
                    // the vector is (-1, -6) with length about 6.1, so no self-loop is drawn.
                    if (!(Point.Subtract(point2, point).Length < 10.0))
                    {
                        double num8 = Math.Abs(point2.Y - point.Y);
                        // Both control points are pulled left by span/5 + 10, the same formula as
                        // the width, so the longest arrow bulges to about x = 0. Any control point
                        // that would go past the left edge is clamped to 0.
                        Point point3 = new Point(base.Width - num8 / 5.0 - 10.0, point.Y);
                        Point point4 = new Point(base.Width - num8 / 5.0 - 10.0, point2.Y);
                        if (point3.X < 0.0)
                        {
                            point3.X = 0.0;
                        }

                        if (point4.X < 0.0)
                        {
                            point4.X = 0.0;
                        }

                        PathFigure pathFigure = new PathFigure();
                        pathFigure.StartPoint = point;
                        // Left unfilled so the Path's Fill does not paint the area under the
                        // curve.
                        pathFigure.IsFilled = false;
                        pathFigure.Segments.Add(new BezierSegment(point3, point4, point2, isStroked: true));
                        // The arrowhead is a closed, filled figure whose points lie 5 px left of
                        // the tip and meet at point2. The Path's Fill paints it solid.
                        PathFigure pathFigure2 = new PathFigure();
                        pathFigure2.StartPoint = point2;
                        pathFigure2.IsClosed = true;
                        pathFigure2.IsFilled = true;
                        pathFigure2.Segments.Add(new LineSegment(new Point(point2.X - 5.0, point2.Y - 2.8), isStroked: true));
                        pathFigure2.Segments.Add(new LineSegment(new Point(point2.X - 5.0, point2.Y + 0.31), isStroked: true));
                        pathFigure2.Segments.Add(new LineSegment(point2, isStroked: true));
                        pathFigure2.Segments.Add(new LineSegment(new Point(point2.X - 5.0, point2.Y - 1.4), isStroked: true));
                        pathFigure2.Segments.Add(new LineSegment(new Point(point2.X - 5.0, point2.Y + 0.15), isStroked: true));
                        pathFigure2.Segments.Add(new LineSegment(point2, isStroked: true));
                        // Highlighted arrows go to the thicker, darker paths that come later in
                        // the grid, so they draw on top of the plain ones.
                        switch (item5.color)
                        {
                            case ArrowColor.Gray:
                                if (!item5.highlighted)
                                {
                                    gui_gray_arrows.Add(pathFigure);
                                    gui_gray_arrows.Add(pathFigure2);
                                }
                                else
                                {
                                    gui_grayHighlightedArrows.Add(pathFigure);
                                    gui_grayHighlightedArrows.Add(pathFigure2);
                                }

                                break;
                            case ArrowColor.Green:
                                if (!item5.highlighted)
                                {
                                    gui_green_arrows.Add(pathFigure);
                                    gui_green_arrows.Add(pathFigure2);
                                }
                                else
                                {
                                    gui_greenHighlightedArrows.Add(pathFigure);
                                    gui_greenHighlightedArrows.Add(pathFigure2);
                                }

                                break;
                            case ArrowColor.Red:
                                if (!item5.highlighted)
                                {
                                    gui_red_arrows.Add(pathFigure);
                                    gui_red_arrows.Add(pathFigure2);
                                }
                                else
                                {
                                    gui_redHighlightedArrows.Add(pathFigure);
                                    gui_redHighlightedArrows.Add(pathFigure2);
                                }

                                break;
                        }
                    }
                }
            }
        }
        catch
        {
        }
    }
}
