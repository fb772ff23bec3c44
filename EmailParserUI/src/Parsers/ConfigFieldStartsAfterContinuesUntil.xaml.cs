/*
 * Backs the panel that sets a field from a start delimiter and an end delimiter, each chosen in
 * its own combo box. When either selection changes, its handler turns the chosen item's Tag back
 * into a FieldStartsWithContinuesUntil.DelimiterType. It then shows only the input that type
 * needs, which is the specific-position panel, the shared text box or the regular-expression
 * editor, and hides the other two. Both handlers then report the edit through the inherited
 * FieldChangedHandler, as the text boxes and check boxes declared in the XAML do directly. The
 * remaining handlers open fixed help and pricing pages.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using EmailParserUI.Backend;

namespace EmailParserUI.Parsers
{
    /// <summary>
    /// Interaction logic for ConfigFieldStartsAfterContinuesUntil.xaml
    /// </summary>
    public partial class ConfigFieldStartsAfterContinuesUntil : CommonControls.EpItemSubPanel
    {
        /// <summary>
        /// InitializeComponent builds the XAML tree in declaration order. A combo box's
        /// SelectionChanged can fire before the named inputs declared after it are assigned, so
        /// both selection handlers check those inputs for null before touching them.
        /// </summary>
        public ConfigFieldStartsAfterContinuesUntil()
        {
            InitializeComponent();
        }

        //Put the Start Stop combobox selection events here instead of Parsers.xaml.cs
        // because Parsers.xaml.cs might have a generic event handler that we don't need or want
        private void combobox_value_starts_after_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sometimes panels aren't fully initialized before this gets called
            if (this.stackpanel_combobox_value_starts_after_specific_position == null
                | this.textbox_combobox_value_starts_after_text == null
                )
                return;

            // A selection can change to nothing, for example when items are removed. With no added
            // item there is no delimiter type to show, so visibility stays as it was and no change
            // is reported.
            if (e.AddedItems.Count == 0)
                return;

            // First time this control gets initialized on it's parent user control - choice defaults to 1st item in the dropdown
            DelimiterTypeToDelimiterTypeComboboxText CBtoTB
                = new DelimiterTypeToDelimiterTypeComboboxText();

            // The converter's ConvertBack maps the selected ComboBoxItem's Tag to a DelimiterType.
            // For example, an item whose Tag converts to text reaches the text case below, which
            // shows the text box and hides the other two. Every case sets all three inputs, so
            // nothing stays visible from the previous choice.
            switch ((EmailParserUI.Backend.FieldStartsWithContinuesUntil.DelimiterType)
                        CBtoTB.ConvertBack(
                            (e.AddedItems[0] as ComboBoxItem).Tag,
                            typeof(EmailParserUI.Backend.FieldStartsWithContinuesUntil.DelimiterType),
                            null, null))
            {
                // Any-of-these-chars reads its characters from the same text box as text and
                // wildcard expression. All three cases show it and hide the position panel and the
                // regex editor.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.any_of_these_chars:
                    this.stackpanel_combobox_value_starts_after_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_starts_after_text.Visibility
                        = System.Windows.Visibility.Visible;

                    this.regexeditor_combobox_value_starts_after_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // bydefault needs no value typed by the user, so all three inputs are hidden.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.bydefault:
                    this.stackpanel_combobox_value_starts_after_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_starts_after_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_starts_after_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // End of line also takes no typed value, so all three inputs are hidden.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.end_of_line:
                    this.stackpanel_combobox_value_starts_after_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_starts_after_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_starts_after_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // none shows no input either, the same visibility as bydefault and end of line.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.none:
                    this.stackpanel_combobox_value_starts_after_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_starts_after_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_starts_after_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // The start pattern is entered in the regular-expression editor, not the text box,
                // so only the editor is shown.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.regular_expression:
                    this.stackpanel_combobox_value_starts_after_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_starts_after_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_starts_after_regular_expression.Visibility
                        = System.Windows.Visibility.Visible;
                    break;

                // Only the specific-position stack panel is shown. Whatever it contains is not
                // touched here, only its visibility.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.specific_position:
                    this.stackpanel_combobox_value_starts_after_specific_position.Visibility
                        = System.Windows.Visibility.Visible;

                    this.textbox_combobox_value_starts_after_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_starts_after_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // Plain text uses the shared text box. Its TextChanged event is wired straight to
                // FieldChangedHandler, so typing is reported without passing through this handler.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.text:
                    this.stackpanel_combobox_value_starts_after_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_starts_after_text.Visibility
                        = System.Windows.Visibility.Visible;

                    this.regexeditor_combobox_value_starts_after_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // Wildcard expressions are typed into the same text box as plain text, so the
                // visibility matches the text case.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.wildcard_expression:
                    this.stackpanel_combobox_value_starts_after_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_starts_after_text.Visibility
                        = System.Windows.Visibility.Visible;

                    this.regexeditor_combobox_value_starts_after_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;
                // Any other value hides all three inputs. This includes end_of_text, which has no
                // case in this handler.
                default:
                    this.stackpanel_combobox_value_starts_after_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_starts_after_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_starts_after_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;
            }

            // Call the event handler for registering data changes
            this.FieldChangedHandler(sender, e);
        }

        /// <summary>
        /// Mirrors the starts-after handler for the continues-until inputs, using its own position
        /// panel, text box and regex editor, and it adds an end_of_text case. Changing one
        /// handler's visibility rules does not affect the other side.
        /// </summary>
        private void combobox_continues_until_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Sometimes panels aren't fully initialized before this gets called
            if (this.stackpanel_combobox_value_continues_until_specific_position == null
                | this.textbox_combobox_value_continues_until_text == null
                )
                return;

            // Same guard as on the start side: with no added item, nothing is shown, hidden or
            // reported.
            if (e.AddedItems.Count == 0)
                return;

            // First time this control gets initialized on it's parent user control - choice defaults to 1st item in the dropdown
            DelimiterTypeToDelimiterTypeComboboxText CBtoTB
                = new DelimiterTypeToDelimiterTypeComboboxText();

            // The same converter decodes this Tag, so a given Tag value means the same
            // DelimiterType in both combo boxes.
            switch ((EmailParserUI.Backend.FieldStartsWithContinuesUntil.DelimiterType)
                        CBtoTB.ConvertBack(
                            (e.AddedItems[0] as ComboBoxItem).Tag,
                            typeof(EmailParserUI.Backend.FieldStartsWithContinuesUntil.DelimiterType),
                            null, null))
            {
                // As on the start side, any-of-these-chars, text and wildcard expression all share
                // one text box, here the continues-until one.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.any_of_these_chars:
                    this.stackpanel_combobox_value_continues_until_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_continues_until_text.Visibility
                        = System.Windows.Visibility.Visible;

                    this.regexeditor_combobox_value_continues_until_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // bydefault takes no typed value for the end delimiter, so every continues-until
                // input is hidden.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.bydefault:
                    this.stackpanel_combobox_value_continues_until_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_continues_until_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_continues_until_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // End of line takes no typed value either, so all three inputs are hidden.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.end_of_line:
                    this.stackpanel_combobox_value_continues_until_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_continues_until_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_continues_until_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // end_of_text has its own case only on this side. In the starts-after handler it
                // reaches default, which hides the same three inputs, so both sides give it the
                // same visibility.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.end_of_text:
                    this.stackpanel_combobox_value_continues_until_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_continues_until_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_continues_until_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // none hides all three inputs, the same as the other cases that take no value.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.none:
                    this.stackpanel_combobox_value_continues_until_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_continues_until_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_continues_until_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // Only the continues-until regular-expression editor is shown, for the end
                // pattern.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.regular_expression:
                    this.stackpanel_combobox_value_continues_until_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_continues_until_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_continues_until_regular_expression.Visibility
                        = System.Windows.Visibility.Visible;
                    break;

                // Only the continues-until position panel is shown, and the text box and regex
                // editor are hidden.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.specific_position:
                    this.stackpanel_combobox_value_continues_until_specific_position.Visibility
                        = System.Windows.Visibility.Visible;

                    this.textbox_combobox_value_continues_until_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_continues_until_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // Plain end text goes in the continues-until text box, whose own TextChanged
                // reports edits.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.text:
                    this.stackpanel_combobox_value_continues_until_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_continues_until_text.Visibility
                        = System.Windows.Visibility.Visible;

                    this.regexeditor_combobox_value_continues_until_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;

                // Wildcard end expressions share the continues-until text box with plain text.
                case Backend.FieldStartsWithContinuesUntil.DelimiterType.wildcard_expression:
                    this.stackpanel_combobox_value_continues_until_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_continues_until_text.Visibility
                        = System.Windows.Visibility.Visible;

                    this.regexeditor_combobox_value_continues_until_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;
                // Any unlisted value hides all three inputs, the same result as the cases that
                // take no value.
                default:
                    this.stackpanel_combobox_value_continues_until_specific_position.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.textbox_combobox_value_continues_until_text.Visibility
                        = System.Windows.Visibility.Collapsed;

                    this.regexeditor_combobox_value_continues_until_regular_expression.Visibility
                        = System.Windows.Visibility.Collapsed;
                    break;
            }

            // Call the event handler for registering data changes
            this.FieldChangedHandler(sender, e);
        }

        /// <summary>
        /// Each link hands its fixed page address to the shell, which opens it in the default
        /// browser and returns without waiting.
        /// </summary>
        private void hyperlink_more_information_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://help.productsite.example/122-set-output-item-field-starts-with-continues-until");
        }

        private void hyperlink_professional_services_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://productsite.example/pricing.aspx");
        }

        /// <summary>
        /// The regular-expression-match panel links the same page from its own field-multiple-times
        /// link.
        /// </summary>
        private void hyperlink_field_multiple_times_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://help.productsite.example/1108-set-output-item-field-multiple-times");
        }
    }
}
