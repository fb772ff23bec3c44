/*
 * Represents one field as a box in the graph grid and computes where links attach to it. A node is
 * built either from a parser Field or from a plain name for a default e-mail field. The caller
 * then sets column and row and calls CalculatePoints, which places the box, measures its name text
 * and stores the left and right anchor points that Link.CalculatePoints reads. Clicking the name
 * raises field_link_clicked with the node's field.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Fields;
using EmailParserUI.LeftPanelMainArrows;
using System.Windows;





using System.Windows.Controls;
using System.Windows.Media;

namespace EmailParserUI.Tabs.Parsers.ParserOverviewGraph
{
    /// <summary>
    /// Interaction logic for Node.xaml
    /// </summary>
    public partial class Node : ContentControl
    {

        /// <summary>
        /// Carries the node's field; for a node built from a name this is null, since only the
        /// Field constructor assigns it.
        /// </summary>
        public delegate void FieldLinkClickedEventHandler(Field clicked_field);
        public event FieldLinkClickedEventHandler field_link_clicked;

        public NodeType node_type;
        public Field field;
        public string field_name_when_default;
        /// <summary>
        /// Grid cell set by the caller before CalculatePoints; with the default column of -1 the
        /// box lands at X = -215.
        /// </summary>
        public int column = -1;
        public int row;

        /// <summary>
        /// Zero until CalculatePoints runs, and not updated afterward when column or row change.
        /// </summary>
        private Point left_anchor_point;
        private Point right_anchor_point;
        private Size the_expected_size;


        public Node(Field field)
        {
            node_type = NodeType.NormalField;
            this.field = field;
            // Makes the node its own binding source for its dependency properties.
            this.DataContext = this;
            InitializeComponent();
        }
        public Node(string field_name_when_default)
        {
            node_type = NodeType.DefaultEmailField;
            this.field_name_when_default = field_name_when_default;
            this.DataContext = this;
            InitializeComponent();
        }



        /// <summary>
        /// Leaves node_type at its enum default and both field and field_name_when_default unset.
        /// </summary>
        public Node()
        {
            InitializeComponent();
        }


        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
           "Position",
           typeof(Point),
           typeof(Node),
           new FrameworkPropertyMetadata(new Point(0, 0))
        );
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register(
            "FieldName",
            typeof(string),
            typeof(Node),
            new FrameworkPropertyMetadata("")
        );
        public string FieldName
        {
            get { return (string)GetValue(FieldNameProperty); }
            set { SetValue(FieldNameProperty, value); }
        }
        // Dependency property, dentro c'è la logica del binding.
        public static readonly DependencyProperty TooltipTextProperty = DependencyProperty.Register(
            "TooltipText",
            typeof(string),
            typeof(Node)
        );
        public string TooltipText
        {
            get { return (string)GetValue(TooltipTextProperty); }
            set { SetValue(TooltipTextProperty, value); }
        }





        /// <summary>
        /// Normal fields ask ItemsStore for the name; every other node type returns the stored
        /// default name, which is null for a node made by the parameterless constructor. Any
        /// exception yields an empty string.
        /// </summary>
        public string GetNodeName()
        {
            try
            {
                switch (node_type)
                {
                    case NodeType.NormalField:
                        return ItemsStore.GetItemName(field);
                    default: // nel caso getnodename venisse chiamata quando è un email field di default o quando in generale vale il caso di default.
                        return field_name_when_default;
                }
            }
            catch
            {
                return ""; // mai succede.
            }
        }

        public Point GetLeftAnchorPoint()
        {
            return left_anchor_point;
        }

        public Point GetRightAnchorPoint()
        {
            return right_anchor_point;
        }
        public Point GetPositionPoint()
        {
            return (Point)GetValue(PositionProperty);
        }





        /// <summary>
        /// Example: column 2 and row 3 place the box at (445,65). If the measured name is 100 wide
        /// and 16 high, the anchor Y is 1 + 65 + 8 = 74, which gives a left anchor of (440,74) and
        /// a right anchor of (570,74).
        /// </summary>
        public void CalculatePoints()
        {
            Point position = new Point();
            position.X = column * 220 + 5;
            position.Y = row * 20 + 5;
            SetValue(PositionProperty, position);



            // Measures with the text block that matches the node type, so that block's font
            // settings decide the width.
            switch (node_type)
            {
                case NodeType.DefaultEmailField:
                    the_expected_size = MeasureString(GetNodeName(), textblock_field_name_when_default);
                    break;
                default:
                    the_expected_size = MeasureString(GetNodeName(), textblock_field_name_when_normal);
                    break;
            }






            // se la dimensione di larghezza è eccessiva si taglia il nome e mettiamo i tre puntini (e un tooltip text).
            if (the_expected_size.Width > textblock_field_name_when_normal.MaxWidth)
            {
                // Caps the width at the normal text block's MaxWidth plus 10, so the right anchor
                // stops moving for long names.
                the_expected_size.Width = textblock_field_name_when_normal.MaxWidth + 10;
                textblock_name_too_loong.Visibility = Visibility.Visible;

            }


            double candidate = 1 + position.Y + the_expected_size.Height / 2; // metà dell'altezza del testo misurato.
            left_anchor_point = new Point(position.X - 5, candidate);
            right_anchor_point = new Point(position.X + the_expected_size.Width + 25, candidate);

        }




        /// <summary>
        /// Uses the text block's font family, style, weight, stretch and size at one pixel per
        /// device-independent unit, so the size is computed without laying the block out.
        /// </summary>
        private Size MeasureString(string candidate, TextBlock textblock)
        {
            var formattedText = new FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(textblock.FontFamily, textblock.FontStyle, textblock.FontWeight, textblock.FontStretch),
                textblock.FontSize,
                Brushes.Black, new NumberSubstitution(), 1);

            return new Size(formattedText.Width, formattedText.Height);
        }

        private void hyperlink_field_name_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no handler is attached.
            if (field_link_clicked != null)
                field_link_clicked.Invoke(field);
        }
    }
}
