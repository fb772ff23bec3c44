/*
 * Drives a WPF settings panel for a field whose value starts after one delimiter and continues
 * until another. Two combo boxes pick the start and end delimiter types. Their SelectionChanged
 * handlers turn the chosen item's Tag back into a DelimiterType and show only the editor that type
 * needs: a text box, a regular-expression editor or a line and character position panel. A fixed
 * list of sample field settings is handed to the quick examples control. When a sample is clicked,
 * the current field is cloned once and the sample's settings are then copied onto the field in the
 * panel's DataContext. The hyperlink handlers open help and support pages in the default browser.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Fields;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace EmailParserUI.Tabs.Fields
{
    public partial class ConfigFieldStartsAfterContinuesUntil : EpItemSubPanel
    {
        /// <summary>
        /// Samples shown by the quick examples control. Each item is a complete
        /// FieldStartsWithContinuesUntil with its own test_input_text, so choosing one also loads
        /// text for it to work on. The name is left empty on every sample, and the click handler
        /// never copies name, so the edited field keeps its own.
        /// </summary>
        public List<QuickExamples.ExampleInfo> examples = new List<QuickExamples.ExampleInfo>()
        {
            new QuickExamples.ExampleInfo()
            {
                // Samples in order: a literal text start with an end_of_line end and trimming on;
                // a literal text start with a regular-expression end; and a specific_position
                // start with an end_of_line end. In the second sample, the end pattern
                // "(?=[\r\n]+\\d)" is a lookahead, so it matches the point just before one or more
                // line breaks followed by a digit. It consumes nothing, which is why the value
                // stops right before such a break. In the sample text this happens after "IChoose"
                // and again after the line for item 1.
                name = "Get text after the word 'Transaction ID: ' which is followed by a new line",
                description = "An example to get where Output Field Value is 18-000098.",
                item = new ApiClient.Model.Fields.FieldStartsWithContinuesUntil()
                {
                    name = "",
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    start_delimiter = "Transaction ID: ",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_line,
                    test_input_text = @"Dear Wayne Gretzky,

Thank you for your enquiry. We have received your submission and you should receive a correspondence regarding this within the next couple of hours.
    
Transaction ID: 18-000098
    
All the best,
John",
                    has_multiple_values = false,
                    trim_output = true,
                }
            },
            new QuickExamples.ExampleInfo()
            {
                name = "Get text after the word 'Subject: ' until a new line followed by a number",
                description = "An example to get where Output Field Value Count is 2.",
                item = new ApiClient.Model.Fields.FieldStartsWithContinuesUntil()
                {
                    name = "",
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.text,
                    start_delimiter = "Subject: ",
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.regular_expression,
                    end_delimiter = "(?=[\r\n]+\\d)",
                    test_input_text = @"Dear Customers,
    
We are very excited to announce the arrival of our new product;

Subject: IChoose
1 IChoose (860) - $600
2 IChoose Extra (862) - $1,300",
                    has_multiple_values = true,
                    trim_output = true,
                }
            },
            new QuickExamples.ExampleInfo()
            {
                name = "Get first line starting on third character",
                description = "An example to get where Output Field Value Count is 2.",
                item = new ApiClient.Model.Fields.FieldStartsWithContinuesUntil()
                {
                    name = "",
                    start_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.specific_position,
                    start_char_pos = 1,
                    start_line_pos = 2,
                    end_delimiter_type = FieldStartsWithContinuesUntil.DelimiterType.end_of_line,
                    test_input_text = @"012345
   abcdefg
   123456",
                    has_multiple_values = false,
                }
            }
        };

        /// <summary>
        /// Builds the panel from its XAML and gives the samples to the quick examples control.
        /// </summary>
        public ConfigFieldStartsAfterContinuesUntil()
        {
            // Named elements such as quick_examples_control are null until this call assigns them,
            // so it has to come first.
            InitializeComponent();
            // The control reads the sample list through its DataContext, not through the panel's
            // DataContext, which holds the field being edited.
            quick_examples_control.DataContext = examples;
        }

        /// <summary>
        /// Shows the editor that fits the start delimiter type just chosen and collapses the other
        /// two, so exactly one editor or none is visible.
        /// </summary>
        private void combobox_value_starts_after_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // In WPF, SelectionChanged can fire while InitializeComponent is still running, for
            // example when an item is preselected in XAML. At that point the named elements may
            // not be assigned yet, so the handler returns early.
            if (this.stackpanel_position_starts_after == null || this.textbox_starts_after_text_delimiter == null)
                return;
            // AddedItems is empty when the selection is cleared rather than changed, and there is
            // no item to read a Tag from.
            if (e.AddedItems.Count == 0)
                return;

            // Each ComboBoxItem's Tag is the combo-box form of a delimiter type. ConvertBack maps
            // it back to the enum, so the switch works on DelimiterType values rather than on
            // display strings.
            DelimiterTypeToDelimiterTypeComboboxText converter = new DelimiterTypeToDelimiterTypeComboboxText();
            switch ((ApiClient.Model.Fields.FieldStartsWithContinuesUntil.DelimiterType)converter.ConvertBack((e.AddedItems[0] as ComboBoxItem).Tag, typeof(ApiClient.Model.Fields.FieldStartsWithContinuesUntil.DelimiterType), null, null))
            {
                // bydefault, and any value not listed below, hide all three editors. For example,
                // end_of_text has no case in this switch, so choosing it here lands in default and
                // hides everything.
                default:
                case FieldStartsWithContinuesUntil.DelimiterType.bydefault:
                    stackpanel_position_starts_after.Visibility = Visibility.Collapsed;
                    textbox_starts_after_text_delimiter.Visibility = Visibility.Collapsed;
                    regular_expression_editor_starts_after.Visibility = Visibility.Collapsed;
                    break;
                // any_of_these_chars, text and wildcard_expression all take their delimiter from
                // the same plain text box. Only regular_expression uses the separate expression
                // editor.
                case FieldStartsWithContinuesUntil.DelimiterType.any_of_these_chars:
                    stackpanel_position_starts_after.Visibility = Visibility.Collapsed;
                    textbox_starts_after_text_delimiter.Visibility = Visibility.Visible;
                    regular_expression_editor_starts_after.Visibility = Visibility.Collapsed;
                    break;
                // end_of_line and none need no delimiter value, so every editor stays hidden.
                case FieldStartsWithContinuesUntil.DelimiterType.end_of_line:
                    stackpanel_position_starts_after.Visibility = Visibility.Collapsed;
                    textbox_starts_after_text_delimiter.Visibility = Visibility.Collapsed;
                    regular_expression_editor_starts_after.Visibility = Visibility.Collapsed;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.none:
                    stackpanel_position_starts_after.Visibility = Visibility.Collapsed;
                    textbox_starts_after_text_delimiter.Visibility = Visibility.Collapsed;
                    regular_expression_editor_starts_after.Visibility = Visibility.Collapsed;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.regular_expression:
                    stackpanel_position_starts_after.Visibility = Visibility.Collapsed;
                    textbox_starts_after_text_delimiter.Visibility = Visibility.Collapsed;
                    regular_expression_editor_starts_after.Visibility = Visibility.Visible;
                    break;
                // specific_position shows the panel that holds the line and character position
                // inputs instead of a delimiter string.
                case FieldStartsWithContinuesUntil.DelimiterType.specific_position:
                    stackpanel_position_starts_after.Visibility = Visibility.Visible;
                    textbox_starts_after_text_delimiter.Visibility = Visibility.Collapsed;
                    regular_expression_editor_starts_after.Visibility = Visibility.Collapsed;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.text:
                    stackpanel_position_starts_after.Visibility = Visibility.Collapsed;
                    textbox_starts_after_text_delimiter.Visibility = Visibility.Visible;
                    regular_expression_editor_starts_after.Visibility = Visibility.Collapsed;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.wildcard_expression:
                    stackpanel_position_starts_after.Visibility = Visibility.Collapsed;
                    textbox_starts_after_text_delimiter.Visibility = Visibility.Visible;
                    regular_expression_editor_starts_after.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Mirrors the start handler for the end delimiter, using its own text box,
        /// regular-expression editor and position panel. Here end_of_text has an explicit case,
        /// which also hides every editor.
        /// </summary>
        private void combobox_continues_until_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same reason as the start handler: the event can arrive before InitializeComponent
            // has assigned the named controls.
            if (this.stackpanel_position_continues_until == null || this.textbox_continues_until == null)
                return;
            // A cleared selection carries no item, so there is nothing to switch on.
            if (e.AddedItems.Count == 0)
                return;

            // A new converter is made on each call. The mapping from Tag to DelimiterType is the
            // same one the start handler uses.
            DelimiterTypeToDelimiterTypeComboboxText converter = new DelimiterTypeToDelimiterTypeComboboxText();
            switch ((ApiClient.Model.Fields.FieldStartsWithContinuesUntil.DelimiterType)converter.ConvertBack((e.AddedItems[0] as ComboBoxItem).Tag, typeof(ApiClient.Model.Fields.FieldStartsWithContinuesUntil.DelimiterType), null, null))
            {
                // Unlisted values fall through to bydefault and hide all three end-delimiter
                // editors.
                default:
                case FieldStartsWithContinuesUntil.DelimiterType.bydefault:
                    stackpanel_position_continues_until.Visibility = Visibility.Collapsed;
                    textbox_continues_until.Visibility = Visibility.Collapsed;
                    regular_expression_editor_continues_until.Visibility = Visibility.Collapsed;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.any_of_these_chars:
                    stackpanel_position_continues_until.Visibility = Visibility.Collapsed;
                    textbox_continues_until.Visibility = Visibility.Visible;
                    regular_expression_editor_continues_until.Visibility = Visibility.Collapsed;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.end_of_line:
                    stackpanel_position_continues_until.Visibility = Visibility.Collapsed;
                    textbox_continues_until.Visibility = Visibility.Collapsed;
                    regular_expression_editor_continues_until.Visibility = Visibility.Collapsed;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.end_of_text:
                    stackpanel_position_continues_until.Visibility = Visibility.Collapsed;
                    textbox_continues_until.Visibility = Visibility.Collapsed;
                    regular_expression_editor_continues_until.Visibility = Visibility.Collapsed;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.none:
                    stackpanel_position_continues_until.Visibility = Visibility.Collapsed;
                    textbox_continues_until.Visibility = Visibility.Collapsed;
                    regular_expression_editor_continues_until.Visibility = Visibility.Collapsed;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.regular_expression:
                    stackpanel_position_continues_until.Visibility = Visibility.Collapsed;
                    textbox_continues_until.Visibility = Visibility.Collapsed;
                    regular_expression_editor_continues_until.Visibility = Visibility.Visible;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.specific_position:
                    stackpanel_position_continues_until.Visibility = Visibility.Visible;
                    textbox_continues_until.Visibility = Visibility.Collapsed;
                    regular_expression_editor_continues_until.Visibility = Visibility.Collapsed;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.text:
                    stackpanel_position_continues_until.Visibility = Visibility.Collapsed;
                    textbox_continues_until.Visibility = Visibility.Visible;
                    regular_expression_editor_continues_until.Visibility = Visibility.Collapsed;
                    break;
                case FieldStartsWithContinuesUntil.DelimiterType.wildcard_expression:
                    stackpanel_position_continues_until.Visibility = Visibility.Collapsed;
                    textbox_continues_until.Visibility = Visibility.Visible;
                    regular_expression_editor_continues_until.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// On .NET Framework, Process.Start with a URL string opens it with the shell, which shows
        /// it in the default browser.
        /// </summary>
        private void hyperlink_more_information_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://www.vendor.example/email-parser-help/v5.6/index.html#5_Create_or_modify_a_field_pattern.html");
        }

        /// <summary>
        /// Opens the support forum with the same shell launch as the help link.
        /// </summary>
        private void hyperlink_professional_services_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://forums.vendor.example");
        }

        /// <summary>
        /// Opens the same help page as the general link, with an extra anchor for the section on
        /// fields that appear more than once.
        /// </summary>
        private void hyperlink_field_multiple_times_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://www.vendor.example/email-parser-help/v5.6/index.html#5_Create_or_modify_a_field_pattern.html#00057_field_multiple_values");
        }

        /// <summary>
        /// Applies a clicked sample to the field being edited. Nothing happens unless both the
        /// panel's DataContext and the sample are FieldStartsWithContinuesUntil items.
        /// </summary>
        private void quick_examples_control_ExampleClicked(Item example_clicked, List<Item> associated_items)
        {
            // The panel may be shown with some other DataContext, and the property copying below
            // only applies to this field type.
            if (!(this.DataContext is ApiClient.Model.Fields.FieldStartsWithContinuesUntil))
                return;
            // Samples come from this panel's own list, so they should be of this type. The check
            // still keeps a wrong item from reaching the cast below.
            if (!(example_clicked is ApiClient.Model.Fields.FieldStartsWithContinuesUntil))
                return;

            //save original settings
            if (this.quick_examples_control.GetOriginalSettings() == null)
                this.quick_examples_control.SaveOriginalSettings(LeftPanelMainArrows.ObjectCloner.CloneItem(this.DataContext as EmailParserUI.ApiClient.Model.Fields.FieldStartsWithContinuesUntil), null);

            //Copy the values from the example item into the data context
            var original = this.DataContext as ApiClient.Model.Fields.FieldStartsWithContinuesUntil;
            // Values are written onto the existing DataContext object, not swapped for a new one.
            // The panel therefore keeps editing the same instance that the one-time clone above
            // was taken from. Because the snapshot is only saved while none exists, clicking
            // several samples in a row still keeps the field's state from before the first click.
            var example = (example_clicked as ApiClient.Model.Fields.FieldStartsWithContinuesUntil);
            original.start_delimiter_type = example.start_delimiter_type;
            original.end_delimiter_type = example.end_delimiter_type;
            original.start_delimiter = example.start_delimiter;
            original.end_delimiter = example.end_delimiter;
            // Position values are copied even when the sample uses a text or expression delimiter.
            // A sample that leaves them unset therefore overwrites whatever positions the field
            // held before.
            original.end_char_pos = example.end_char_pos;
            original.start_char_pos = example.start_char_pos;
            original.start_line_pos = example.start_line_pos;
            original.end_line_pos = example.end_line_pos;
            original.remove_empty_lines = example.remove_empty_lines;
            original.remove_line_breaks_from_input = example.remove_line_breaks_from_input;
            original.convert_field_value_from_HTML_to_plain_text = example.convert_field_value_from_HTML_to_plain_text;
            original.has_multiple_values = example.has_multiple_values;
            original.ignore_case = example.ignore_case;
            original.include_delimiters_in_result = example.include_delimiters_in_result;
            original.trim_output = example.trim_output;
            // The user's own test text is replaced by the sample's text. The earlier text survives
            // only in the saved original settings.
            original.test_input_text = example.test_input_text;
            original.this_field_may_appear_multiple_times_in_the_same_email = example.this_field_may_appear_multiple_times_in_the_same_email;
        }
    }
}
