/*
 * Edits the ordered list of field names in the ActionRepeat held in DataContext, shown by a
 * ListBox bound to iterate_on_these_fields. Add opens a context menu whose template is an
 * AvailableFieldsListPanel, and picking a field there calls FieldSelected, which appends it.
 * Delete, Move up and Move down change the bound collection and then reselect a row.
 * DataContextChanged makes sure the collection exists before any of them run.
 */
using EmailParserUI.ApiClient.Model.Actions;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionRepeatPanel.xaml
    /// </summary>
    public partial class ActionRepeatPanel : EpItemSubPanel
    {

        public ActionRepeatPanel()
        {
            InitializeComponent();
        }


        private void button_add_new_field_Click(object sender, RoutedEventArgs e)
        {
            button_add_new_field.ContextMenu.IsOpen = true;
        }

        private void button_delete_field_Click(object sender, RoutedEventArgs e)
        {
            var fields = (this.DataContext as ActionRepeat).iterate_on_these_fields;

            // Selected items are copied out first because removing from the bound collection
            // changes SelectedItems while it would be enumerated.
            var items_to_remove = new string[listbox_cells.SelectedItems.Count];

            listbox_cells.SelectedItems.CopyTo(items_to_remove, 0);

            foreach (var item in items_to_remove)
                fields.Remove(item);

            // After deletion the first remaining row is selected; an empty list is left with no
            // selection.
            if (listbox_cells.Items.Count > 0)
                listbox_cells.SelectedIndex = 0;
        }

        private void button_move_up_Click(object sender, RoutedEventArgs e)
        {
            // Moving works only on exactly one selected row that is not already at the top.
            if (listbox_cells.SelectedIndex < 0)
                return;

            if (listbox_cells.SelectedItems.Count != 1)
                return;

            if (listbox_cells.SelectedIndex == 0)
                return;

            var fields = (this.DataContext as ActionRepeat).iterate_on_these_fields;

            var selected_index = listbox_cells.SelectedIndex;
            // Example: [A,B,C] with index 1 selected swaps to [B,A,C] and reselects index 0, so
            // the moved field stays selected for repeated clicks.
            Swap(fields, selected_index, selected_index - 1);
            selected_index--;

            if (selected_index >= 0)
                listbox_cells.SelectedIndex = selected_index;
        }

        private void button_move_down_Click(object sender, RoutedEventArgs e)
        {
            if (listbox_cells.SelectedIndex < 0)
                return;

            if (listbox_cells.SelectedItems.Count != 1)
                return;

            if (listbox_cells.Items.Count-1 == listbox_cells.SelectedIndex) //last cell
                return;

            var fields = (this.DataContext as ActionRepeat).iterate_on_these_fields;

            var selected_index = listbox_cells.SelectedIndex;
            // Mirror of moving up: index 1 in [A,B,C] gives [A,C,B] with index 2 selected.
            Swap(fields, selected_index, selected_index + 1);
            selected_index++;

            if (selected_index < fields.Count)
                listbox_cells.SelectedIndex = selected_index;
        }

        /// <summary>
        /// Exchanges two entries through the indexer, so on an observable collection each
        /// assignment reaches the bound ListBox as a replace.
        /// </summary>
        private void Swap<T>(IList<T> list, int indexA, int indexB)
        {
            T tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
        }


        private void button_add_new_field_context_menu_Opened(object sender, RoutedEventArgs e)
        {
            try
            {

                var ctx = sender as ContextMenu;

                var fields_panel = VisualTreeHelper.GetChild(ctx, 0) as AvailableFieldsListPanel;

                // Setting null before the real value forces DataContextChanged on the panel even
                // when the same object is assigned again, so it reloads its field list on every
                // open.
                fields_panel.DataContext = null;
                fields_panel.DataContext = this.DataContext;

                // The callback is reassigned on every open; any exception here, such as the
                // template root not being that panel, is swallowed and the menu opens without a
                // callback.
                fields_panel.selected_field_callback = FieldSelected;
            }
            catch { }
        }

        void FieldSelected(string field_name)
        {
            try
            {
                var fields = (this.DataContext as ActionRepeat).iterate_on_these_fields;

                button_add_new_field.ContextMenu.IsOpen = false;

                // A name already in the list is appended again; the new last row is then selected,
                // scrolled into view and focused.
                fields.Add(field_name);

                if (listbox_cells.Items.Count > 0)
                {
                    listbox_cells.SelectedIndex = listbox_cells.Items.Count - 1;
                    listbox_cells.ScrollIntoView(listbox_cells.SelectedItem);
                    listbox_cells.Focus();
                }
            }
            catch { }
        }

        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            var appLocation = Process.Start("https://bridatix.ee/en/enduserguide/Rakendused/Email/5.3.Actions/3.1.Repeat");
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A fresh empty collection lets the ListBox binding and the button handlers work on
            // actions that arrive with no fields.
            if (this.DataContext != null)
                if (this.DataContext is ActionRepeat)
                    if ((this.DataContext as ActionRepeat).iterate_on_these_fields == null)
                        (this.DataContext as ActionRepeat).iterate_on_these_fields = new ObservableCollection<string>();
        }
    }
}
