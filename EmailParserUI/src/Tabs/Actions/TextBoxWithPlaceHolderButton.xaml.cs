/*
 * A text box for an action setting that may hold field placeholders: the button beside it lists
 * the fields that the items before the action produce and inserts the chosen one as [#name#] at
 * the caret. Text is a dependency property, bound two-way by default.
 */
using EmailParserUI.ApiClient.Model;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using static EmailParserUI.ApiClient.Proxy;

namespace EmailParserUI.Tabs.Actions
{
    public partial class TextBoxWithPlaceHolderButton : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(TextBoxWithPlaceHolderButton),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
            {
                var control = d as TextBoxWithPlaceHolderButton;
                // The new value is copied into the inner box only when it differs. Otherwise
                // textbox_TextChanged would write it back to Text and raise TextChanged again. A
                // null value shows as empty text.
                if (control.textbox.Text != (string)e.NewValue) control.textbox.Text = (string)e.NewValue ?? "";
            }));

        /// <summary>
        /// Raised after Text has been updated, so handlers that read Text see the new value.
        /// </summary>
        public event TextChangedEventHandler TextChanged;

        public TextBoxWithPlaceHolderButton()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public int SelectionStart
        {
            get => textbox.SelectionStart;
            set => textbox.SelectionStart = value;
        }

        /// <summary>
        /// Hides the inherited IsFocused and reports whether the inner box has keyboard focus. It
        /// only takes effect when the control is accessed as this type.
        /// </summary>
        public new bool IsFocused => textbox.IsKeyboardFocused;

        private void textbox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Pushes typed text out to the dependency property. The comparison skips the set when
            // the change came from the property callback.
            if (Text != textbox.Text) Text = textbox.Text;
            TextChanged?.Invoke(this, e);
        }

        private void button_placeholder_Click(object sender, RoutedEventArgs e)
        {
            // The menu is rebuilt on every click, so it reflects the fields as they are now.
            contextmenu_fields.Items.Clear();
            try
            {
                // Any context that is not an Action lists no fields and falls through to the "No
                // fields are available" entry.
                if (DataContext is ApiClient.Model.Actions.Action action)
                {
                    // The absolute value of apply_to_output_from_id is what is passed to the
                    // backend.
                    foreach (FieldNameList list in client.GetFieldNamesGeneratedByPreviousItems(Math.Abs(action.apply_to_output_from_id)))
                    {
                        // Names that are empty or only whitespace are not offered.
                        foreach (string field_name in list.field_list.Where(n => n.Trim().Length > 0))
                        {
                            var menu_item = new MenuItem { Header = field_name };
                            // The foreach variable is fresh in each iteration, so each menu item
                            // inserts its own name.
                            menu_item.Click += (s, a) => InsertPlaceholder(field_name);
                            contextmenu_fields.Items.Add(menu_item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Entries added before the failure stay. Because the count is then above zero, the
                // error is shown without the "No fields" entry.
                contextmenu_fields.Items.Add(new MenuItem { Header = ex.Message, IsEnabled = false });
            }
            if (contextmenu_fields.Items.Count == 0)
            {
                contextmenu_fields.Items.Add(new MenuItem { Header = "No fields are available", IsEnabled = false });
            }
            contextmenu_fields.PlacementTarget = button_placeholder;
            contextmenu_fields.Placement = PlacementMode.Bottom;
            contextmenu_fields.IsOpen = true;
        }

        private void InsertPlaceholder(string field_name)
        {
            int caret = textbox.CaretIndex;
            string placeholder = "[#" + field_name + "#]";
            // With text "Hi ," and the caret at 3, inserting name gives "Hi [#name#],". Setting
            // Text raises textbox_TextChanged, which updates the Text property.
            textbox.Text = textbox.Text.Insert(caret, placeholder);
            // Assigning Text moves the caret, so it is set afterwards: 3 plus the placeholder
            // length 8 puts it at 11, just after the inserted placeholder.
            textbox.CaretIndex = caret + placeholder.Length;
            textbox.Focus();
        }
    }
}
