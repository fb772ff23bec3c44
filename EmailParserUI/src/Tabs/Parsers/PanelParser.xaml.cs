/*
 * Fills this panel's source selector and applies sample rules to the loaded parser.
 * FillComboBoxExtractFieldsFrom rebuilds the combobox from the shared ItemsStore. It adds a header
 * per group when more than one group qualifies, then each source of that group, then two rows per
 * filter of that source: one for the filter and one for its negation. The list is rebuilt when the
 * DataContext becomes a Parser and whenever the store raises its change event. The constructor
 * subscribes to that event and Closing unsubscribes. Clicking a quick example first snapshots the
 * parser's current fields once, then fetches new ids on a worker thread, then swaps the parser's
 * fields for the example's on the UI thread.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System;
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Fields;
using EmailParserUI.ApiClient.Model.Sources;
using System.Threading.Tasks;
using System.Windows.Input;
using EmailParserUI.ApiClient.Model.Parsers;
using System.Diagnostics;

namespace EmailParserUI.Tabs.Parsers
{
    public class GetEmailsFromComboBoxItemData
    {
        #region Properties

        /// <summary>
        /// Source rows keep this zero margin; FillComboBoxExtractFieldsFrom sets a left indent of
        /// 10 on filter rows.
        /// </summary>
        public Thickness margin { get; set; } = new Thickness(0.0); // a margin between the border and combobox' items (value here is set explicitly)

        #endregion Properties

        /// <summary>
        /// Holds a source id, a filter id, or the negated filter id for a "not with" row; the sign
        /// alone tells a filter row from its negation.
        /// </summary>
        public int id { get; set; }
        public string description { get; set; }
        public BitmapImage icon { get; set; }
    };

    public class ComboBoxItemSeparator
    {
        /// <summary>
        /// Separator rows are not GetEmailsFromComboBoxItemData, so the selection handler returns
        /// early when one is picked.
        /// </summary>
        public readonly int id = 10000;
        public string text { get; set; } = "";
    };

    /// <summary>
    /// Interaction logic for PanelParser.xaml.
    /// </summary>
    public partial class PanelParser : EpItemPanel
    {
        /// <summary>
        /// These are the static sample parsers from Examples, so every panel lists the same
        /// instances.
        /// </summary>
        public List<QuickExamples.ExampleInfo> examples = new List<QuickExamples.ExampleInfo>
        {
            Examples.example_1,
            Examples.example_2,
            Examples.example_3,
        };

        #region Constructor, destructors, clone to forget

        public PanelParser() : base()
        {
            InitializeComponent();

            this.quick_examples_control.DataContext = examples;

            // The store's event holds a reference to this panel until Closing removes the handler.
            LeftPanelMainArrows.ItemsStore.SourcesFiltersParsersFieldsOrActionsListHaveChanged += this.Handle_CollectionChanged;
        }

        private void EpItemPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a Parser DataContext triggers a rebuild; any other context leaves the combobox
            // as it is.
            if (!(this.DataContext is Parser)) return;
            Parser p = this.DataContext as Parser;

            FillComboBoxExtractFieldsFrom();
        }

        public override void Closing()
        {
            try
            {
                base.Closing();

                LeftPanelMainArrows.ItemsStore.SourcesFiltersParsersFieldsOrActionsListHaveChanged -= this.Handle_CollectionChanged;
            }
            catch { }
        }

        #endregion Constructor, destructors, clone to forget

        /// <summary>
        /// Rebuilding clears the items and so the selection. The previous SelectedValue is put back
        /// with the selection handler detached, so the restore does not run it as a user change.
        /// </summary>
        private void Handle_CollectionChanged(object sender, List<(object, EventArgs)> e)
        {
            try
            {
                var prev_selection = this.combobox_extract_from.SelectedValue;
                
                FillComboBoxExtractFieldsFrom();

                this.combobox_extract_from.SelectionChanged -= this.Combobox_extract_from_SelectionChanged;
                // A null previous value means nothing was selected, so there is nothing to
                // restore.
                if (prev_selection != null)
                {
                    this.combobox_extract_from.SelectedValue = prev_selection;
                }
                this.combobox_extract_from.SelectionChanged += this.Combobox_extract_from_SelectionChanged;
            }
            catch { }            
        }

        private void Combobox_extract_from_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!(this.combobox_extract_from.SelectedItem is GetEmailsFromComboBoxItemData)) return;
            GetEmailsFromComboBoxItemData z = (GetEmailsFromComboBoxItemData)this.combobox_extract_from.SelectedItem;
            Parser parser = this.DataContext as Parser;
        }

        /// <summary>
        /// Groups come from dict_items_ids_by_group_number entries holding at least one id.
        /// just_one is computed before the two skips below, so a header can still appear when only
        /// one group ends up shown. For example, two listed groups with one filter each give:
        /// header, source, filter, negated filter, header, source, filter, negated filter.
        /// </summary>
        private void FillComboBoxExtractFieldsFrom()
        {
            this.combobox_extract_from.Items.Clear();

            GetIconForItem get_icon = new GetIconForItem();

            var list = LeftPanelMainArrows.ItemsStore.dict_items_ids_by_group_number.Where(kv => kv.Value.Count > 0).Select(kv => kv.Key).ToList();
            bool just_one = list.Count == 1;
            foreach (var group_number in list)
            {
                // A group number with no matching ItemGroup, or a group with no source, adds no
                // rows.
                ItemGroup item_group = LeftPanelMainArrows.ItemsStore.groups.FirstOrDefault(g => g.number == group_number);
                if (item_group == null) continue;
                if (LeftPanelMainArrows.ItemsStore.sources.Where(es => es.group_number == item_group.number).Count() == 0) continue; // skip the list if there are no items with this number

                // Insert a header

                if (!just_one)
                {
                    this.combobox_extract_from.Items.Add(new ComboBoxItemSeparator
                    {
                        text = $@"-- {item_group.name}"
                    });
                }

                foreach (Source email_source in LeftPanelMainArrows.ItemsStore.sources.Where(es => es.group_number == item_group.number))
                {
                    // add the source as a combobox item

                    var tmp_name = email_source.name.Length == 0 ? @"sssource" : email_source.name;
                    var cbid = new GetEmailsFromComboBoxItemData
                    {
                        description = $@"Source - {tmp_name}",
                        id = email_source.id,
                    };
                    // The GetIconForItem converter is called directly; a result that is not a
                    // BitmapImage becomes null through the as cast.
                    cbid.icon = get_icon.Convert(email_source, typeof(BitmapImage), null, null) as BitmapImage;
                    var combobox_index = this.combobox_extract_from.Items.Add(cbid);

                    // Add the filters of the email source

                    foreach (ApiClient.Model.Filters.Filter f in LeftPanelMainArrows.ItemsStore.filters.Where(f => f.filters_email_from_the_email_source_id == email_source.id))
                    {
                        var tmp_name_filter = f.name.Length == 0 ? @"ffffilter" : f.name;
                        var filter_id = new GetEmailsFromComboBoxItemData
                        {
                            description = $@"  with the filter ""{tmp_name_filter}""",
                            id = f.id,
                        };
                        // The negated row reuses the filter's id with a minus sign, so filter 7
                        // yields rows with ids 7 and -7.
                        var filter_negate_id = new GetEmailsFromComboBoxItemData
                        {
                            description = $@"  not with the filter ""{tmp_name_filter}""",
                            id = -f.id,
                        };
                        // Each row gets its own BitmapImage of the same packaged icon.
                        filter_id.icon = new BitmapImage(new Uri(@"pack://application:,,,/EmailParserUI;component/Images/icons8-filter-20_c.png", UriKind.RelativeOrAbsolute));
                        filter_negate_id.icon = new BitmapImage(new Uri(@"pack://application:,,,/EmailParserUI;component/Images/icons8-filter-20_c.png", UriKind.RelativeOrAbsolute));
                        filter_id.margin = new Thickness(10, 0, 0, 0);
                        filter_negate_id.margin = new Thickness(10, 0, 0, 0);
                        var _ = this.combobox_extract_from.Items.Add(filter_id);
                        var __ = this.combobox_extract_from.Items.Add(filter_negate_id);

                        // The parsers are going to extract a text from an email source/filter combination.
                        // So, is pointless to add parsers here.
                    }

                    // The parsers are going to extract a text from an email source/filter combination.
                    // So, is pointless to add parsers here.
                }
            }
        }

        private void hyperlink_parsers_more_information_Click(object sender, RoutedEventArgs e)
        {
            var _ = Process.Start(@"http://emailrules.dormerio.example/emailparserks/HelpParsers/CaptureTextFromEmail.htm");
        }

        private void quick_examples_control_ExampleClicked(EmailParserUI.ApiClient.Model.Item example_clicked, List<EmailParserUI.ApiClient.Model.Item> associated_items)
        {
            // Only Parser examples whose associated items are all Field are applied; anything else
            // leaves the store untouched.
            if (!(example_clicked is Parser)) return;
            if (associated_items.Where(i => !(i is Field)).Count() > 0) return; // recheck the associated items
            Parser loaded_parser = this.DataContext as Parser;

            // If examples has not be clicked yet, save the original settings

            if (this.quick_examples_control.GetOriginalSettings() == null)
            {
                // The snapshot is taken only on the first click. Later clicks therefore keep the
                // state from before any example was applied, not the fields of the previous
                // example.
                List<Item> original_associated_items = new List<Item>();
                foreach (var f in LeftPanelMainArrows.ItemsStore.fields.Where(f => f.belongs_to_the_parser_id == loaded_parser.id))
                {
                    original_associated_items.Add(LeftPanelMainArrows.ObjectCloner.CloneItem(f));
                }
                this.quick_examples_control.SaveOriginalSettings(LeftPanelMainArrows.ObjectCloner.CloneItem(loaded_parser), original_associated_items);
            }

            // The removal set is taken again on the UI thread just before the swap, so fields
            // attached by an earlier click are included.
            var loaded_parser_associated_fields = LeftPanelMainArrows.ItemsStore.fields.Where(f => f.belongs_to_the_parser_id == loaded_parser.id).ToList();

            var example_parser_associated_fields = associated_items.Cast<Field>().ToList();

            // One id per example field is requested from the API client off the UI thread. If any
            // request throws, the worker returns before touching the store, so no field is removed
            // or added.
            var t = Task.Run(() =>
            {
                Queue<int> new_ids = new Queue<int>();
                try
                {
                    foreach (var _ in example_parser_associated_fields)
                    {
                        new_ids.Enqueue((int)ApiClient.Proxy.client.GetNewId());
                    }
                }
                catch
                {
                    return;
                }

                // Store changes are made on the UI thread through the Dispatcher. The old fields
                // are removed first, then each example field is attached to the loaded parser.
                this.Dispatcher.Invoke(() =>
                {
                    // Remove the previous associated fields
                    loaded_parser_associated_fields = LeftPanelMainArrows.ItemsStore.fields.Where(x => x.belongs_to_the_parser_id == loaded_parser.id).ToList();
                    foreach (var f in loaded_parser_associated_fields)
                        LeftPanelMainArrows.ItemsStore.fields.Remove(f);

                    // Insert the new fields
                    foreach (var f in example_parser_associated_fields)
                    {
                        // Ids were enqueued in the same loop order and count as this loop, so each
                        // field takes its own id and the queue never runs dry.
                        f.id = new_ids.Dequeue();
                        f.belongs_to_the_parser_id = loaded_parser.id;
                        LeftPanelMainArrows.ItemsStore.fields.Add(f);
                    }
                });
            });
        }            
    }
}
