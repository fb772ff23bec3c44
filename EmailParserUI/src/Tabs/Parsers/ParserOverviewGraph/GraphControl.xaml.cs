/*
 * Draws the fields of the parser in the data context as a graph on a canvas: each field becomes a
 * node, twelve extra name-only nodes are added, and each field's get_field_from value becomes a
 * link from the node of that name. A redraw rebuilds everything in order: CalculateGraphOfFields
 * builds nodes and links, PlaceNode assigns columns by walking links from the name-only nodes,
 * PlaceNodesOfSameColumnInConsecutiveRows assigns rows, AssignLaneToLink assigns link lanes, and
 * the canvas is sized to fit. A data context change redraws at once, while ItemsStore changes that
 * touch this parser redraw through a 500 ms timer.
 */
using EmailParserUI.ApiClient.Model.Parsers;
using static EmailParserUI.ApiClient.Proxy;
using EmailParserUI.LeftPanelMainArrows;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace EmailParserUI.Tabs.Parsers.ParserOverviewGraph
{
    /// <summary>
    /// Lógica de interacción para GraphControl.xaml
    /// </summary>
    public partial class GraphControl : EpItemSubPanel
    {
        /// <summary>
        /// Delays redraws after store changes. Handle_CollectionChanged only starts it and
        /// RedrawFieldGraph stops it in its finally block, so each start leads to one tick unless a
        /// new start comes in.
        /// </summary>
        private DispatcherTimer redraw_field_graph = new DispatcherTimer();

        /// <summary>
        /// Results of the last redraw, kept between redraws so the previous nodes' click handlers
        /// can be detached before the nodes are replaced.
        /// </summary>
        private List<Link> links;
        private List<Node> nodes;

        public GraphControl() : base()
        {
            InitializeComponent();

            // The timer stays off until a relevant change starts it. Its tick comes 500 ms later,
            // so a burst of store changes usually ends in a single redraw.
            redraw_field_graph.IsEnabled = false;
            redraw_field_graph.Interval = new TimeSpan(0, 0, 0, 0, 500);
            redraw_field_graph.Tick += Redraw_field_graph_Tick;

            // The store's event is static and keeps this control referenced until Closing removes
            // the handler.
            ItemsStore.SourcesFiltersParsersFieldsOrActionsListHaveChanged += Handle_CollectionChanged;
        }


        /// <summary>
        /// Stays null until Loaded runs, so both click handlers check for null before opening a
        /// tab.
        /// </summary>
        private MainWindow main_window;

        private void EpItemSubPanel_Loaded(object sender, RoutedEventArgs e)
        {
            main_window = Window.GetWindow(this) as MainWindow;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A new parser means a different graph, so the redraw runs here at once rather than
            // through the timer.
            RedrawFieldGraph();
        }

        /// <summary>
        /// Each entry pairs a sender with its event args. Collection changes are tested by the
        /// items they carry, and property changes by the sender, against the parser shown here.
        /// </summary>
        private void Handle_CollectionChanged(object sender, List<(object, EventArgs)> e)
        {
            if (this.DataContext is EmailParserUI.ApiClient.Model.Parsers.Parser == false)
                return; // if this window is not showing a parser

            // Read once, before the loop, so every entry is compared with the same parser id.
            var parser_id = (int)(this.DataContext as Parser).id;

            try
            {
                foreach ((object, EventArgs) c in e)
                {
                    if (c.Item2 is NotifyCollectionChangedEventArgs)
                    {
                        var ea = c.Item2 as NotifyCollectionChangedEventArgs;

                        // Removed items are gathered together with added ones, so deleting a field
                        // of this parser redraws just as adding one does.
                        var items = new List<object>();

                        if (ea.OldItems != null)
                            items.AddRange(ea.OldItems.Cast<object>());

                        if (ea.NewItems != null)
                            items.AddRange(ea.NewItems.Cast<object>());

                        // WE NEED TO ADD TO THE GRAPH:
                        //  - new fields and fields deleted that belong to the current selected parser
                        //  - or the currently selected parser is deleted or created
                        foreach (object o in items)
                        {
                            // A field counts only when its belongs_to_the_parser_id equals the
                            // parser shown; changes to other parsers' fields are ignored.
                            if (o is EmailParserUI.ApiClient.Model.Fields.Field &&
                                (o as EmailParserUI.ApiClient.Model.Fields.Field).belongs_to_the_parser_id == parser_id)
                            {
                                redraw_field_graph.Start();
                            }

                            if (o is EmailParserUI.ApiClient.Model.Parsers.Parser)
                            {
                                if ((o as EmailParserUI.ApiClient.Model.Parsers.Parser).id == parser_id)
                                {
                                    redraw_field_graph.Start();
                                }
                            }
                        }
                    }
                    // For property changes the changed object is the sender in Item1, not an item
                    // list.
                    if (c.Item2 is PropertyChangedEventArgs)
                    {
                        if (c.Item1 is EmailParserUI.ApiClient.Model.Fields.Field &&
                            (c.Item1 as EmailParserUI.ApiClient.Model.Fields.Field).belongs_to_the_parser_id == parser_id)
                        {
                            redraw_field_graph.Start();
                        }

                        if (c.Item1 is EmailParserUI.ApiClient.Model.Parsers.Parser &&
                            (c.Item1 as EmailParserUI.ApiClient.Model.Parsers.Parser).id == parser_id)
                        {
                            redraw_field_graph.Start();
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs 500 ms after the last start; RedrawFieldGraph stops the timer again when it
        /// finishes.
        /// </summary>
        private void Redraw_field_graph_Tick(object sender, EventArgs e)
        {
            RedrawFieldGraph();
        }

        /// <summary>
        /// Rebuilds the whole canvas from ItemsStore. Nodes get columns, then rows, then points;
        /// links then get lanes and points; finally the control is sized to the rightmost and
        /// lowest node.
        /// </summary>
        private void RedrawFieldGraph()
        {
            try
            {
                // With no parser, or a parser with zero fields, the no-fields message is shown
                // instead of a graph.
                if (!(this.DataContext is EmailParserUI.ApiClient.Model.Parsers.Parser) ||
                    ItemsStore.fields
                              .Count(f => f.belongs_to_the_parser_id == (this.DataContext as EmailParserUI.ApiClient.Model.Parsers.Parser).id) == 0)
                {
                    // Clears the previous graph so nodes from an earlier parser do not remain
                    // behind the message.
                    main_canvas.Children.Clear();

                    border_parser_has_no_fields.Visibility = Visibility.Visible;
                    main_canvas.Visibility = Visibility.Collapsed;

                    // auto resize the this user control that fits orderly
                    // inside any grid without the canvas scrolling.
                    this.Width = double.NaN;
                    this.Height = double.NaN;

                    return;
                }

                border_parser_has_no_fields.Visibility = Visibility.Collapsed;
                main_canvas.Visibility = Visibility.Visible;

                // The previous nodes are discarded here. CalculateGraphOfFields attaches the click
                // handler to each new node, so the handler is first detached from the old ones.
                if (nodes != null)
                    nodes.ForEach(n => n.field_link_clicked -= Node_field_link_clicked);

                main_canvas.Children.Clear();
                (var _links, var _nodes) = CalculateGraphOfFields();

                links = _links;
                nodes = new List<Node>(_nodes);

                // Nodes with the most outgoing links come first, so they take the lowest free rows
                // in their column. A node with three children is placed before one with none.
                nodes = nodes.OrderByDescending(n => (links.Where(l => l.origin == n).Count())).ToList();

                // We need to place all ouput fields named in the GRID format space first
                nodes.Where(n => n.node_type == NodeType.DefaultEmailField).ToList().ForEach(n => { PlaceNode(n, links, 0); });

                // Place all the rest of the nodes
                int lane_counter = 0;
                // Fills columns 0, 1, 2 and so on, and stops at the first column with no nodes in
                // it.
                do { PlaceNodesOfSameColumnInConsecutiveRows(nodes.Where(n => n.column == lane_counter), links); lane_counter++; }
                while (nodes.Count(n => n.column == lane_counter) > 0); // Keep executing at least once

                // We have all the nodes placed, now we have to generate their points and draw
                foreach (Node n in nodes)
                {
                    // Points are calculated only after every node has its row and column.
                    n.CalculatePoints();

                    int index = main_canvas.Children.Add(n);
                    // Nodes sit on z-index 2 and links on 1, so lines pass beneath the node boxes.
                    Panel.SetZIndex(n, 2);
                    var p = n.GetPositionPoint();
                    Canvas.SetTop(n, p.Y);
                    Canvas.SetLeft(n, p.X);
                }

                // We have all the links that are not on a lane, we need to place them on the lane 
                // that goes in parallel to the best node, so we have to sort the links and go one by one
                foreach (Link l in links)
                {
                    // Lanes go out in list order, so earlier links take lower lanes. Origin
                    // columns are already set here, which AssignLaneToLink relies on.
                    AssignLaneToLink(l, links);
                    l.CalculatePoints();

                    int index = main_canvas.Children.Add(l);
                    Panel.SetZIndex(l, 1);
                }

                // Calculate top-left and bottom-right coordinates of the first lane-column
                double min_first_lane_bottom_y = double.MaxValue;
                double max_first_lane_bottom_y = 0;
                double min_first_lane_right_x = double.MaxValue;
                double max_first_lane_right_x = 0;

                double max_first_lane_width = 0;

                foreach (var n in nodes.Where(n => n.column == 0))
                {
                    var left = n.GetLeftAnchorPoint();
                    var right = n.GetRightAnchorPoint();

                    if (left.Y < min_first_lane_bottom_y)
                        min_first_lane_bottom_y = left.Y;

                    if (right.Y > max_first_lane_bottom_y)
                        max_first_lane_bottom_y = right.Y;

                    if (left.X < min_first_lane_right_x)
                        min_first_lane_right_x = left.X;

                    if (right.X > max_first_lane_right_x)
                        max_first_lane_right_x = right.X;

                    double width = Math.Abs(left.X - right.X);
                    if (width > max_first_lane_width)
                        max_first_lane_width = width;
                }

                // calculate canvas size
                double max_bottom_y = 0;
                double max_right_x = 0;
                Node node_at_right = null;
                foreach (Node node in nodes)
                {
                    double X = Canvas.GetLeft(node);
                    double Y = Canvas.GetTop(node);

                    if (X > max_right_x)
                    {
                        max_right_x = X;
                        node_at_right = node;
                    }

                    if (Y > max_bottom_y)
                        max_bottom_y = Y;
                }

                if (node_at_right != null)
                {
                    // The width is estimated from the name length: a 10-character name gives 20 +
                    // 10 * 15 = 170. The 20 added to the height leaves room below the lowest
                    // node's top.
                    double node_width = 20 + (node_at_right.GetNodeName().Count()) * 15; // estimated width of the node
                    main_canvas.Width = max_right_x + node_width;
                    main_canvas.Height = max_bottom_y + 20;

                    // auto resize the this user control that fits orderly
                    // inside any grid without the canvas scrolling.
                    this.Width = max_right_x + node_width;
                    this.Height = max_bottom_y + 20;
                }
            }
            catch
            {
            }
            finally
            {
                // Runs on every path, including the no-fields return and a thrown exception, so a
                // finished redraw never ticks again by itself.
                redraw_field_graph.Stop();
            }
        }

        private void Default_fields_tip_source_link_clicked(EmailParserUI.ApiClient.Model.Sources.Source clicked_source)
        {
            if (main_window != null)
            {
                if (clicked_source != null)
                {
                    main_window.tab_manager.ShowTabEditSource(clicked_source);
                }
            }
        }

        /// <summary>
        /// Rows are unique within one column. A node whose incoming link has an origin is placed no
        /// higher than that origin's row, so children line up with or below their parent.
        /// </summary>
        private void PlaceNodesOfSameColumnInConsecutiveRows(IEnumerable<Node> nodes_on_same_column, List<Link> links)
        {
            List<int> occuped_rows = new List<int>();

            foreach (var node in nodes_on_same_column)
            {
                // Only the first incoming link is used to find the parent row; a node with none
                // gets -1, which adds no lower bound.
                var link = links.Where(l => l.destination == node).FirstOrDefault();

                int parent_node_row = -1;

                if (link != null)
                {
                    parent_node_row = link.origin.row;
                }

                node.row = FindNextFreeRow(occuped_rows, parent_node_row);
            }
        }

        /// <summary>
        /// Returns the lowest row that is not taken and is at least parent_node_row, then marks it
        /// taken. With rows {0, 1} taken and parent row 0 it returns 2; with {0} taken and parent
        /// row 3 it returns 3.
        /// </summary>
        private int FindNextFreeRow(List<int> occuped_rows, int parent_node_row)
        {
            int row_counter = -1;

            do
            {
                row_counter++;
            }
            while (occuped_rows.Exists(r => r == row_counter) || (parent_node_row > row_counter));

            occuped_rows.Add(row_counter);

            return row_counter;
        }

        /// <summary>
        /// Builds one node per field of the current parser, plus one name-only node per string in
        /// the list below. Links are then made from each field's get_field_from name to that
        /// field's node.
        /// </summary>
        private (List<Link> links, List<Node> nodes) CalculateGraphOfFields()
        {
            var parser = this.DataContext as Parser;

            List<Link> links = new List<Link>();
            List<Node> nodes = new List<Node>();

            foreach (var f in EmailParserUI.LeftPanelMainArrows.ItemsStore.fields.Where(f => f.belongs_to_the_parser_id == parser.id))
            {
                Node n = new Node(f);
                // Only field nodes get the click handler; the name-only nodes have no field to
                // open.
                n.field_link_clicked += Node_field_link_clicked;
                nodes.Add(n);
            }

            var default_needed_output_fields = new List<string>
            {
                A.N.jg(6167),
                A.N.jg(6200),
                A.N.jg(6207),
                A.N.jg(6216),
                A.N.jg(6233),
                A.N.jg(6238),
                A.N.jg(6273),
                A.N.jg(6298),
                A.N.jg(6307),
                A.N.jg(6326),
                A.N.jg(6345),
                A.N.jg(6360)
            };

            // These nodes are built from a name alone and are the roots from which PlaceNode
            // assigns columns.
            foreach (var a in default_needed_output_fields)
            {
                Node n = new Node(a);
                nodes.Add(n);
            }

            foreach (var field in EmailParserUI.LeftPanelMainArrows.ItemsStore.fields.Where(f => f.belongs_to_the_parser_id == parser.id))
            {
                if (!String.IsNullOrWhiteSpace(field.get_field_from)) // parent exists in the graph
                {
                    Link l = new Link();

                    // The first node with a matching name wins. Field nodes are added before the
                    // name-only nodes, so a field with the same name as one of those strings takes
                    // the link.
                    l.origin = nodes.Where(n => n.GetNodeName() == field.get_field_from).FirstOrDefault();
                    l.destination = nodes.Where(n => n.field == field).FirstOrDefault();

                    // A get_field_from value that names no node produces no link, and the field
                    // just stays unconnected.
                    if (l.origin != null && l.destination != null)
                        links.Add(l);
                }
            }

            return (links, nodes);
        }

        /// <summary>
        /// Opens the clicked field in an edit tab under the parser shown here; nothing happens
        /// before Loaded has set main_window.
        /// </summary>
        private void Node_field_link_clicked(EmailParserUI.ApiClient.Model.Fields.Field field)
        {
            try
            {
                if (main_window != null)
                {
                    main_window.tab_manager.ShowTabEditField(this.DataContext as Parser, field);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gives the node its column and recurses into children with column + 1. Only children
        /// whose column is still negative are visited, so each node is placed once and a loop of
        /// get_field_from references ends.
        /// </summary>
        private void PlaceNode(Node node_to_place, List<Link> links, int column)
        {
            // The post-increment stores the current value on this node, and the increased value
            // goes to its descendants.
            node_to_place.column = column++; // set column and increase value

            var descendants = GetDescendants(node_to_place, links);

            descendants.Where(n => n.column < 0).ToList().ForEach(n => { PlaceNode(n, links, column); });
        }

        /// <summary>
        /// Direct children only: the destinations of links that start at this node.
        /// </summary>
        private List<Node> GetDescendants(Node node, List<Link> links)
        {
            return links.Where(l => l.origin == node).Select(l => l.destination).ToList();
        }

        /// <summary>
        /// Links whose origins share a column share a pool of lanes. A link reuses the lane of
        /// another link whose origin has the same name, so a parent's fan-out uses one lane;
        /// otherwise it takes the lowest free lane.
        /// </summary>
        private void AssignLaneToLink(Link link, List<Link> links)
        {
            if (link.origin == null)
                return;

            List<Link> other_links = new List<Link>();

            // The list also holds this link itself and links that have no lane yet.
            other_links = links.Where(l => l.origin != null && l.origin.column == link.origin.column).ToList();

            var other_link_with_node_named_as_the_origin_of_this_link = other_links.Where(l => link.origin.GetNodeName().Equals(l.origin.GetNodeName()) && l.lane >= 0).FirstOrDefault();

            if (other_link_with_node_named_as_the_origin_of_this_link != null)
            {
                link.lane = other_link_with_node_named_as_the_origin_of_this_link.lane;
            }
            else // find the next free lane
            {
                // With lanes 0 and 1 taken, this ends at 2. The counter stops at 5 even when that
                // lane is taken, so lane 5 can be shared.
                int lane = -1;

                do
                {
                    lane++;
                } while (other_links.Exists(l => l.lane == lane) && lane < 5);

                link.lane = lane;
            }
        }

        /// <summary>
        /// Removing the handler from the static store event lets a closed panel stop reacting to
        /// changes and be released.
        /// </summary>
        public override void Closing()
        {
            try
            {
                base.Closing();

                ItemsStore.SourcesFiltersParsersFieldsOrActionsListHaveChanged -= Handle_CollectionChanged;
            }
            catch
            {

            }
        }

        private void hyperlink_parser_add_field_clicked(object sender, RoutedEventArgs e)
        {
            // Getting a new id goes through the client, so it runs off the UI thread. If it fails,
            // the click does nothing.
            System.Threading.Tasks.Task.Run(() =>
            {
                int new_id = 0;

                try
                {
                    new_id = EmailParserUI.ApiClient.Proxy.client.GetNewId();
                }
                catch
                {
                    return; // client is offline
                }
                
                // Opening the tab touches WPF objects, so that part is marshalled back to the UI
                // thread.
                this.Dispatcher.Invoke(() =>
                {
                    MainWindow main_window = null;

                    try
                    {
                        main_window = Window.GetWindow(this) as MainWindow;

                        // The new field is created in the group currently selected in the left
                        // panel.
                        int selected_group_index = main_window.left_panel.ep_items_groups_tabs.GetSelectedGroup();

                        var new_field = main_window.tab_manager.ShowTabNewField(new_id, this.DataContext as Parser, selected_group_index);
                    }
                    catch (Exception ex)
                    {
                        if (main_window != null)
                        {
                            // Errors appear in the output panel, but only when the main window was
                            // found.
                            main_window.tab_manager.output_panel.ShowDebugMessageFromClient(A.N.jg(163072) + ex.Message);
                        }
                    }
                });
            });
        }
    }
}
