/*
 * Edits a list of column values one under another (the Excel row, the fields sent to a web hook).
 * Columns is bound two-way; each edit hands back a new list, so the action's property changes
 * and the store saves it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.Tabs.Actions
{
    public partial class PanelColumnListVertical : UserControl
    {
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(
            "Columns", typeof(ObservableCollection<string>), typeof(PanelColumnListVertical),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => (d as PanelColumnListVertical).ShowColumns()));

        /// <summary>
        /// True only while Edit assigns the result of a text change, so the row being typed in is
        /// not torn down and rebuilt mid-keystroke.
        /// </summary>
        private bool is_editing;

        public PanelColumnListVertical()
        {
            InitializeComponent();
        }

        public ObservableCollection<string> Columns
        {
            get => (ObservableCollection<string>)GetValue(ColumnsProperty);
            set => SetValue(ColumnsProperty, value);
        }

        private void ShowColumns()
        {
            if (is_editing) return;

            stackpanel_columns.Children.Clear();
            // A null Columns shows no rows.
            var columns = Columns ?? new ObservableCollection<string>();
            for (int i = 0; i < columns.Count; i++)
            {
                // The loop variable of a for statement is shared by all iterations, so each row's
                // handlers capture this copy. With i, every handler would see the final count.
                int index = i;
                var row = new DockPanel { Margin = new Thickness(0, 2, 0, 0) };
                var button_remove = new Button { Content = "x", ToolTip = "Remove column", Width = 20 };
                // Removing a row redraws, so the rows below are rebuilt with new indexes and
                // labels: removing Column 1 of ["a", "b"] leaves "b" as Column 1.
                button_remove.Click += (s, e) => Edit(list => list.RemoveAt(index), true);
                DockPanel.SetDock(button_remove, Dock.Right);
                row.Children.Add(button_remove);
                row.Children.Add(new TextBlock { Text = "Column " + (index + 1) + ": ", Width = 70, VerticalAlignment = VerticalAlignment.Center });
                var textbox = new TextBoxWithPlaceHolderButton { Text = columns[index] };
                // Typing replaces one entry without a redraw, keeping the text box and its caret
                // in place.
                textbox.TextChanged += (s, e) => Edit(list => list[index] = textbox.Text, false);
                row.Children.Add(textbox);
                stackpanel_columns.Children.Add(row);
            }
        }

        private void Edit(System.Action<ObservableCollection<string>> change, bool redraw)
        {
            // The change is applied to a copy, and the copy is then assigned, so Columns receives
            // a new instance.
            var list = new ObservableCollection<string>(Columns ?? Enumerable.Empty<string>());
            change(list);
            // is_editing is cleared straight after the assignment, so later sets from the binding
            // redraw again.
            is_editing = !redraw;
            Columns = list;
            is_editing = false;
        }

        private void button_add_column_Click(object sender, RoutedEventArgs e)
        {
            Edit(list => list.Add(""), true);
        }
    }
}
