/*
 * Shows importable examples as a two-column grid of clickable names and descriptions, and raises
 * ExampleClicked both for an example click and for the restore link. Setting DataContext to a
 * List<ExampleInfo> rebuilds the grid, and each hyperlink carries its ExampleInfo as DataContext
 * so the click handler can read it back. SaveOriginalSettings stores an item and its associated
 * items and enables the restore link, which replays them through ExampleClicked, so a subscriber
 * handles a restore exactly like an import.
 */
using EmailParserUI.ApiClient.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace EmailParserUI.Tabs
{
    /// <summary>
    /// Interaction logic for QuickExamples.xaml
    /// </summary>
    public partial class QuickExamples : UserControl
    {
        /// <summary>
        /// One row of the list: the item to import, the link text, the description text and the
        /// items passed along with it; name and description start empty rather than null.
        /// </summary>
        public class ExampleInfo { public Item  item; public string name = ""; public string description = ""; public List<Item> associated_items = new List<Item>(); }
        public delegate void ExampleClickedEventHandler(Item example_clicked, List<Item> associated_items);
        public event ExampleClickedEventHandler ExampleClicked;
        Item original_settings;
        List<Item> original_settings_associated_items;

        public QuickExamples()
        {
            InitializeComponent();
            // Disabling the TextBlock also disables the Hyperlink inside it, so restore can't be
            // clicked until non-null settings are saved.
            textblock_link_restore_settings.IsEnabled = false;
        }

        public void SaveOriginalSettings(Item original_settings, List<Item> associated_items)
        {
            this.original_settings = original_settings;
            this.original_settings_associated_items = associated_items;

            // Passing null clears the saved settings and disables the link again.
            textblock_link_restore_settings.IsEnabled = (this.original_settings != null);
        }

        public Tuple<Item, List<Item>> GetOriginalSettings()
        {
            // Returns null, not a tuple with empty parts, when nothing has been saved.
            if(original_settings == null)
            {
                return null;
            }

            return new Tuple<Item, List<Item>>(original_settings, original_settings_associated_items);
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other DataContext, including null, leaves the current rows in place.
            if (!(DataContext is List<ExampleInfo>))
            {
                return;
            }

            grid_examples.Children.Clear();
            grid_examples.RowDefinitions.Clear();
            // Starts at -1 so the first increment puts the first example in row 0; an empty list
            // leaves the grid with no rows.
            int this_row = -1;
            foreach (ExampleInfo ei in (DataContext as List<ExampleInfo>))
            {
                grid_examples.RowDefinitions.Add(new RowDefinition());
                this_row++;

                TextBlock tb1 = new TextBlock();
                tb1.ToolTip = "Click to import this example";
                {
                    Hyperlink link = new Hyperlink();
                    // The click handler recovers the example from here rather than from a list
                    // index.
                    link.DataContext = ei;
                    link.Inlines.Add(ei.name);
                    link.Click += Hyperlink_Click;

                    tb1.Inlines.Add(link);
                    tb1.Margin = new Thickness(0, 0, 10, 3);
                    Grid.SetRow(tb1, this_row);
                    Grid.SetColumn(tb1, 0);
                    grid_examples.Children.Add(tb1);
                }

                TextBlock tb2 = new TextBlock();
                tb2.TextWrapping = TextWrapping.Wrap;
                {
                    tb2.Text = ei.description;
                    tb2.Margin = new Thickness(0, 0, 10, 3);
                    Grid.SetRow(tb2, this_row);
                    Grid.SetColumn(tb2, 1);
                    grid_examples.Children.Add(tb2);
                }
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if(ExampleClicked != null)
            {
                if(sender is Hyperlink)
                {
                    if((sender as Hyperlink).DataContext is ExampleInfo)
                    {
                        // Passes the example's item and its associated_items list to the handler
                        // as they are.
                        ExampleClicked(((sender as Hyperlink).DataContext as ExampleInfo).item, (((sender as Hyperlink).DataContext as ExampleInfo).associated_items));
                    }
                }
            }
        }

        private void hyperlink_restore_settings_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no handler is attached or no settings were saved.
            if (ExampleClicked != null && original_settings != null)
            {
                ExampleClicked(original_settings,original_settings_associated_items);
            }
        }
    }
}
