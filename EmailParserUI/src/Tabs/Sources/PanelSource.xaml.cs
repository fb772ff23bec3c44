/*
 * The source tab. On the left, the source's name, its type and the configuration panel of that
 * type; choosing another type puts a source of that type, with the same id, name, group and
 * enabled flag, in the store in place of this one (one instance per type is kept, so switching
 * back restores the edits). On the right, the source's emails one page at a time, searched and
 * sorted as the source supports, and the viewer of the selected email. The lists are read from
 * the backend on background tasks.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Sources;
using EmailParserUI.LeftPanelMainArrows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static EmailParserUI.ApiClient.Proxy;

namespace EmailParserUI.Tabs.Sources
{
    public partial class PanelSource : EpItemPanel
    {
        /// <summary>
        /// Page size: LoadPage asks for this many uids per page and derives the page count from it.
        /// </summary>
        private const int EMAILS_PER_PAGE = 50;

        /// <summary>
        /// Pairs each source type with the configuration panel created for it; a type missing here
        /// gets an empty configuration area.
        /// </summary>
        private readonly List<Tuple<Type, Type>> item_panel_correspondence = new List<Tuple<Type, Type>>()
        {
            new Tuple<Type, Type>(typeof(SourceFileSystemFolder), typeof(ConfigSourceFolder)),
            new Tuple<Type, Type>(typeof(SourceIMAP), typeof(ConfigSourceIMAP)),
            new Tuple<Type, Type>(typeof(SourcePOP), typeof(ConfigSourcePOP)),
            new Tuple<Type, Type>(typeof(SourceExchange), typeof(ConfigSourceExchange)),
            new Tuple<Type, Type>(typeof(SourceGmail), typeof(ConfigSourceGmail)),
            new Tuple<Type, Type>(typeof(SourceOffice365), typeof(ConfigSourceOffice365)),
        };

        /// <summary>
        /// Instances this tab has switched away from; the first one of a type is reused when that
        /// type is chosen again, keeping its edits.
        /// </summary>
        private readonly List<Source> previous_sources_cache = new List<Source>();
        /// <summary>
        /// Counted from 1; the paging handlers change it before LoadPage, and LoadPage writes back
        /// the page actually loaded.
        /// </summary>
        private int page_number = 1;
        private int total_number_of_emails = 0;
        /// <summary>
        /// Null until the first load; written by the background task and read on the UI thread.
        /// </summary>
        private SourceFeatureSet supported_features;

        public PanelSource()
        {
            InitializeComponent();
        }

        private Source source => DataContext as Source;

        /// <summary>
        /// No order is sent when the source is known not to sort; otherwise the chosen entry's Tag,
        /// or by_date_descending when nothing is chosen.
        /// </summary>
        private EmailSortOrder SortOrder => supported_features != null && !supported_features.sorting
            ? EmailSortOrder.none
            : (EmailSortOrder)((combobox_sort_order.SelectedItem as ComboBoxItem)?.Tag ?? EmailSortOrder.by_date_descending);

        private void EpItemPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Null or non-source values leave the panel unchanged.
            if (!(e.NewValue is Source new_source)) return;

            // Setting the selection here raises combobox_source_type_SelectionChanged, which
            // returns early because the types already match.
            combobox_source_type.SelectedItem = combobox_source_type.Items.Cast<ComboBoxItem>().FirstOrDefault(i => (Type)i.Tag == new_source.GetType());

            var correspondence = item_panel_correspondence.FirstOrDefault(c => c.Item1 == new_source.GetType());
            var current_panel = source_config_panel_place_holder.Children.Count > 0 ? source_config_panel_place_holder.Children[0] : null;
            // The configuration panel is replaced only when its type changes, so two sources of
            // the same type share the panel instance; the old panel is told it is closing first.
            if (current_panel?.GetType() != correspondence?.Item2)
            {
                (current_panel as EpItemSubPanel)?.Closing();
                source_config_panel_place_holder.Children.Clear();
                if (correspondence != null)
                {
                    source_config_panel_place_holder.Children.Add(Activator.CreateInstance(correspondence.Item2) as EpItemSubPanel);
                }
            }

            // Reloads from page 1 on first assignment or when the id or type differs, as after a
            // type switch; a new object for the same id and type keeps the current page.
            if (e.OldValue == null || (e.OldValue as Source)?.id != new_source.id || e.OldValue.GetType() != new_source.GetType())
            {
                page_number = 1;
                LoadPage(null, null);
            }
        }

        private void combobox_source_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores deselection and the state with no source.
            if (e.AddedItems.Count == 0 || source == null) return;

            var selected_type = (e.AddedItems[0] as ComboBoxItem).Tag as Type;
            // Also catches the selection set programmatically to match the current source.
            if (source.GetType() == selected_type) return;

            Source old_source = source;
            // The instance left behind is kept, so choosing its type again restores its
            // configuration.
            if (!previous_sources_cache.Contains(old_source)) previous_sources_cache.Add(old_source);

            // Reuses a kept instance of the chosen type, else creates one with its parameterless
            // constructor; id, name, enabled and group are copied so it stands for the same
            // source.
            Source new_source = previous_sources_cache.FirstOrDefault(s => s.GetType() == selected_type) ?? Activator.CreateInstance(selected_type) as Source;
            new_source.id = old_source.id;
            new_source.name = old_source.name;
            new_source.enabled = old_source.enabled;
            new_source.group_number = old_source.group_number;

            // The index is read before DataContext changes, and the store's entry at that position
            // is replaced; a source not in the store is only swapped in this panel.
            int index = ItemsStore.sources.IndexOf(old_source);
            // This raises EpItemPanel_DataContextChanged, which swaps the configuration panel and
            // reloads the list because the type differs.
            DataContext = new_source;
            if (index != -1)
            {
                ItemsStore.sources[index] = new_source;
            }
        }

        /// <summary>
        /// Reads one page of the source's email ids and then their headers, and fills the list;
        /// when an email id is given, it is selected and shown once the page is there.
        /// </summary>
        private void LoadPage(string uid_to_show, string field_name)
        {
            // A SourceEmpty has no emails to list.
            if (source == null || source is SourceEmpty) return;

            // Control values are copied here because the background task must not read controls.
            int source_id = source.id;
            string search_query = textbox_search.Text;
            EmailSortOrder sort_order = SortOrder;
            int page = page_number;
            textblock_page.Text = "Loading...";

            Task.Run(() =>
            {
                try
                {
                    // Features are read again on every load, so search and sort follow what the
                    // source currently supports.
                    supported_features = client.GetSourceSupportedFeatures(source_id);
                    if (!supported_features.listing)
                    {
                        Dispatcher.Invoke(() => textblock_page.Text = "This source cannot list its emails.");
                        return;
                    }
                    // To show a given email, the backend supplies the page that holds it under the
                    // current sort order, replacing the requested page.
                    if (uid_to_show != null)
                    {
                        // Pages count from 1; a source that cannot tell the page answers 0.
                        page = Math.Max(1, client.GetEmailPageNumber(source_id, uid_to_show, sort_order));
                    }

                    // The search text is sent only when the source supports searching; otherwise
                    // the query is empty.
                    var uids_task = BackendTask.WaitFor(client.BeginTaskGetEmailUids(supported_features.searching ? search_query : "", sort_order, source_id, page, EMAILS_PER_PAGE), client.GetTaskResultGetEmailUids, r => r.status, r => r.error_message);
                    EmailUidsSubset subset = uids_task.result;
                    ObservableCollection<BriefEmail> emails = new ObservableCollection<BriefEmail>();
                    // An empty page skips the second backend call and shows an empty list.
                    if (subset.uids.Count > 0)
                    {
                        emails = BackendTask.WaitFor(client.BeginTaskGetListOfBriefEmails(source_id, subset.uids), client.GetTaskResultGetListOfBriefEmails, r => r.status, r => r.error_message).result;
                    }

                    Dispatcher.Invoke(() =>
                    {
                        page_number = page;
                        total_number_of_emails = subset.total_number_of_emails;
                        // Ceiling division with a minimum of 1: 0 emails give 1 page, 50 give 1,
                        // 51 give 2, 120 give 3.
                        int pages = Math.Max(1, (total_number_of_emails + EMAILS_PER_PAGE - 1) / EMAILS_PER_PAGE);
                        textblock_page.Text = "Page " + page_number + " of " + pages + " (" + total_number_of_emails + " emails)";
                        button_previous_page.IsEnabled = page_number > 1;
                        // Next stays enabled only below the last page, which bounds page_number++
                        // in the next-page handler.
                        button_next_page.IsEnabled = page_number < pages;
                        textbox_search.IsEnabled = supported_features.searching;
                        combobox_sort_order.IsEnabled = supported_features.sorting;
                        listview_emails.ItemsSource = emails;

                        if (uid_to_show != null)
                        {
                            var brief = emails.FirstOrDefault(b => b.uid == uid_to_show) ?? new BriefEmail { uid = uid_to_show, email_source_id = source_id };
                            // The handler is detached so that selecting the item does not also
                            // show the email with no field name; it is shown once below with
                            // field_name.
                            listview_emails.SelectionChanged -= listview_emails_SelectionChanged;
                            listview_emails.SelectedItem = brief;
                            listview_emails.SelectionChanged += listview_emails_SelectionChanged;
                            ShowBriefEmail(brief, field_name);
                        }
                    });
                }
                catch (Exception ex)
                {
                    // Any failure shows its message in the page label and leaves the list as it
                    // was.
                    Dispatcher.Invoke(() => textblock_page.Text = ex.Message);
                }
            });
        }

        public void ShowEmail(string email_uid, string field_name)
        {
            LoadPage(email_uid, field_name);
        }

        /// <summary>
        /// The viewer reads one email at a time; a request made while it reads is dropped.
        /// </summary>
        private void ShowBriefEmail(BriefEmail brief_email, string field_name)
        {
            if (panel_email_viewer.IsBusy()) return;

            panel_email_viewer.DataContext = brief_email;
            panel_email_viewer.UpdateShownEmail(brief_email.email_source_id, brief_email.uid, field_name);
        }

        private void listview_emails_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a single selection changes the viewer; selecting several emails, such as for
            // processing again, leaves it as it was.
            if (listview_emails.SelectedItems.Count == 1)
            {
                ShowBriefEmail(listview_emails.SelectedItem as BriefEmail, null);
            }
        }

        private void menuitem_process_again_Click(object sender, RoutedEventArgs e)
        {
            // The uids are copied on the UI thread before the background call.
            var uids = new ObservableCollection<string>(listview_emails.SelectedItems.Cast<BriefEmail>().Select(b => b.uid));
            if (uids.Count == 0 || source == null) return;

            int source_id = source.id;
            Task.Run(() =>
            {
                try
                {
                    // Failures only reach the debug output.
                    client.AddEmailUidsToTheProcessingQueue(uids, source_id);
                }
                catch (Exception ex)
                {
                    DebugModeHelper.ShowDebugMessage(ex.Message);
                }
            });
        }

        private void button_refresh_Click(object sender, RoutedEventArgs e)
        {
            LoadPage(null, null);
        }

        private void combobox_sort_order_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // IsLoaded skips selection changes raised while the XAML loads; the page number is
            // kept when the order changes.
            if (IsLoaded) LoadPage(null, null);
        }

        private void textbox_search_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // A new search starts from page 1.
                page_number = 1;
                LoadPage(null, null);
            }
        }

        private void button_previous_page_Click(object sender, RoutedEventArgs e)
        {
            // Never goes below page 1.
            page_number = Math.Max(1, page_number - 1);
            LoadPage(null, null);
        }

        private void button_next_page_Click(object sender, RoutedEventArgs e)
        {
            // Not bounded here; each load disables the next button on the last page.
            page_number++;
            LoadPage(null, null);
        }
    }
}
