/*
 * Edits one email parser: the constructor binds the panel to the parser and fills the source
 * picker with one "all from" entry per email source, followed by an "only" and an "all except"
 * entry for each of that source's filters. The panel listens to the shared source list and to
 * every source's filter list, and any change there clears and rebuilds the picker, then assigns
 * back the value that was selected. The test button saves the parser and, if the dialog returns
 * true, runs it on the stored sample email and switches the main window to its output tab. Adding
 * a field opens a field edit tab in the main window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace EmailParserUI.EmailParsers
{
    /// <summary>
    /// Interaction logic for PanelEmailParser.xaml
    /// </summary>
    public partial class PanelEmailParser : CommonControls.EpItemPanel
    {
        /// <summary>
        /// The base panel receives the item and a null second argument. Items that are not an
        /// EmailParser get no data context, no picker entries and no collection listeners.
        /// </summary>
        public PanelEmailParser(Backend.Item item_to_modify) : base(item_to_modify, null)
        {
            this.InitializeComponent();

            if (item_to_modify is Backend.EmailParser == false) return;

            DataContext = item_to_modify as Backend.EmailParser;

            fill_email_combobox();

            // A null fields collection is replaced with an empty one, so the field list and
            // fields_dictionary can always enumerate it.
            if ((item_to_modify as Backend.EmailParser).fields == null) (item_to_modify as Backend.EmailParser).fields = new System.Collections.ObjectModel.ObservableCollection<Backend.FieldBase>();

            // With listeners on the source list and on each existing source's filter list, adding
            // or removing a source or a filter rebuilds the picker. Sources added later are hooked
            // up in Handle_CollectionChanged.
            Backend.Wrapper.email_sources.CollectionChanged += this.Handle_CollectionChanged;
            foreach (Backend.EmailSourceBase src in Backend.Wrapper.email_sources)
            {
                src.email_filters.CollectionChanged += this.Handle_CollectionChanged;
            }

            // Listeners are dropped while the panel is unloaded and restored, with a rebuild, when it loads again.
            this.Unloaded += (s, a) => set_collection_listeners(false);
            this.Loaded += (s, a) =>
            {
                set_collection_listeners(true);
                Handle_CollectionChanged(null, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
            };

        }

        private void set_collection_listeners(bool attach)
        {
            Backend.Wrapper.email_sources.CollectionChanged -= this.Handle_CollectionChanged;
            foreach (Backend.EmailSourceBase src in Backend.Wrapper.email_sources)
            {
                src.email_filters.CollectionChanged -= this.Handle_CollectionChanged;
            }
            if (!attach) return;
            Backend.Wrapper.email_sources.CollectionChanged += this.Handle_CollectionChanged;
            foreach (Backend.EmailSourceBase src in Backend.Wrapper.email_sources)
            {
                src.email_filters.CollectionChanged += this.Handle_CollectionChanged;
            }
        }

        // Handle the source list and filter list getting a new object inside it.  we add event listeners to the new items inside. 
        private void Handle_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Only the source list brings new sources whose filter lists need a listener, so a
                // filter list event goes straight to the rebuild. Remove, Move and Reset actions
                // add no listeners.
                if (sender is System.Collections.ObjectModel.ObservableCollection<Backend.EmailSourceBase>)
                {
                    if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace)
                    {
                        foreach (Backend.EmailSourceBase iii in e.NewItems)
                        {
                            iii.email_filters.CollectionChanged += this.Handle_CollectionChanged;
                        }
                    }
                }

                // The selected value is read before Clear empties the items, then assigned back
                // once the picker is refilled.
                var backup = combobox_pick_email.SelectedValue;

                combobox_pick_email.Items.Clear();
                fill_email_combobox();

                // this just forces it to refresh
                combobox_pick_email.SelectedValue = backup;
            }
            catch (Exception e30)
            {
                MainWindow err_win = Window.GetWindow(this) as MainWindow;
                if (err_win != null) err_win.W.G.ShowDebugMessageFromClient(e30.Message);
            }
        }

        /// <summary>
        /// Appends entries without clearing first, so the caller must clear. Entry ids keep the
        /// kinds apart: a source entry carries the source id, an "only" entry the filter id and an
        /// "all except" entry the negated filter id, so filter 7 gives 7 and -7.
        /// </summary>
        private void fill_email_combobox()
        {

            GetIconForItem converter = new GetIconForItem();

            foreach (EmailParserUI.Backend.EmailSourceBase iii in Backend.Wrapper.email_sources)
            {
                string email_address;
                // An empty address is shown as none, so such a source reads "all from none".
                if (iii.email_address.Length == 0)
                {
                    email_address = "none"; // NO TRANSLATE                    
                }
                else
                {
                    email_address = iii.email_address;
                }

                GetEmailsFromComboBoxItemData cbitem = new GetEmailsFromComboBoxItemData()
                {
                    description = "all from " + (email_address) + "",
                    id = iii.id
                };
                
                // The source's icon comes from the GetIconForItem converter, called with a null
                // parameter and culture.
                cbitem.icon = converter.Convert(iii, typeof(BitmapImage), null, null) as BitmapImage;
                
                int newid = combobox_pick_email.Items.Add(cbitem);

                foreach (EmailParserUI.Backend.EmailFilter filter in iii.email_filters)
                {
                    string filter_name;
                    if (filter.name.Length == 0) filter_name = "none"; // NO TRANSLATE
                    else filter_name = filter.name;

                    GetEmailsFromComboBoxItemData cbitem_filter_only = new GetEmailsFromComboBoxItemData()
                    {
                        description = "only " + (filter_name) + "",
                        id = filter.id
                    };

                    GetEmailsFromComboBoxItemData cbitem_filter_reverse = new GetEmailsFromComboBoxItemData()
                    {
                        description = "all except " + (filter_name) + "",
                        id = -filter.id
                    };

                    cbitem_filter_only.icon = new BitmapImage(new Uri("FontAwesome_f0b0.png", UriKind.Relative));
                    cbitem_filter_reverse.icon = new BitmapImage(new Uri("FontAwesome_f0b0.png", UriKind.Relative));

                    // Filter entries get a 10-pixel left margin that source entries do not,
                    // setting them apart below their source.
                    cbitem_filter_only.margin = new Thickness(10, 0, 0, 0);
                    cbitem_filter_reverse.margin = new Thickness(10, 0, 0, 0);

                    var tmp = combobox_pick_email.Items.Add(cbitem_filter_only);
                    tmp = combobox_pick_email.Items.Add(cbitem_filter_reverse);

                }
            }

        }

        private void button_cancel_Click(object sender, RoutedEventArgs e)
        {

        }




        /// <summary>
        /// Maps each field's get_field_from to its test_input_text, skipping fields where either is
        /// empty. When several fields share a get_field_from, the last one wins: fields reading
        /// "subject" with texts "a" then "b" leave "subject" mapped to "b". An exception ends the
        /// loop and returns the entries gathered so far.
        /// </summary>
        private Dictionary<string, string> fields_dictionary()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();

            try
            {
                foreach (Backend.FieldBase iii in (DataContext as Backend.EmailParser).fields)
                {
                    Backend.FieldBase net_field = iii;

                    if (net_field.test_input_text.Length > 0)
                    {
                        if (net_field.get_field_from.Length > 0)
                        {
                            // the key could already exist because we want to set multiple fields to the same inbuilt field
                            bool success = fields.Remove(net_field.get_field_from);
                            fields.Add(net_field.get_field_from, net_field.test_input_text);
                        }
                    }



                }
            }
            catch(Exception e2)
            {
            }
            return fields;


        }
        private void hyperlink_email_parsers_more_information_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://expensify.github.io/Manual/customcode.html"); // NO TRANSLATE
        }

        /// <summary>
        /// Saving comes first so that the test runs on the parser as it is currently edited.
        /// </summary>
        private void button_test_email_parser_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Save();

                MainWindow main_win = Window.GetWindow(this) as MainWindow;

                TestDialog dlg = new TestDialog((DataContext as Backend.EmailParser).name)
                {
                    Owner = main_win,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ShowInTaskbar = false
                };


                bool? dialog_result = dlg.ShowDialog();

                if (dialog_result == true)
                {
                    // Runs only when the dialog returned true. The sample email is built from the
                    // TestingEmail setting.
                    Backend.Wrapper.TestEmailParser(DataContext as Backend.EmailParser, new Backend.Email(Properties.Settings.Default.TestingEmail));

                    // After the test run, the main window's output refresh is signalled, the
                    // window is marked as testing, and it switches from the welcome panel to the
                    // output tab.
                    var tmp = main_win.force_output_refresh.Set();

                    main_win.we_are_testing = true;

                    main_win.W.HideWelcomePanelInOutputTab();
                    main_win.W.ShowOutputWindowTab();

                }

            }
            catch (Exception e3)
            {
                MessageBox.Show(e3.Message);
            }
        }

        private void hyperlink_email_parser_add_field(object sender, RoutedEventArgs e)
        {
            MainWindow main_win = Window.GetWindow(this) as MainWindow;

            try
            {
                // The edit tab is opened for this parser, with null as the second argument.
                Backend.FieldBase new_field = main_win.W.ShowTabEditField((DataContext as Backend.EmailParser), null);            
            }
            catch(Exception e1)
            {

                // Failures are reported through the main window's debug message.
                main_win.W.G.ShowDebugMessageFromClient("wtf " + e1.Message);
            }
        }
    }


    /// <summary>
    /// An item the list the user can pick from for the fields they can get data from.  It
    /// nicely displays the real name and the name the user sees
    /// </summary>
    public class ComboboxGetFieldsFromItem
    {
        public string displayed_name { get; set; }   // made for the user
        public string actual_field_name { get; set; } // made for the code
        public string category { get; set; } // made for the user
    }



}
