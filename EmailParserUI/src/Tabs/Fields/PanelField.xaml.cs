/*
 * Edits one Field held in the shared ItemsStore and keeps that store pointing at the object
 * currently shown. Each time DataContext changes, the panel lays itself out for the field's
 * capture method, loads the matching config sub-panel, and queues a refill of the "capture text
 * from" list. Choosing another capture method builds a Field of that type, or reuses one cached
 * earlier, and copies over the name, source, id and common settings. It then puts the new object
 * in the old one's slot in Store.fields and makes it the DataContext, which runs the layout step
 * again. The panel subscribes once to Store.fields changes so the source list stays current, and
 * Closing removes that subscription.
 */
using EmailParserUI.ApiClient.Model.Fields;
using EmailParserUI.ApiClient.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Data;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using static EmailParserUI.ApiClient.Model.Fields.FieldStartsWithContinuesUntil;
using EmailParserUI.ApiClient.Model.Parsers;
using EmailParserUI.ApiClient.Model.Sources;

namespace EmailParserUI.Tabs.Fields
{
    using Store = global::EmailParserUI.LeftPanelMainArrows.ItemsStore;

    public partial class PanelField : EpItemPanel
    {
        /// <summary>
        /// Holds field objects the user has switched away from, so returning to a capture method
        /// brings back that method's own settings. Lookups match the exact runtime type and the
        /// field's id and take the first hit, and objects are compared by reference when added.
        /// </summary>
        List<Field> field_cache = new List<Field>();

        /// <summary>
        /// DataContextChanged runs on every capture-method switch. Without this flag, each switch
        /// would attach one more CollectionChanged handler, and every store change would then
        /// refill the combobox once per handler.
        /// </summary>
        bool already_subscribed_to_field_list_changes = false;
        public PanelField()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs whenever the panel gets a new Field, including when
        /// combobox_text_capture_method_SelectionChanged assigns DataContext. The whole body sits
        /// inside a try with an empty catch, so a failure at any step leaves the layout and
        /// sub-panel as far as they got.
        /// </summary>
        private void EpItemPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
   
            try
            {
                // A null or non-Field DataContext is ignored, and the controls keep the state of
                // the last field shown.
                if (!(e.NewValue is Field))
                    return;
                Field field = DataContext as Field;
                // The parent parser is found by belongs_to_the_parser_id. The deferred refill at
                // the end uses it to offer only the fields of this same parser.
                Parser parent_parser = Store.parsers.FirstOrDefault(ep => ep.id == field.belongs_to_the_parser_id);
                // The new Field takes over the old one's slot in Store.fields, so the list keeps
                // its position. In the method-switch path that uses a cached field, the store slot
                // has already been replaced before DataContext is set, so IndexOf returns -1 here
                // and nothing is written.
                if (e.OldValue != null)
                {
                    if (e.OldValue is Field)
                    {
                        int i = Store.fields.IndexOf(e.OldValue as Field);
                        if (i != -1)
                        {
                            Store.fields[i] = e.NewValue as Field;
                        }
                    }
                }

                // The subscription is made here rather than in the constructor, and it is removed
                // again in Closing.
                if (!already_subscribed_to_field_list_changes)
                {
                    Store.fields.CollectionChanged += Fields_CollectionChanged;
                    already_subscribed_to_field_list_changes = true;
                }


                // Each capture method sets the same group of controls. Text-based methods show the
                // text test area and its header, show the source picker, give the test column 3*
                // width beside the splitter, and keep the name grid in column 0.
                if (field is FieldStartsWithContinuesUntil)
                {
                    testing_area_for_text_fields.Visibility = Visibility.Visible;
                    testing_area_for_attachments.Visibility = Visibility.Collapsed;

                    grid_test_area_header_text_field.Visibility = Visibility.Visible;
                    grid_test_area_header_attachment.Visibility = Visibility.Collapsed;

                    combobox_capture_field_from.Visibility = Visibility.Visible;
                    textblock_capture_text_from.Visibility = Visibility.Visible;

                    // The 3* width and the 2* of column 0 split the panel 40/60 until the user
                    // drags the splitter.
                    test_column.Width = new GridLength(3, GridUnitType.Star);
                    splitter_main_window.Visibility = Visibility.Visible;
                    grid_for_textbox_field_name.SetValue(Grid.ColumnSpanProperty, 1);
                }
                else if (field is FieldRegExp)
                {
                    testing_area_for_text_fields.Visibility = Visibility.Visible;
                    testing_area_for_attachments.Visibility = Visibility.Collapsed;

                    grid_test_area_header_text_field.Visibility = Visibility.Visible;
                    grid_test_area_header_attachment.Visibility = Visibility.Collapsed;

                    combobox_capture_field_from.Visibility = Visibility.Visible;
                    textblock_capture_text_from.Visibility = Visibility.Visible;

                    test_column.Width = new GridLength(3, GridUnitType.Star);
                    splitter_main_window.Visibility = Visibility.Visible;
                    grid_for_textbox_field_name.SetValue(Grid.ColumnSpanProperty, 1);
                }
                else if (field is FieldHTMLTag)
                {
                    testing_area_for_text_fields.Visibility = Visibility.Visible;
                    testing_area_for_attachments.Visibility = Visibility.Collapsed;

                    grid_test_area_header_text_field.Visibility = Visibility.Visible;
                    grid_test_area_header_attachment.Visibility = Visibility.Collapsed;

                    combobox_capture_field_from.Visibility = Visibility.Visible;
                    textblock_capture_text_from.Visibility = Visibility.Visible;

                    test_column.Width = new GridLength(3, GridUnitType.Star);
                    splitter_main_window.Visibility = Visibility.Visible;
                    grid_for_textbox_field_name.SetValue(Grid.ColumnSpanProperty, 1);
                }
                else if (field is FieldAttachmentReader)
                {
                    testing_area_for_text_fields.Visibility = Visibility.Collapsed;
                    testing_area_for_attachments.Visibility = Visibility.Visible;

                    grid_test_area_header_text_field.Visibility = Visibility.Collapsed;
                    grid_test_area_header_attachment.Visibility = Visibility.Visible;

                    combobox_capture_field_from.Visibility = Visibility.Collapsed;
                    textblock_capture_text_from.Visibility = Visibility.Collapsed;

                    test_column.Width = new GridLength(3, GridUnitType.Star);
                    splitter_main_window.Visibility = Visibility.Visible;
                    grid_for_textbox_field_name.SetValue(Grid.ColumnSpanProperty, 3);
                }
                else if (field is FieldFilteringAndReplacing)
                {
                    testing_area_for_text_fields.Visibility = Visibility.Visible;
                    testing_area_for_attachments.Visibility = Visibility.Collapsed;

                    grid_test_area_header_text_field.Visibility = Visibility.Visible;
                    grid_test_area_header_attachment.Visibility = Visibility.Collapsed;

                    combobox_capture_field_from.Visibility = Visibility.Visible;
                    textblock_capture_text_from.Visibility = Visibility.Visible;

                    test_column.Width = new GridLength(3, GridUnitType.Star);
                    splitter_main_window.Visibility = Visibility.Visible;
                    grid_for_textbox_field_name.SetValue(Grid.ColumnSpanProperty, 1);
                }
                else if (field is FieldScriptCS)
                {
                    testing_area_for_text_fields.Visibility = Visibility.Visible;
                    testing_area_for_attachments.Visibility = Visibility.Collapsed;

                    grid_test_area_header_text_field.Visibility = Visibility.Visible;
                    grid_test_area_header_attachment.Visibility = Visibility.Collapsed;

                    combobox_capture_field_from.Visibility = Visibility.Visible;
                    textblock_capture_text_from.Visibility = Visibility.Visible;

                    test_column.Width = new GridLength(3, GridUnitType.Star);
                    splitter_main_window.Visibility = Visibility.Visible;
                    grid_for_textbox_field_name.SetValue(Grid.ColumnSpanProperty, 1);
                }
                else if (field is FieldScriptJS)
                {
                    testing_area_for_text_fields.Visibility = Visibility.Visible;
                    testing_area_for_attachments.Visibility = Visibility.Collapsed;

                    grid_test_area_header_text_field.Visibility = Visibility.Visible;
                    grid_test_area_header_attachment.Visibility = Visibility.Collapsed;

                    combobox_capture_field_from.Visibility = Visibility.Visible;
                    textblock_capture_text_from.Visibility = Visibility.Visible;

                    test_column.Width = new GridLength(3, GridUnitType.Star);
                    splitter_main_window.Visibility = Visibility.Visible;
                    grid_for_textbox_field_name.SetValue(Grid.ColumnSpanProperty, 1);
                }

                else if (field is FieldEmpty)
                {
                    testing_area_for_text_fields.Visibility = Visibility.Collapsed;
                    testing_area_for_attachments.Visibility = Visibility.Collapsed;

                    grid_test_area_header_text_field.Visibility = Visibility.Collapsed;
                    grid_test_area_header_attachment.Visibility = Visibility.Collapsed;

                    combobox_capture_field_from.Visibility = Visibility.Collapsed;
                    textblock_capture_text_from.Visibility = Visibility.Collapsed;

                    test_column.Width = GridLength.Auto;
                    splitter_main_window.Visibility = Visibility.Collapsed;
                    grid_for_textbox_field_name.SetValue(Grid.ColumnSpanProperty, 3);

                }
                else
                {
                    // A Field subclass not listed above gets no layout, no sub-panel and no source
                    // refill.
                    return;
                }


                

                // FieldEmpty is left out of this test, so it reaches the return below. It loads no
                // config sub-panel and also skips the deferred source refill.
                if (DataContext is FieldStartsWithContinuesUntil ||
                    DataContext is FieldRegExp ||
                    DataContext is FieldHTMLTag ||
                    DataContext is FieldAttachmentReader ||
                    DataContext is FieldFilteringAndReplacing ||
                    DataContext is FieldScriptCS ||
                    DataContext is FieldScriptJS)
                {
                    // Maps the model type to the type of its config sub-panel. The guard above
                    // covers every arm, so the default arm is reached only if the two lists fall
                    // out of step.
                    Type field_capture_method_panel_type = DataContext switch
                    {
                        FieldStartsWithContinuesUntil => typeof(ConfigFieldStartsAfterContinuesUntil),
                        FieldRegExp => typeof(ConfigFieldRegularExpressionMatch),
                        FieldHTMLTag => typeof(ConfigFieldHTMLTag),
                        FieldAttachmentReader => typeof(ConfigFieldAttachmentReader),
                        FieldFilteringAndReplacing => typeof(ConfigFieldTextFilteringAndReplacing),
                        FieldScriptCS => typeof(ConfigFieldScriptCS),
                        FieldScriptJS => typeof(ConfigFieldScriptJS),
                        _ => throw new Exception("internal error: unknown field type"),
                    };

                    // Finds the type of the sub-panel already hosted. Most sub-panels are wrapped
                    // in a ScrollViewer, so its Content is inspected. The C# script panel is
                    // hosted bare, so the child itself is used.
                    Type current_panel_type = null;
                    if (field_capture_method_panel_place_holder.Children.Count > 0)
                    {
                        if (field_capture_method_panel_place_holder.Children[0] is ScrollViewer)
                        {
                            current_panel_type = (field_capture_method_panel_place_holder.Children[0] as ScrollViewer).Content.GetType();
                        }
                        else
                        {
                            current_panel_type = field_capture_method_panel_place_holder.Children[0].GetType();
                        }
                    }
                    // A new sub-panel is built only when the type changes. Moving between two
                    // fields with the same capture method keeps the existing sub-panel instance.
                    if (field_capture_method_panel_type != current_panel_type)
                    {
                        // The new sub-panel is created first. The old one is then given its
                        // Closing call before it is removed from the tree.
                        EpItemSubPanel item = Activator.CreateInstance(field_capture_method_panel_type) as EpItemSubPanel;
                        // close existing childs
                        var existing_child_panel = GetChildOfType<EpItemSubPanel>(field_capture_method_panel_place_holder);
                        if (existing_child_panel != null)
                        {
                            existing_child_panel.Closing();
                        }
                        field_capture_method_panel_place_holder.Children.Clear();

                        // The C# script sub-panel goes in directly, with no margin and no
                        // ScrollViewer, which is why the type check above has an else branch for a
                        // bare child.
                        if (item is ConfigFieldScriptCS)
                        {
                            field_capture_method_panel_place_holder.Children.Add(item);

                        }
                        else
                        {


                            // Every other sub-panel gets a 3-pixel margin and a vertical scrollbar
                            // that appears only when its content is taller than the row. The
                            // "choose a capture method" hint that shares this grid cell is then
                            // collapsed.
                            item.Margin = new Thickness(3);
                            var scroll_viewer = new ScrollViewer();
                            scroll_viewer.Content = item;
                            scroll_viewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                            var index = field_capture_method_panel_place_holder.Children.Add(scroll_viewer);
                            textblock_choose_a_field_type_hint.Visibility = Visibility.Collapsed;
                        }
                    }
                }
                else
                {
                    return;
                }


                // The refill is queued on the dispatcher, so it runs after this handler and any
                // DataContext change it triggered have finished. It offers only the fields whose
                // belongs_to_the_parser_id matches the parent parser.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    PopulateComboboxGetFieldsFrom(Store.fields.Where(f => f.belongs_to_the_parser_id == parent_parser.id));
                }));

            }
            catch
            {
            }

        }
        /// <summary>
        /// Releases what this panel holds. It detaches from the shared Store.fields, closes the
        /// hosted config sub-panel, and closes both testing areas. The base Closing runs first. All
        /// steps are in one try with an empty catch, so a throw at any step skips the steps after
        /// it.
        /// </summary>
        public override void Closing()
        {
            try
            {
                base.Closing();

                Field field = DataContext as Field;
                Parser parent_parser = Store.parsers.First(ep => ep.id == field.belongs_to_the_parser_id);

                Store.fields.CollectionChanged -= Fields_CollectionChanged;

                var existing_child_panel = GetChildOfType<EpItemSubPanel>(field_capture_method_panel_place_holder);
                if (existing_child_panel != null)
                {
                    existing_child_panel.Closing();
                }
                testing_area_for_attachments.Closing();
                testing_area_for_text_fields.Closing();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Refills the source list when Store.fields changes. Example: switching capture method
        /// replaces the slot of field id 42 with a new object that also has id 42. That Replace is
        /// the panel's own swap, so it returns early and the combobox is not rebuilt mid-switch.
        /// </summary>
        private void Fields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                if (e.NewItems.Count > 0 && e.OldItems.Count > 0)
                {
                    if (e.NewItems[0] is Field && DataContext is Field)
                    {
                        // it actually may have changed, if this is a different item (i.e. collection history)
                        if ((e.NewItems[0] as Field).id == (DataContext as Field).id)
                        {
                            // this is a 'replace' event in the colleciton. don't refill the comboboz!
                            return;
                        }
                    }
                }
            }

            // Here the whole store collection is passed, so every named field in the store is
            // offered, not only those of the parent parser as in the deferred call.
            if (sender is ObservableCollection<Field> new_fields)
            {
                PopulateComboboxGetFieldsFrom(new_fields); 
            }
                
        }


        /// <summary>
        /// Rebuilds the items of the "capture text from" combobox. Fixed internal source fields
        /// come first under "Internal Source Fields", then the other fields by name under "Other
        /// Fields". A ListCollectionView grouped on category supplies the group headers drawn by
        /// the GroupStyle in the XAML.
        /// </summary>
        private void PopulateComboboxGetFieldsFrom(IEnumerable<Field> other_fields)
        {
            try
            {
                // The selected value is saved before ItemsSource is replaced, because the new item
                // objects do not contain the old selected instance.
                string? selected_field_name = combobox_capture_field_from.SelectedValue != null ? combobox_capture_field_from.SelectedValue as string : null;

                List<ComboboxGetFieldsFromItem> items = new List<ComboboxGetFieldsFromItem>();
                // The category strings are the group names shown in bold above each block of
                // items.
                string category2 = @"Internal Source Fields";
                string category1 = @"Other Fields";
                items.Add(new ComboboxGetFieldsFromItem() { displayed_name = Fields.Constants.FIELD_SUBJECT, actual_field_name = Fields.Constants.FIELD_SUBJECT, category = category2 });
                items.Add(new ComboboxGetFieldsFromItem() { displayed_name = Fields.Constants.FIELD_TO, actual_field_name = Fields.Constants.FIELD_TO, category = category2 });
                items.Add(new ComboboxGetFieldsFromItem() { displayed_name = Fields.Constants.FIELD_FROM, actual_field_name = Fields.Constants.FIELD_FROM, category = category2 });
                items.Add(new ComboboxGetFieldsFromItem() { displayed_name = Fields.Constants.FIELD_RECEIVED_TIMESTAMP_UTC, actual_field_name = Fields.Constants.FIELD_RECEIVED_TIMESTAMP_UTC, category = category2 });
                items.Add(new ComboboxGetFieldsFromItem() { displayed_name = Fields.Constants.FIELD_RECEIVED_TIMESTAMP_UTC_ISO, actual_field_name = Fields.Constants.FIELD_RECEIVED_TIMESTAMP_UTC_ISO, category = category2 });
                items.Add(new ComboboxGetFieldsFromItem() { displayed_name = Fields.Constants.FIELD_BODY_HTML, actual_field_name = Fields.Constants.FIELD_BODY_HTML, category = category2 });
                items.Add(new ComboboxGetFieldsFromItem() { displayed_name = Fields.Constants.FIELD_BODY_PLAIN_TEXT, actual_field_name = Fields.Constants.FIELD_BODY_PLAIN_TEXT, category = category2 });
                items.Add(new ComboboxGetFieldsFromItem() { displayed_name = Fields.Constants.FIELD_ATTACHMENT_ARRAY, actual_field_name = Fields.Constants.FIELD_ATTACHMENT_ARRAY, category = category2 });

                // These three entries come after the message parts and are listed in the same
                // internal group.
                items.Add(new ComboboxGetFieldsFromItem() { displayed_name = Fields.Constants.FIELD_RESULTS, actual_field_name = Fields.Constants.FIELD_RESULTS, category = category2 });
                items.Add(new ComboboxGetFieldsFromItem() { displayed_name = Fields.Constants.FIELD_FORMAT, actual_field_name = Fields.Constants.FIELD_FORMAT, category = category2 });
                items.Add(new ComboboxGetFieldsFromItem() { displayed_name = Fields.Constants.FIELD_COMMAND, actual_field_name = Fields.Constants.FIELD_COMMAND, category = category2 });
                // A field is offered only if its name is not empty and differs from the edited
                // field's name. Example: with siblings "Total", "" and "Date" while editing
                // "Date", only "Total" is added.
                foreach (Field f in other_fields)
                {
                    if (f.name.Length > 0)
                    {
                        if (!(DataContext as Field).name.Equals(f.name))
                        {
                            items.Add(new ComboboxGetFieldsFromItem() { displayed_name = f.name, actual_field_name = f.name, category = category1 });
                        }
                    }
                }
                try
                {
                    // due to the monitoring of list changes of the referenced field list this will be executed _multiple_ times while loading
                    // hence, it may also happen that referenced fields do not exist.
                    // just swallow the exceptions then (and refill the combobox but that's ok)
                    ListCollectionView list_view = new ListCollectionView(items);
                    list_view.GroupDescriptions.Add(new PropertyGroupDescription("category"));
                    combobox_capture_field_from.ItemsSource = list_view;

                    if (selected_field_name != null)
                    {
                        // The previous choice is restored by matching actual_field_name in view
                        // order, and the first match wins. If that name is no longer offered,
                        // nothing is selected.
                        foreach (ComboboxGetFieldsFromItem item in combobox_capture_field_from.Items)
                        {
                            if (item.actual_field_name.Equals(selected_field_name))
                            {
                                combobox_capture_field_from.SelectedItem = item;
                                break;
                            }
                        }
                    }
                }
                catch
                {

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Switches the edited field to another capture method. Each ComboBoxItem's Tag holds the
        /// target Field type, and the handler swaps in an object of that type while keeping the
        /// field's identity. An empty AddedItems (selection cleared) or a missing DataContext is
        /// ignored.
        /// </summary>
        private void combobox_text_capture_method_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0 || DataContext == null)
                return;

            var required_field_type = (e.AddedItems[0] as ComboBoxItem).Tag as Type;

            // A cached object of the target type for this same field, if one exists, is reused
            // instead of building a fresh one.
            var cached_version_of_new_field = field_cache.FirstOrDefault(e1 => e1.GetType() == required_field_type && e1.id == (DataContext as Field).id);

            // Choosing the type already shown changes nothing.
            if (!(DataContext!.GetType() == required_field_type))
            {
                // The field being left is kept so that its method-specific settings return if the
                // user comes back to this method.
                if (!field_cache.Exists(f => f == DataContext as Field))
                {
                    field_cache.Add(DataContext as Field);
                }
                if (cached_version_of_new_field == null)
                {
                    // First visit to this method in this panel: a field with default settings is
                    // built.
                    var new_field_for_cache_or_new_instance = CreateEmptyFieldOfType(required_field_type);

                    // transfer displayed name
                    new_field_for_cache_or_new_instance.name = textbox_field_name.Text;

                    // some common properties need to be set!
                    if (new_field_for_cache_or_new_instance is FieldHTMLTag)
                    {
                        new_field_for_cache_or_new_instance.test_input_text = (DataContext as Field).test_input_text;

                        if (Fields.Constants.FIELD_SUBJECT.Equals(combobox_capture_field_from.SelectedValue as string))
                        {
                            new_field_for_cache_or_new_instance.get_field_from = Fields.Constants.FIELD_RESULTS;
                        }

                    }
                    else if (!(new_field_for_cache_or_new_instance is FieldAttachmentReader)) // don't set capture field for this type
                    {
                        new_field_for_cache_or_new_instance.get_field_from = combobox_capture_field_from.SelectedValue as string;
                        new_field_for_cache_or_new_instance.test_input_text = (DataContext as Field).test_input_text;
                    }


                    if (DataContext != null)
                    {
                        if (DataContext is Field)
                        {
                            // transfer common settings
                            Field current_version = DataContext as Field;
                            new_field_for_cache_or_new_instance.group_number = current_version.group_number;
                            new_field_for_cache_or_new_instance.remove_empty_lines = current_version.remove_empty_lines;
                            new_field_for_cache_or_new_instance.remove_line_breaks_from_input = current_version.remove_line_breaks_from_input;
                            new_field_for_cache_or_new_instance.ignore_case = current_version.ignore_case;
                            new_field_for_cache_or_new_instance.trim_output = current_version.trim_output;
                            new_field_for_cache_or_new_instance.has_multiple_values = current_version.has_multiple_values;
                            new_field_for_cache_or_new_instance.convert_html_to_plain_text = current_version.convert_html_to_plain_text;

                            // and its id
                            new_field_for_cache_or_new_instance.id = current_version.id;
                            new_field_for_cache_or_new_instance.belongs_to_the_parser_id = current_version.belongs_to_the_parser_id;

                            new_field_for_cache_or_new_instance.enabled = current_version.enabled;
                        }
                    }


                    // Setting DataContext runs EpItemPanel_DataContextChanged at once, which puts
                    // this object into the old one's store slot and rebuilds the layout. The
                    // IndexOf below then finds the new object and assigns it to the same slot
                    // again. That raises a same-id Replace, which the change handler ignores.
                    DataContext = new_field_for_cache_or_new_instance;
                    if (DataContext != null)
                    {
                        if (DataContext is Field)
                        {
                            int i = Store.fields.IndexOf(DataContext as Field);
                            if (i != -1)
                            {
                                Store.fields[i] = new_field_for_cache_or_new_instance;
                            }
                        }
                    }


                }
                else
                {
                    // transfer common attributes
                    cached_version_of_new_field.name = textbox_field_name.Text;
                    // The attachment reader is always pointed back at the attachment array,
                    // whatever source is selected.
                    if (cached_version_of_new_field is FieldAttachmentReader)
                    {
                        cached_version_of_new_field.get_field_from = Fields.Constants.FIELD_ATTACHMENT_ARRAY;
                    }
                    else
                    {
                        cached_version_of_new_field.get_field_from = combobox_capture_field_from.SelectedValue as string;

                    }

                    if (DataContext != null)
                    {
                        if (DataContext is Field)
                        {
                            cached_version_of_new_field.group_number = (DataContext as Field).group_number;

                            // The store slot is replaced before DataContext changes. As a result,
                            // DataContextChanged finds no old object in the store and does not
                            // write it a second time.
                            int i = Store.fields.IndexOf(DataContext as Field);
                            if (i != -1)
                            {
                                Store.fields[i] = cached_version_of_new_field;
                            }
                        }
                    }


                    DataContext = cached_version_of_new_field;
                }
            }
        }


        /// <summary>
        /// Makes an empty field of given type and makes sure all the needed elements are set. Unknown types yield an empty field.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private Field CreateEmptyFieldOfType(Type type)
        {
            if (type == typeof(FieldStartsWithContinuesUntil))
            {
                // Default delimiters: the start is an empty text delimiter and the end is the end
                // of the line. The line and character positions all default to 1, and only this
                // type sets enabled here.
                return new FieldStartsWithContinuesUntil()
                {
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text = false,
                    enabled = true,
                    name = "",
                    get_field_from = Fields.Constants.FIELD_SUBJECT,

                    start_delimiter_type = DelimiterType.text,
                    start_delimiter = "",
                    start_line_pos = 1,
                    start_char_pos = 1,
                    end_delimiter_type = DelimiterType.end_of_line,
                    end_delimiter = "",
                    end_line_pos = 1,
                    end_char_pos = 1,
                };
            }
            else if (type == typeof(FieldFilteringAndReplacing))
            {
                return new FieldFilteringAndReplacing()
                {
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text = false,
                    name = "",
                    get_field_from = Fields.Constants.FIELD_SUBJECT,

                    remove_blank_lines = false,
                    remove_all_line_breaks = false,
                    replace_the_following_text = false,
                    replace_the_following_text_text = "",
                    replace_the_following_text_text_is_wildcard_expression = false,
                    replace_the_following_text_with_this_text = "",
                    replace_any_of_the_following_characters = false,
                    replace_any_of_the_following_characters_text = "",
                    replace_any_of_the_following_characters_with_this_text = "",
                    uppercase_the_text = false,
                    lowercase_the_text = false,
                };
            }
            else if (type == typeof(FieldRegExp))
            {
                return new FieldRegExp()
                {
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text = false,
                    name = "",

                    //regular expression
                    expression = "",
                    get_field_from = Fields.Constants.FIELD_SUBJECT,
                };
            }
            else if (type == typeof(FieldHTMLTag))
            {
                // Defaults to XPath capture, includes the tag itself in the output, leaves the tag
                // filters empty, and gives each instance its own css name/value collection so new
                // fields share no list.
                return new FieldHTMLTag()
                {
                    html_capture_method = HTMLCaptureMethod.XPath,

                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false, // keep it simple for the moment. any tag can have multiple values but not all controls for "multiline" and resulting capture settings.
                    convert_html_to_plain_text = false,
                    name = "",
                    include_tag_in_output = true,

                    //html tag properties
                    tag_type = "",
                    tag_class = "",
                    tag_id = "",
                    css_property_name_values = new ObservableCollection<FieldHTMLTag.NameValueTuple>(),

                    get_field_from = Fields.Constants.FIELD_RESULTS,
                };
            }
            else if (type == typeof(FieldAttachmentReader))
            {
                return new FieldAttachmentReader()
                {
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text = false,
                    name = "",

                    get_field_from = Fields.Constants.FIELD_ATTACHMENT_ARRAY,
                };
            }
            else if (type == typeof(FieldScriptCS))
            {
                // Each new C# script field gets its own empty list of referenced assemblies. Its
                // script is seeded from a sample kept in the application resources.
                return new FieldScriptCS()
                {
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text = false,
                    referenced_assemblies = new ObservableCollection<string>(),
                    name = "",


                    get_field_from = Fields.Constants.FIELD_SUBJECT,
                    script = Properties.Resources.SampleScriptFieldCS,
                };
            }
            else if (type == typeof(FieldScriptJS))
            {
                // The JavaScript field is likewise seeded with a sample script from the resources.
                return new FieldScriptJS()
                {
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text = false,
                    name = "",

                    get_field_from = Fields.Constants.FIELD_SUBJECT,
                    script = Properties.Resources.SampleScriptFieldJS,
                };
            }

            else
            {
                return new FieldEmpty()
                {
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text = false,
                    name = "",
                    get_field_from = Fields.Constants.FIELD_SUBJECT,
                };

            }
        }


        /// <summary>
        /// Opens a help page in the default browser. On .NET Framework, Process.Start with a web
        /// address goes through the shell.
        /// </summary>
        private void hyperlink_email_parsers_more_information_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.vendor.example/email_parsers.htm");
        }

        /// <summary>
        /// Each source item is drawn as a Hyperlink around a TextBlock holding its displayed name,
        /// so the clicked text is read back from the InlineUIContainer. Names containing "$results"
        /// or "index.php?format=definition" open a related help page, and any other name does
        /// nothing. A failure, such as a click whose sender has no such inline, is swallowed.
        /// </summary>
        private void link_combobox_get_fields_from_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                string command = ((sender as System.Windows.Documents.Hyperlink).Inlines.FirstOrDefault() as InlineUIContainer).Child switch
                {
                    TextBlock s => s.Text,
                    _ => "",
                };
                if (command.Contains("$results"))
                {
                    System.Diagnostics.Process.Start("https://www.vendor.example/email_parsers_field_filter_with_script.htm");

                }
                else if (command.Contains("index.php?format=definition"))
                {
                    System.Diagnostics.Process.Start("https://www.vendor.example/email_parsers_field_format.htm#definition");
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// The Copy command is enabled only when its parameter is a non-empty string. Otherwise the
        /// event is left unhandled and routes on to other bindings.
        /// </summary>
        private void CopyCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Parameter as string))
            {
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// This runs only after CanExecute has passed, so the parameter here is a non-empty string.
        /// </summary>
        private void CopyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Clipboard.SetText(e.Parameter as string);
        }

        /// <summary>
        /// Opens the edit tab of the email source that feeds this field's parser, matched through
        /// the parser's applied_to_emails_from_emailsource_or_filter_id. A source matches when its
        /// id equals that value. It also matches when one of its filters has an id equal to the
        /// absolute value. Example: with an applied id of -12 and filter 12 belonging to source 5,
        /// source 5 is opened.
        /// </summary>
        private void hyperlink_processed_email_hint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // find the source the parser processes messages from, show it
                if (!(DataContext is Field))
                    return;

                Field field = DataContext as Field;
                Parser parent_parser = Store.parsers.FirstOrDefault(ep => ep.id == field.belongs_to_the_parser_id);
                if (parent_parser == null)
                    return;
                // Find source 
                Source? parent_source = null;
                foreach (Source s in Store.sources)
                {
                    if (s.id == parent_parser.applied_to_emails_from_emailsource_or_filter_id)
                    {
                        parent_source = s;
                        break;
                    }
                    else
                    {
                        foreach (EmailParserUI.ApiClient.Model.Filters.Filter f in Store.filters.Where(x => x.filters_email_from_the_email_source_id == s.id))
                        {
                            if (f.id == Math.Abs(parent_parser.applied_to_emails_from_emailsource_or_filter_id))
                            {
                                parent_source = s;
                                break;
                            }
                        }
                    }
                }
                // The edit tab is opened through the MainWindow that contains this panel. When no
                // source matches, a message box tells the user to start a Test Run first.
                if (parent_source != null)
                {
                    (Window.GetWindow(this) as MainWindow).tab_manager.ShowTabEditSource(parent_source);                    

                }
                else
                {
                    var result = MessageBox.Show(@"Unable to locate the email source where the email parser got the email from" + Environment.NewLine + @"Try starting a Test Run and wait until the message or one email message appears!");
                }
            }
            catch
            {

            }
        }
    }
}
