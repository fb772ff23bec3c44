/*
 * Edits an ActionStaticFields object's paired name and value lists as rows in a grid. When the
 * data context changes, the lists are copied into binded_list, which the grid shows. The buttons
 * rearrange that collection and then call FieldChangedHandler, which the cell text boxes also
 * raise on every keystroke; it writes the rows back to the data context as new lists, so the
 * action's properties change and the store saves them.
 */
using EmailParserUI.ApiClient.Model.Actions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace EmailParserUI.Tabs.Actions
{
    public partial class ActionStaticFieldsPanel : EpItemSubPanel
    {
        /// <summary>
        /// One grid row; the XAML cell templates bind to field_name and field_value by these exact
        /// property names.
        /// </summary>
        public class DataGridItem
        {
            public DataGridItem(String field_name, String field_value)
            {
                this.field_name = field_name;
                this.field_value = field_value;
            }

            public String field_name { get; set; }
            public String field_value { get; set; }
        }

        /// <summary>
        /// ItemsSource is assigned once in the constructor, so the grid keeps showing whichever
        /// collection this held then.
        /// </summary>
        ObservableCollection<DataGridItem> _list = new ObservableCollection<DataGridItem>();
        public ObservableCollection<DataGridItem> binded_list
        {
            get { return _list; }
            set { _list = value; }
        }

        public ActionStaticFieldsPanel()
        {
            this.InitializeComponent();

            datagrid_fields.ItemsSource = binded_list;
        }

        /// <summary>
        /// Rebuilds rows from the parallel lists by index: names [a, b] and values [1, 2] give rows
        /// (a,1) and (b,2). Another context type, or lists of unequal length, return before Clear
        /// and leave the previous rows in place.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext == null || !(this.DataContext is ActionStaticFields))
                return;

            ObservableCollection<String> field_names = ((ActionStaticFields)this.DataContext).field_names;
            ObservableCollection<String> field_values = ((ActionStaticFields)this.DataContext).field_values;

            if (field_names.Count != field_values.Count)
                return; //Invalid configuration.

            binded_list.Clear();

            for (int i = 0; i < field_names.Count; i++)
                binded_list.Add(new DataGridItem(field_names[i], field_values[i]));
        }

        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://vendor.example/help/StaticFields");
        }

        private void button_add_field_Click(object sender, RoutedEventArgs e)
        {
            // A blank row stays in the grid but is dropped on save unless a name is typed.
            binded_list.Add(new DataGridItem("", ""));

            FieldChangedHandler(sender, e);
        }

        private void button_up_field_Click(object sender, RoutedEventArgs e)
        {
            int selected_index = datagrid_fields.SelectedIndex;

            // Row 0 cannot move up; row 2 is removed and reinserted at 1, and the selection
            // follows so repeated clicks keep moving it.
            if (selected_index > 0)
            {
                var item = binded_list[selected_index];
                binded_list.RemoveAt(selected_index);
                binded_list.Insert(selected_index - 1, item);
                datagrid_fields.SelectedIndex = selected_index - 1;
            }

            FieldChangedHandler(sender, e);
        }

        private void button_down_field_Click(object sender, RoutedEventArgs e)
        {
            int selected_index = datagrid_fields.SelectedIndex;
            // With 3 rows, index 1 moves to 2 but index 2 fails the test and stays last.
            if (selected_index + 1 < datagrid_fields.Items.Count)
            {
                var item = binded_list[selected_index];
                binded_list.RemoveAt(selected_index);
                binded_list.Insert(selected_index + 1, item);
                datagrid_fields.SelectedIndex = selected_index + 1;
            }

            FieldChangedHandler(sender, e);
        }

        private void button_delete_field_Click(object sender, RoutedEventArgs e)
        {
            // Removing rows changes SelectedItems, so the selection is copied before anything is
            // removed.
            List<DataGridItem> selected_items = new List<DataGridItem>();
            foreach (DataGridItem item in datagrid_fields.SelectedItems)
                selected_items.Add(item);

            foreach (DataGridItem row in selected_items)
                binded_list.Remove(row);

            FieldChangedHandler(sender, e);
        }

        /// <summary>
        /// Up and Down act on SelectedIndex, one row, so they are enabled only for a single
        /// selection.
        /// </summary>
        private void datagrid_fields_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (datagrid_fields.SelectedItems.Count == 0)
            {
                button_delete_field.IsEnabled = false;
                button_up_field.IsEnabled = false;
                button_down_field.IsEnabled = false;
            }
            else if (datagrid_fields.SelectedItems.Count == 1)
            {
                button_delete_field.IsEnabled = true;
                button_up_field.IsEnabled = true;
                button_down_field.IsEnabled = true;
            }
            else //More than one selected item.
            {
                button_delete_field.IsEnabled = true;
                button_up_field.IsEnabled = false;
                button_down_field.IsEnabled = false;
            }
        }

        /// <summary>
        /// Rewrites both lists in grid order, skipping rows whose name is empty or whitespace: rows
        /// (a,1), ( ,2), (b,"") give names [a, b] and values [1, ""]. Dropping name and value
        /// together keeps the lists equal in length, which the data context handler requires.
        /// </summary>
        private void FieldChangedHandler(object sender, RoutedEventArgs e)
        {
            if (this.DataContext == null || !(this.DataContext is ActionStaticFields))
                return;

            ObservableCollection<String> field_names = new ObservableCollection<String>();
            ObservableCollection<String> field_values = new ObservableCollection<String>();

            foreach (DataGridItem item in binded_list)
            {
                if (item.field_name.Trim().Length == 0)
                    continue; //Skip empty field names.

                field_names.Add(item.field_name);
                field_values.Add(item.field_value);
            }

            ((ActionStaticFields)this.DataContext).field_names = field_names;
            ((ActionStaticFields)this.DataContext).field_values = field_values;
        }
    }
}
