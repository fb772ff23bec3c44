/*
 * Configures a "parse field" action: the capture-method combo box decides which field model type
 * the action holds and which configuration panel is shown below it. Changing the method swaps in a
 * matching panel and replaces the action's field with a new one of the chosen type. Switching back
 * to an earlier method reuses its cached panel and field from panel_cache. The "..." button opens
 * a list of available fields, and picking one writes the field's source both into the textbox and
 * into the model. Binding a new action makes sure its field is never null.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using E = EmailParserUI.ApiClient.Model.Actions;
using FF = EmailParserUI.Tabs.Fields;
using F = EmailParserUI.ApiClient.Model.Fields;
using System.Windows.Media;
using Microsoft.Win32;
using EmailParserUI.Utils;
using WFunc = System.Func<object, object>;
using EmailParserUI.Tabs.Fields;
using EmailParserUI.Tabs.Actions;
using System.Windows.Controls;
using EmailParserUI.ApiClient.Model.Fields;
using FormControl = System.Windows.Controls.Control;
using EmailParserUI.ApiClient.Model.Actions;

namespace EmailParserUI.Tabs.Actions
{
    public partial class ActionParseFieldPanel : EpItemSubPanel
    {

        /// <summary>
        /// Pairs a field object with the control that was shown for it, either the config panel or
        /// the ScrollViewer wrapping it. The selection handler looks entries up by the field's
        /// runtime type and takes the first match, so switching back to a method restores its
        /// earlier settings instead of defaults.
        /// </summary>
        private List<Tuple<F.Field, FormControl>> panel_cache = new List<Tuple<F.Field, FormControl>>();

        public ActionParseFieldPanel()
        {
            InitializeComponent();
        }

        private void link_combobox_get_fields_from_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on every method pick. It first finds which panel the chosen field type needs and
        /// which panel is showing now, and replaces the panel only when they differ. Then, if the
        /// action's field has a different type, it installs a field of the chosen type, taken from
        /// the cache if one exists and otherwise newly built.
        /// </summary>
        private void combobox_text_capture_method_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // A change that only deselects has nothing new to apply.
            if (e.AddedItems.Count == 0)
                return;
            // Without a bound action there is no field to replace.
            if (this.DataContext == null)
                return;
            // Each ComboBoxItem's Tag holds the field model type, set with x:Type in the XAML.
            var required_field_type = (e.AddedItems[0] as ComboBoxItem).Tag as Type;
            Type new_panel_type;
            #region Set the new panel type
            // Maps field model type to config panel type; a type not listed here leaves
            // new_panel_type null.
            if (required_field_type == typeof(F.FieldStartsWithContinuesUntil))
            {
                new_panel_type = typeof(Tabs.Fields.ConfigFieldStartsAfterContinuesUntil);
            }
            else if (required_field_type == typeof(F.FieldRegExp))
            {
                new_panel_type = typeof(Tabs.Fields.ConfigFieldRegularExpressionMatch);
            }
            else if (required_field_type == typeof(F.FieldHTMLTag))
            {
                new_panel_type = typeof(Tabs.Fields.ConfigFieldHTMLTag);
            }
            else if (required_field_type == typeof(F.FieldFilteringAndReplacing))
            {
                new_panel_type = typeof(Tabs.Fields.ConfigFieldTextFilteringAndReplacing);
            }
            else if (required_field_type == typeof(F.FieldScriptCS))
            {
                new_panel_type = typeof(Tabs.Fields.ConfigFieldScriptCS);
            }
            else
                new_panel_type = null;
            #endregion
            // Non-script panels are shown inside a ScrollViewer, so the wrapper is unwrapped to
            // get the panel's own type. For example, a regex panel inside a ScrollViewer gives
            // ConfigFieldRegularExpressionMatch, and comparing that with new_panel_type decides
            // whether anything is swapped.
            Type previous_panel_type = null;
            if (field_capture_method_panel_place_holder.Children.Count > 0)
            {
                if(field_capture_method_panel_place_holder.Children[0] is ScrollViewer)
                {
                    previous_panel_type = (field_capture_method_panel_place_holder.Children[0] as ScrollViewer).Content.GetType();
                }
                else
                {
                    previous_panel_type = field_capture_method_panel_place_holder.Children[0].GetType();
                }
                
            }
                
            // This lookup runs before the save step below, so an entry added to the cache during
            // this same call is not the one restored.
            Tuple<F.Field, FormControl> panel_from_cache = panel_cache.FirstOrDefault(e1 => e1.Item1.GetType() == required_field_type); ;
            // Test for panel/field type change
            if(new_panel_type != previous_panel_type)
            {
                #region Save the previous panel
                //There's already a panel.. save it
                if(false == ((DataContext as ActionParseField).field is F.FieldEmpty))
                {
                     // Nothing is cached when the placeholder was empty, as on the first pick.
                     if(previous_panel_type != null)
                    {
                        bool exists_already = panel_cache.Exists(p => p.Item1.GetType() == (DataContext as ActionParseField).field.GetType());
                        if(false == exists_already)
                            panel_cache.Add(new Tuple<F.Field, FormControl>(((DataContext as ActionParseField).field), (field_capture_method_panel_place_holder.Children[0] as FormControl)));
                    }
                }
                #endregion

                #region Create and set the new panel
                // Creates the panel by reflection from its type. The script panel goes in
                // directly; every other panel gets a margin of 3 and a ScrollViewer, matching the
                // unwrapping above.
                if (panel_from_cache == null)
                {
                    field_capture_method_panel_place_holder.Children.Clear();
                    var panel = Activator.CreateInstance(new_panel_type) as System.Windows.Controls.UserControl;
                    if(panel is ConfigFieldScriptCS)
                    {
                        field_capture_method_panel_place_holder.Children.Add(panel);
                    } 
                    else
                    {
                        panel.Margin = new System.Windows.Thickness(3);
                        var scroll_viewer = new ScrollViewer();
                        scroll_viewer.Content = panel;
                        field_capture_method_panel_place_holder.Children.Add(scroll_viewer);
                    }
                }
                else
                {
                    // The cached control is whatever child was displayed when it was saved, so its
                    // ScrollViewer wrapping comes back with it.
                    field_capture_method_panel_place_holder.Children.Clear();
                    field_capture_method_panel_place_holder.Children.Add(panel_from_cache.Item2);
                }

                #endregion
            }
            #region Save the field
            // Picking the method the field already has keeps the existing field and all its
            // settings.
            if ((DataContext as ActionParseField).field.GetType() != required_field_type)
            {
                if(panel_from_cache == null)
                {
                    // A new field starts from the defaults in CreateEmptyFieldOfType; its name and
                    // source then come from the two textboxes.
                    var field = CreateEmptyFieldOfType(required_field_type);
                    field.name = textbox_field_name.Text;
                    // For an HTML tag field, a capture-source text of "body.text();" sets the source
                    // to "SDK_simpleHTML"; in every other case the capture-source textbox is used.
                    if (field is F.FieldHTMLTag)
                        if (textbox_capture_text_from.Text.Equals("body.text();"))
                            field.get_field_from = "SDK_simpleHTML";
                        else
                            field.get_field_from = textbox_capture_text_from.Text;
                    else
                        field.get_field_from = textbox_capture_text_from.Text;

                    if(null != DataContext)
                    {
                        if(DataContext is ActionParseField)
                        {
                            if ((DataContext as ActionParseField).field != null)
                            {
                                // Copies the shared options, id and parser id from the old field
                                // so the field keeps its identity across a method switch. For
                                // example, ignore_case false on a regex field stays false after
                                // switching to HTML tag, instead of returning to the default true.
                                var old_field = (DataContext as ActionParseField).field;
                                field.remove_empty_lines = old_field.remove_empty_lines;
                                field.remove_line_breaks_from_input = old_field.remove_line_breaks_from_input;
                                field.ignore_case = old_field.ignore_case;
                                field.trim_output = old_field.trim_output;
                                field.has_multiple_values = old_field.has_multiple_values;
                                field.convert_html_to_plain_text = old_field.convert_html_to_plain_text;

                                field.id = old_field.id;
                                field.belongs_to_the_parser_id = old_field.belongs_to_the_parser_id;
                            }
                        }
                    }
                    (DataContext as ActionParseField).field = field;
                }
                else // panel_from_cache
                {
                    // A cached field gets only its name and source refreshed; its method-specific
                    // settings stay as they were when it was cached.
                    panel_from_cache.Item1.name = textbox_field_name.Text;
                    panel_from_cache.Item1.get_field_from = textbox_capture_text_from.Text;
                    (DataContext as ActionParseField).field = panel_from_cache.Item1;
                }
            }
            #endregion
        }

        /// <summary>
        /// Binding an action with no field gives it a FieldEmpty. The handlers here read
        /// (DataContext as ActionParseField).field without a null check, so field must already be
        /// set.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if(null != DataContext)
            {
                if(DataContext is ActionParseField)
                {
                    var action = DataContext as ActionParseField;
                    if(null == action.field)
                    {
                        action.field = new FieldEmpty();
                    }
                }
            }
        }

        /// <summary>
        /// Builds a field of the requested type. All types share the same defaults: ignore_case
        /// true, the other flags false, an empty name and "body.text();" as source. HTML tag fields
        /// use "SDK_simpleHTML" instead, and script fields start from a sample script resource. Any
        /// other type, including null, yields FieldEmpty.
        /// </summary>
        private F.Field CreateEmptyFieldOfType(Type type)
        {
            if(type == typeof(F.FieldStartsWithContinuesUntil))
            {
                return new F.FieldStartsWithContinuesUntil()
                {
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text = false,
                    name = "",
                    get_field_from = "body.text();",
                    start_delimiter_type = F.FieldStartsWithContinuesUntil.DelimiterType.text,
                    start_delimiter = "",
                    start_line_pos = 1,
                    start_char_pos = 1,
                    end_delimiter_type = F.FieldStartsWithContinuesUntil.DelimiterType.end_of_line,
                    end_delimiter = "",
                    end_line_pos = 1,
                    end_char_pos = 1,
                };
            }
            // ConfigFieldTextFilteringAndReplacing
            if(type == typeof(F.FieldFilteringAndReplacing))
            {
                return new F.FieldFilteringAndReplacing()
                {
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text = false,
                    name = "",
                    get_field_from = "body.text();",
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
            // ConfigFieldRegularExpressionMatch
            if(type == typeof(F.FieldRegExp))
            {
                return new F.FieldRegExp() { 
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text=false,
                    name="",
                    expression="",
                    get_field_from = "body.text();",
                };
            }
            // ConfigFieldHTMLTag
            if(type == typeof(F.FieldHTMLTag))
            {
                return new F.FieldHTMLTag()
                {
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text = false,
                    name = "",
                    include_tag_in_output = true,
                    tag_type = "",
                    tag_class = "",
                    tag_id = "",
                    css_property_name_values = new System.Collections.ObjectModel.ObservableCollection<F.FieldHTMLTag.NameValueTuple>(),
                    get_field_from = "SDK_simpleHTML",
                };
            }
            // ConfigFieldScriptCS
            if (type == typeof(F.FieldScriptCS))
            {
                return new F.FieldScriptCS()
                {
                    remove_empty_lines = false,
                    remove_line_breaks_from_input = false,
                    ignore_case = true,
                    trim_output = false,
                    has_multiple_values = false,
                    convert_html_to_plain_text = false,
                    name = "",
                    get_field_from = "body.text();",
                    script = EmailParserUI.Properties.Resources.SampleScriptFieldCS
                };
            }
            // ConfigFieldEmpty
            return new F.FieldEmpty()
            {
                remove_empty_lines = false,
                remove_line_breaks_from_input = false,
                ignore_case = true,
                trim_output = false,
                has_multiple_values = false,
                convert_html_to_plain_text = false,
                name = "",
                get_field_from = "body.text();",
            };
        }

        #region Field capture position insert
        /// <summary>
        /// Opens the menu on a left click; a context menu otherwise opens only on right click.
        /// </summary>
        private void button_insert_place_holder_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            button_insert_place_holder.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// The menu's template is a single AvailableFieldsListPanel, taken here as its first visual
        /// child. Setting DataContext to null and then back forces the list to rebind even when the
        /// action is unchanged. Any exception, such as a null child, is caught, and the callback is
        /// then not set.
        /// </summary>
        private void ContextMenu_Opened(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                AvailableFieldsListPanel panel = VisualTreeHelper.GetChild(sender as ContextMenu, 0) as AvailableFieldsListPanel;
                panel.DataContext = null; panel.DataContext = DataContext;

                panel.selected_field_callback = FieldSelected;
            }
            catch { }
        }



        /// <summary>
        /// Called by the field list with the chosen field name. The XAML gives the textbox no
        /// binding, so the textbox and the model's get_field_from are written separately.
        /// Exceptions are caught.
        /// </summary>
        void FieldSelected(string field_name)
        {
            try
            {

                button_insert_place_holder.ContextMenu.IsOpen = false;
                textbox_capture_text_from.Text = field_name;
                (DataContext as ActionParseField).field.get_field_from = field_name;
            }
            catch { }
        }
        #endregion
    }
}
