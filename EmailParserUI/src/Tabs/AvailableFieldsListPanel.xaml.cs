/*
 * Shows the field names that earlier processing steps produce for the Action set as this panel's
 * DataContext, and passes a chosen name to whatever is assigned to selected_field_callback. Each
 * DataContext change asks client for the name lists and flattens them into rows tagged with their
 * step id. The rows are grouped by that id, and the code then switches between the list and the
 * status text blocks that sit in the same grid row. A list selection, the Use button and Return in
 * the text box all lead to the same callback, so it must be assigned before any pick is reported.
 * The outer ScrollViewer takes over mouse-wheel scrolling from the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Actions;
using static EmailParserUI.ApiClient.Proxy;

namespace EmailParserUI.Tabs
{
    /// <summary>
    /// Interaction logic for AvailableFieldsListPanel.xaml
    /// </summary>
    public partial class AvailableFieldsListPanel : UserControl
    {
        public AvailableFieldsListPanel()
        {
            InitializeComponent();
        }

        public delegate void SelectedFieldCallbackType(string field_name);
        /// <summary>
        /// Single listener for picked names; while it is null, every pick is ignored.
        /// </summary>
        public SelectedFieldCallbackType selected_field_callback = null;

        private void listview_available_fields_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly added item is reported; a change that only deselects has no
            // added items and calls nothing.
            if (e.AddedItems.Count > 0)
                if (selected_field_callback != null)
                    selected_field_callback(
                                (e.AddedItems[0] as AvailableFieldListItem).field_name
                                 );
        }
        /// <summary>
        /// One list row: the name shown through DisplayMemberPath and the id of the step that
        /// produced it, which is the grouping key.
        /// </summary>
        class AvailableFieldListItem
        {
            public string field_name { get; set; } = "";
            public int parent_ep_item_id { get; set; } = -1;
        }

        private void button_manual_field_input_Click(object sender, RoutedEventArgs e)
        {
            // Unlike list entries, this text is not trimmed, so whitespace-only input still
            // reaches the callback.
            if (texbox_manual_field_input.Text.Length > 0)
                if (selected_field_callback != null)
                    selected_field_callback(texbox_manual_field_input.Text);
        }

        private void what_is_field_placeholder_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://docs.google.com/document/d/1IE9gTtBE36nrQ_o8d5_2hNmdU5NW3C4glM-Sbr4t5X0/edit/");
        }


        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null or non-Action context returns early and keeps whatever list was shown before.
            if (DataContext == null) return;
            if (!(DataContext is ApiClient.Model.Actions.Action)) return;

            try {
                ApiClient.Model.Actions.Action current_action = DataContext as ApiClient.Model.Actions.Action;

                // Math.Abs makes a negative id query the same step as its positive value: -7 and 7
                // both ask for 7.
                ObservableCollection<FieldNameList> all_field_names = client.GetFieldNamesGeneratedByPreviousItems(
                            Math.Abs(current_action.apply_to_output_from_id)
                    );

                listview_available_fields.ItemsSource = null;
                ObservableCollection<AvailableFieldListItem> lv_source = new ObservableCollection<AvailableFieldListItem>();
                // Blank or whitespace-only names are skipped, so a step whose names are all blank
                // adds no rows and no group.
                foreach (FieldNameList item in all_field_names)
                    foreach(string field in item.field_list.Where(name=>name.Trim().Length > 0))
                        lv_source.Add(new AvailableFieldListItem {
                            field_name = field,
                            parent_ep_item_id = item.item_id
                        });

                listview_available_fields.ItemsSource = lv_source;

                // Each rebuild binds a new collection with its own default view, so the group
                // description is added once per view and does not pile up. Each group header shows
                // the parent_ep_item_id value, so rows from items 3 and 5 form two groups.
                CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(listview_available_fields.ItemsSource);
                PropertyGroupDescription groupDescription = new PropertyGroupDescription("parent_ep_item_id");
                view.GroupDescriptions.Add(groupDescription);

                // The status text blocks overlap the list in the same grid row, so either the list
                // or the no-fields message is left visible, never both.
                if (listview_available_fields.Items.Count == 0)
                {
                    listview_available_fields.Visibility = Visibility.Hidden;
                    textblock_select_a_run_condition.Visibility = Visibility.Hidden;
                    textblock_action_is_detached.Visibility = Visibility.Hidden;
                    textblock_there_are_no_available_fields.Visibility = Visibility.Visible;
                } else
                {
                    listview_available_fields.Visibility = Visibility.Visible;
                    textblock_select_a_run_condition.Visibility = Visibility.Hidden;
                    textblock_there_are_no_available_fields.Visibility = Visibility.Hidden;
                    textblock_action_is_detached.Visibility = Visibility.Hidden;
                }
            } catch
            {
                listview_available_fields.ItemsSource = null;
                listview_available_fields.Visibility = Visibility.Hidden;
                textblock_select_a_run_condition.Visibility = Visibility.Hidden;
                textblock_action_is_detached.Visibility = Visibility.Hidden;
                textblock_there_are_no_available_fields.Visibility = Visibility.Visible;
            }
        }

        private void ListViewScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer current_sender = (ScrollViewer)sender;
            // Delta is positive when the wheel turns away from the user, so subtracting it scrolls
            // up: an offset of 300 with a Delta of 120 gives 180.
            current_sender.ScrollToVerticalOffset(current_sender.VerticalOffset - e.Delta);
            // Marking the tunnelling event handled stops the ListView's own scrolling from also
            // acting on the same wheel turn.
            e.Handled = true;
        }

        private void texbox_manual_field_input_KeyDown(object sender, KeyEventArgs e)
        {
            // Return does the same as the Use button, with the same empty-text and null-callback
            // checks.
            if(e.Key == Key.Return)
                if (texbox_manual_field_input.Text.Length > 0)
                    if (selected_field_callback != null)
                        selected_field_callback(texbox_manual_field_input.Text);
        }
    }
}
