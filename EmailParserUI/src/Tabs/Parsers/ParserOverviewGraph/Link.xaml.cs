/*
 * Draws one arrow of the field graph, running from an origin node's right anchor to a destination
 * node's left anchor. CalculatePoints reads the anchors that Node.CalculatePoints has already
 * stored. It then picks either a straight line or a path with two rounded bends placed in a
 * vertical lane. Every vertex, arc setting, arrowhead point, icon and tooltip is written into
 * dependency properties on this control. Both nodes and the lane must be assigned before the call,
 * and the call has to be repeated after the nodes' own points change, because nothing here reacts
 * to a node moving.
 */
using EmailParserUI.ApiClient.Model.Fields;
using FontAwesome5;
using System;
using System.Windows;





using System.Windows.Controls;
using System.Windows.Media;

namespace EmailParserUI.Tabs.Parsers.ParserOverviewGraph
{
    /// <summary>
    /// Interaction logic for Link.xaml
    /// </summary>
    public partial class Link : ContentControl
    {
        /// <summary>
        /// Both ends must be set before CalculatePoints; their anchor points, and the runtime type
        /// of the destination's field, drive the whole result.
        /// </summary>
        public Node origin = null;
        public Node destination = null;
        /// <summary>
        /// Sets how far left of the destination the vertical segment sits: each lane step moves it
        /// 20 units further left, and with the default of -1 the offset is only 5.
        /// </summary>
        public int lane = -1;

        public Link()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Start, the four Intermediate points and End are the path's vertices in order; all of
        /// them stay at (0,0) until CalculatePoints runs.
        /// </summary>
        public static readonly DependencyProperty StartProperty = DependencyProperty.Register(
           "Start",
           typeof(Point),
           typeof(Link),
           new FrameworkPropertyMetadata(new Point(0, 0))
        );







        public static readonly DependencyProperty Intermediate1Property = DependencyProperty.Register(
           "Intermediate1",
           typeof(Point),
           typeof(Link),
           new FrameworkPropertyMetadata(new Point(0, 0))
        );

        public static readonly DependencyProperty Intermediate2Property = DependencyProperty.Register(
           "Intermediate2",
           typeof(Point),
           typeof(Link),
           new FrameworkPropertyMetadata(new Point(0, 0))
        );

        public static readonly DependencyProperty Intermediate3Property = DependencyProperty.Register(
           "Intermediate3",
           typeof(Point),
           typeof(Link),
           new FrameworkPropertyMetadata(new Point(0, 0))
        );
        public static readonly DependencyProperty Intermediate4Property = DependencyProperty.Register(
           "Intermediate4",
           typeof(Point),
           typeof(Link),
           new FrameworkPropertyMetadata(new Point(0, 0))
        );

        /// <summary>
        /// Radius of the two rounded bends. CalculatePoints sets it to zero for a straight link and
        /// back to 5 by 5 for a bent one, so a link that changes from straight to bent gets its
        /// corners back.
        /// </summary>
        public static readonly DependencyProperty ArcSizeProperty = DependencyProperty.Register(
            "ArcSize",
            typeof(Size),
            typeof(Link),
            new FrameworkPropertyMetadata(new Size(5, 5))
         );


        /// <summary>
        /// CalculatePoints always gives the two sweeps opposite directions, and leaves both
        /// unchanged for a straight link.
        /// </summary>
        public static readonly DependencyProperty Arc1SweepDirectionProperty = DependencyProperty.Register(
            "Arc1SweepDirection",
            typeof(SweepDirection),
            typeof(Link),
            new FrameworkPropertyMetadata(SweepDirection.Clockwise)

         );
        public static readonly DependencyProperty Arc2SweepDirectionProperty = DependencyProperty.Register(
            "Arc2SweepDirection",
            typeof(SweepDirection),
            typeof(Link),
            new FrameworkPropertyMetadata(SweepDirection.Clockwise)
         );

        public static readonly DependencyProperty EndProperty = DependencyProperty.Register(
           "End",
           typeof(Point),
           typeof(Link),
           new FrameworkPropertyMetadata(new Point(0, 0))
        );



        /// <summary>
        /// Top-left spot for the icon, 24 units left of and 19 units above the end anchor.
        /// </summary>
        public static readonly DependencyProperty IconPositionProperty = DependencyProperty.Register(
            "IconPosition",
            typeof(Point),
            typeof(Link),
            new FrameworkPropertyMetadata(new Point(0, 0))
        );
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            "Icon",
            typeof(EFontAwesomeIcon),
            typeof(Link)
        );


        /// <summary>
        /// ArrowCap0 is the tip at the end anchor; caps 1 to 3 sit 4 units behind it at Y offsets
        /// of -2, 0 and +2.
        /// </summary>
        public static readonly DependencyProperty ArrowCap0Property = DependencyProperty.Register(
           "ArrowCap0",
           typeof(Point),
           typeof(Link),
           new FrameworkPropertyMetadata(new Point(0, 0))
        );
        public static readonly DependencyProperty ArrowCap1Property = DependencyProperty.Register(
           "ArrowCap1",
           typeof(Point),
           typeof(Link),
           new FrameworkPropertyMetadata(new Point(0, 0))
        );
        public static readonly DependencyProperty ArrowCap2Property = DependencyProperty.Register(
           "ArrowCap2",
           typeof(Point),
           typeof(Link),
           new FrameworkPropertyMetadata(new Point(0, 0))
        );
        public static readonly DependencyProperty ArrowCap3Property = DependencyProperty.Register(
           "ArrowCap3",
           typeof(Point),
           typeof(Link),
           new FrameworkPropertyMetadata(new Point(0, 0))
        );

        /// <summary>
        /// Gray unless a caller assigns another brush; CalculatePoints never changes it.
        /// </summary>
        public static readonly DependencyProperty ArrowColorProperty = DependencyProperty.Register(
         "ArrowColor",
         typeof(Brush),
         typeof(Link),
         new FrameworkPropertyMetadata(Brushes.Gray)
        );
        public Brush ArrowColor
        {
            get { return (Brush)GetValue(ArrowColorProperty); }
            set { SetValue(ArrowColorProperty, value); }
        }

        /// <summary>
        /// Filled in from the destination field's type, and stays empty for a type that the switch
        /// does not match.
        /// </summary>
        public static readonly DependencyProperty TooltipTextProperty = DependencyProperty.Register(
            "TooltipText",
            typeof(string),
            typeof(Link),
            new FrameworkPropertyMetadata("")
        );
        public string TooltipText
        {
            get { return (string)GetValue(TooltipTextProperty); }
            set { SetValue(TooltipTextProperty, value); }
        }





        /// <summary>
        /// Computes the whole geometry in one pass. Example: an origin right anchor of (300,50), a
        /// destination left anchor of (445,90) and lane 1 put the vertical segment at 445 - 45 =
        /// 400. The path then runs through (300,50), (395,50), (400,55), (400,85), (405,90) and
        /// (445,90).
        /// </summary>
        public void CalculatePoints()
        {
            // Any exception, for instance from a null origin or destination, is caught below;
            // properties not yet written keep their previous values.
            try
            {
                Point beg_anch = origin.GetRightAnchorPoint();
                Point end_anch = destination.GetLeftAnchorPoint();

                double pos_finta = end_anch.X - (this.lane * 20 + 25); //  assume solo sempre 4 lane.
                // Half-width of each bend: the corners start and end 5 units from the vertical
                // segment, the same as the 5 by 5 ArcSize used for bent links.
                double difference_between_positions = 5;

                Point inter1, inter2, inter3, inter4;
                // Anchors less than 7 units apart vertically count as level. All four intermediate
                // points then collapse onto beg_anch.Y, so the path is one horizontal line at the
                // origin's height even when the end is up to 6 units higher or lower.
                if ( Math.Abs(beg_anch.Y - end_anch.Y) < 7)
                {
                    // Nel caso il beg e l'end si trovano alla stessa linea orizzontale basta una linea retta.
                    inter1 = new Point(beg_anch.X, beg_anch.Y);
                    inter2 = new Point(beg_anch.X, beg_anch.Y);
                    inter3 = new Point(end_anch.X, beg_anch.Y);
                    inter4 = new Point(end_anch.X, beg_anch.Y);
                    SetValue(ArcSizeProperty, new Size(0, 0));
                }
                else if (beg_anch.Y > end_anch.Y)
                {
                    // In questo caso origin si trova al di sopra di destination.
                    // La linea che unisce sarà una linea che comincia da beg_anch che farà una curva di 90° in basso
                    //poi un'altra curva di 90° in avanti e arriverà in end_anch.
                    inter1 = new Point(pos_finta - difference_between_positions, beg_anch.Y);
                    // Y grows downward in WPF, so in this branch the end anchor has the smaller Y;
                    // the bends step toward it by subtracting 5 at the start and adding 5 near the
                    // end.
                    inter2 = new Point(pos_finta, beg_anch.Y - difference_between_positions);
                    inter3 = new Point(pos_finta, end_anch.Y + difference_between_positions);
                    inter4 = new Point(pos_finta + difference_between_positions, end_anch.Y);
                    SetValue(Arc1SweepDirectionProperty, SweepDirection.Counterclockwise);
                    SetValue(Arc2SweepDirectionProperty, SweepDirection.Clockwise);
                    SetValue(ArcSizeProperty, new Size(5, 5));
                }
                else
                {
                    // In questo caso origin si trova al di sotto di destination.
                    // La linea che unisce sarà una linea che comincia da beg_anch che farà una curva di 90° in alto
                    //poi un'altra curva di 90° in avanti e arriverà in end_anch.
                    inter1 = new Point(pos_finta - difference_between_positions, beg_anch.Y);
                    // Mirror of the previous branch: here the end has the larger Y, so the offsets
                    // flip sign and so do the two sweep directions.
                    inter2 = new Point(pos_finta, beg_anch.Y + difference_between_positions);
                    inter3 = new Point(pos_finta, end_anch.Y - difference_between_positions);
                    inter4 = new Point(pos_finta + difference_between_positions, end_anch.Y);
                    SetValue(Arc1SweepDirectionProperty, SweepDirection.Clockwise);
                    SetValue(Arc2SweepDirectionProperty, SweepDirection.Counterclockwise);
                    SetValue(ArcSizeProperty, new Size(5, 5));
                }


                // evito valori negativi che provocano crash
                if (inter1.X < 0)
                    inter1.X = 0;
                if (inter2.X < 0)
                    inter2.X = 0;
                if (inter3.X < 0)
                    inter3.X = 0;
                if (inter4.X < 0)
                    inter4.X = 0;


                // Example: an end anchor of (445,90) puts the icon at (421,71).
                Point icona_link_pos = new Point(end_anch.X - 24, end_anch.Y - 19);

                // The vertices are written only after every point has been computed, so an
                // exception in the branches above leaves the old vertices in place.
                SetValue(StartProperty, beg_anch);
                SetValue(Intermediate1Property, inter1);
                SetValue(Intermediate2Property, inter2);
                SetValue(Intermediate3Property, inter3);
                SetValue(Intermediate4Property, inter4);
                SetValue(EndProperty, end_anch);

                SetValue(IconPositionProperty, icona_link_pos);






                // La freccia a fine linea.

                Point end_cap = end_anch;
                // Example: an end anchor of (445,90) gives caps at (441,88), (441,90) and
                // (441,92).
                Point arrow_cap_1 = new Point(end_anch.X - 4, end_anch.Y - 2);
                Point arrow_cap_2 = new Point(end_anch.X - 4, end_anch.Y);
                Point arrow_cap_3 = new Point(end_anch.X - 4, end_anch.Y + 2);

                SetValue(ArrowCap0Property, end_cap);
                SetValue(ArrowCap1Property, arrow_cap_1);
                SetValue(ArrowCap2Property, arrow_cap_2);
                SetValue(ArrowCap3Property, arrow_cap_3);


                // l'ICONA RAPPRESENTATIVA.
                string nome_destination_link = destination.GetNodeName();
                string origin_nome_link = origin.GetNodeName();
                // Matches on the runtime type of the destination's field. A null field or an
                // unlisted type matches no case, so Icon and TooltipText keep their previous
                // values.
                switch (destination.field)
                {
                    case FieldEmpty field_empty:
                        // An empty destination gets no icon at all.
                        SetValue(IconProperty, EFontAwesomeIcon.None);
                        SetValue(TooltipTextProperty, "La regola termina qui.");
                        break;
                    case FieldAttachmentReader field_attachment:
                        // The attachment tooltip names only the destination; every later case
                        // names both nodes.
                        SetValue(IconProperty, EFontAwesomeIcon.Solid_Paperclip);
                        SetValue(TooltipTextProperty, "Attachment Reader: " + nome_destination_link + ".");
                        break;
                    case FieldFilteringAndReplacing field_filtering_replacing:
                        SetValue(IconProperty, EFontAwesomeIcon.Solid_Filter);
                        SetValue(TooltipTextProperty, "Filtering and Replacement: " + nome_destination_link + " " + origin_nome_link + ".");
                        break;
                    case FieldRegExp field_regexp:
                        SetValue(IconProperty, EFontAwesomeIcon.Solid_Code);
                        SetValue(TooltipTextProperty, "Regular Expression: " + nome_destination_link + " " + origin_nome_link + ".");
                        break;
                    case FieldHTMLTag field_htmlTag:
                        SetValue(IconProperty, EFontAwesomeIcon.Solid_Tags);
                        SetValue(TooltipTextProperty, "HTML Tag: " + nome_destination_link + " " + origin_nome_link + ".");
                        break;
                    case FieldScriptCS field_scriptCS:
                        // Script is the one case that puts the origin's name before the
                        // destination's.
                        SetValue(IconProperty, EFontAwesomeIcon.Solid_Scroll);
                        SetValue(TooltipTextProperty, "Script: " + origin_nome_link + " " + nome_destination_link + ".");
                        break;
                    case FieldStartsWithContinuesUntil field_swithc:
                        SetValue(IconProperty, EFontAwesomeIcon.Solid_ExternalLinkAlt);
                        SetValue(TooltipTextProperty, "Starts with/Continues until: " + nome_destination_link + " " + origin_nome_link + ".");
                        break;
                }
            }
            catch
            {
                // Nel caso ci sono eccezioni crea problemi la creazione grafica, qui riusciamo a salvarli.
            }
        }
    }
}
