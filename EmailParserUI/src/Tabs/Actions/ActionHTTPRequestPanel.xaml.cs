/*
 * Keeps the editing panel of an HTTP request action in step with its ActionHttpRequest
 * DataContext. When the DataContext changes, the header rows and the basic-auth password are
 * loaded from the model. After that, edits flow back through three one-second DispatcherTimers
 * that debounce keystrokes. One timer rewrites the URL's query string from the parameter grid, one
 * rebuilds the parameter grid from the URL, and one copies non-blank header rows into the model's
 * parallel name and value lists. Add, Up, Down and Delete change the row collections directly, and
 * selection handlers enable Up and Down only when exactly one row is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using EmailParserUI.ApiClient.Model.Actions;

namespace EmailParserUI.Tabs.Actions {
    public partial class ActionHTTPRequestPanel : EpItemSubPanel {
        /// <summary>
        /// Rows shown by the parameter and header grids. Because they are ObservableCollections,
        /// Add, Remove, Insert and Clear here refresh the grids with no further call. The header
        /// list is an editable copy, and it reaches the model only through the header timer.
        /// </summary>
        public ObservableCollection<ItemDataGrid> binded_parameter_list { get; set; } = new ObservableCollection<ItemDataGrid>();
        public ObservableCollection<ItemDataGrid> binded_header_list { get; set; } = new ObservableCollection<ItemDataGrid>();

        /// <summary>
        /// Debounce timers. Each TextChanged handler calls Start, which restarts the one-second
        /// interval, so a tick fires about a second after typing stops. Every tick handler then
        /// stops its own timer so it runs only once per burst of edits.
        /// </summary>
        private DispatcherTimer timer_update_http_parameters_datagrid_from_textbox_url = new DispatcherTimer();
        private DispatcherTimer timer_update_http_parameters_textbox_url_from_datagrid = new DispatcherTimer();
        private DispatcherTimer timer_update_http_headers_from_datagrid = new DispatcherTimer();

        /// <summary>
        /// Token pairs swapped before the query string is parsed and swapped back in each parsed
        /// value, so a value keeps the protected text exactly as typed. Keys are not swapped back.
        /// </summary>
        private static readonly string query_protected_text_1 = "{protected_text_1}";
        private static readonly string query_placeholder_text_1 = "{placeholder_text_1}";
        private static readonly string query_protected_text_2 = "{protected_text_2}";
        private static readonly string query_placeholder_text_2 = "{placeholder_text_2}";

        /// <summary>
        /// The grids get their ItemsSource here rather than in XAML. All timers start disabled and
        /// run only once a matching TextChanged handler starts them.
        /// </summary>
        public ActionHTTPRequestPanel() {
            this.InitializeComponent();

            this.datagrid_headers.ItemsSource = this.binded_header_list;
            this.datagrid_parameters.ItemsSource = this.binded_parameter_list;

            this.timer_update_http_parameters_datagrid_from_textbox_url.IsEnabled = false;
            this.timer_update_http_parameters_datagrid_from_textbox_url.Interval = TimeSpan.FromMilliseconds(1000);
            this.timer_update_http_parameters_datagrid_from_textbox_url.Tick += this.Update_http_parameters_datagrid_from_textbox_url_Tick;

            this.timer_update_http_parameters_textbox_url_from_datagrid.IsEnabled = false;
            this.timer_update_http_parameters_textbox_url_from_datagrid.Interval = TimeSpan.FromMilliseconds(1000);
            this.timer_update_http_parameters_textbox_url_from_datagrid.Tick += this.Update_http_parameters_textbox_url_from_datagrid_Tick;

            this.timer_update_http_headers_from_datagrid.IsEnabled = false;
            this.timer_update_http_headers_from_datagrid.Interval = TimeSpan.FromMilliseconds(1000);
            this.timer_update_http_headers_from_datagrid.Tick += this.Timer_update_http_headers_from_datagrid_Tick;
        }

        /// <summary>
        /// Set to the action's url in DataContextChanged, with an empty string as the default.
        /// </summary>
        private static readonly DependencyProperty UrlStringProperty =
            DependencyProperty.Register("UrlString", typeof(string), typeof(ActionHTTPRequestPanel), new UIPropertyMetadata(""));

        private void Update_http_parameters_textbox_url_from_datagrid_Tick(object sender, EventArgs e) {
            try {
                // While the user is typing in the URL box the tick does nothing. The finally block
                // still stops the timer, so this pending grid edit is not written into the URL.
                if (this.textbox_url.IsFocused) {
                    return;
                }

                // Detached so that assigning Text below does not start the URL-to-grid timer and
                // parse back the URL that was just built.
                this.textbox_url.TextChanged -= this.textbox_url_TextChanged;

                string new_url;
                int index_character_question_mark = this.textbox_url.Text.IndexOf('?');
                if (index_character_question_mark == -1) {
                    new_url = this.textbox_url.Text;
                }
                else {
                    new_url = this.textbox_url.Text.Substring(0, index_character_question_mark);
                }


                string url_query_string = "";
                if (this.binded_parameter_list.Count > 0) {
                    url_query_string += "?";
                }

                foreach(ItemDataGrid parameter in this.binded_parameter_list) {
                    url_query_string += (Encode_query_component(parameter.name) + "=" + Encode_query_component(parameter.value) + "&");
                }

                // Removes the '&' left after the last pair. When there are no rows, the empty
                // string is left unchanged.
                url_query_string = url_query_string.TrimEnd('&');
                this.textbox_url.Text = new_url + url_query_string;
            }
            catch {
            }
            finally {
                // The handler is reattached only when the box lacks focus. The -= above then keeps
                // a single subscription however many times this runs.
                if(!this.textbox_url.IsFocused) {
                    this.textbox_url.TextChanged += this.textbox_url_TextChanged;
                }

                this.timer_update_http_parameters_textbox_url_from_datagrid.Stop();
            }
        }

        /// <summary>
        /// Escapes the characters that would split or change one query key or value when the URL is
        /// parsed back, leaving field placeholders such as [#order#] as typed for the backend to fill.
        /// </summary>
        private static string Encode_query_component(string text) {
            return (text ?? string.Empty).Replace("%", "%25").Replace("+", "%2B").Replace("&", "%26").Replace("=", "%3D");
        }

        /// <summary>
        /// Replaces the model's header_names and header_values with the grid rows, keeping both
        /// lists the same length and index-aligned. Any exception is swallowed.
        /// </summary>
        private void Timer_update_http_headers_from_datagrid_Tick(object sender, EventArgs e) {
            try {
                this.timer_update_http_headers_from_datagrid.Stop();
                ObservableCollection<string> headers_name = (this.DataContext as ApiClient.Model.Actions.ActionHttpRequest).header_names;
                ObservableCollection<string> headers_value = (this.DataContext as ApiClient.Model.Actions.ActionHttpRequest).header_values;

                headers_name.Clear();
                headers_value.Clear();
                foreach (ItemDataGrid item_header in this.binded_header_list) {
                    // Rows whose name is empty or whitespace are left out. The name is trimmed
                    // only for this test and is stored as typed.
                    if (item_header.name.Trim().Length != 0) {
                        headers_name.Add(item_header.name);
                        headers_value.Add(item_header.value);
                    }
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Parses the text after the first '?' into rows. A URL with no '?' clears the grid, and a
        /// URL ending in '?' parses an empty string into zero rows.
        /// </summary>
        private void Update_http_parameters_datagrid_from_textbox_url_Tick(object sender, EventArgs e) {
            try {
                int index_character_question_mark = this.textbox_url.Text.IndexOf('?');
                if (index_character_question_mark == -1) {
                    this.binded_parameter_list.Clear();
                    return;
                }

                // HttpUtility.ParseQueryString decodes the pairs and merges duplicate keys. For
                // example, "a=1&a=2" gives one row a with value "1,2".
                NameValueCollection query_parameteres = HttpUtility.ParseQueryString(((index_character_question_mark < this.textbox_url.Text.Length - 1) ? this.textbox_url.Text.Substring(index_character_question_mark + 1) : string.Empty)
                    .Replace(query_protected_text_1, query_placeholder_text_1)
                    .Replace(query_protected_text_2, query_placeholder_text_2));
                this.binded_parameter_list.Clear();
                foreach (string key in query_parameteres.Keys) {
                    // A segment with no '=', such as "flag" in "?flag&a=1", comes back under a
                    // null key and is not shown as a row.
                    if (key is null) {
                        continue;
                    }

                    this.binded_parameter_list.Add(new ItemDataGrid(key, query_parameteres[key]
                        .Replace(query_placeholder_text_1, query_protected_text_1)
                        .Replace(query_placeholder_text_2, query_protected_text_2)));
                }

                return;
            }
            catch {
                return;
            }
            finally {
                this.timer_update_http_parameters_datagrid_from_textbox_url.Stop();
            }
        }

        /// <summary>
        /// Each keystroke in the URL box pushes the grid rebuild back by another second.
        /// </summary>
        private void textbox_url_TextChanged(object sender, TextChangedEventArgs e) {
            this.timer_update_http_parameters_datagrid_from_textbox_url.Start();
        }

        private void datagrid_parameters_TextChanged(object sender, TextChangedEventArgs e) {
            this.timer_update_http_parameters_textbox_url_from_datagrid.Start();
        }

        private void HeadersField_TextChanged(object sender, TextChangedEventArgs e) {
            this.timer_update_http_headers_from_datagrid.Start();
        }

        /// <summary>
        /// Loads the grid and password fields from a new ActionHttpRequest. Any other DataContext,
        /// or null, leaves the panel as it was.
        /// </summary>
        private void EpItemSubPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            if(this.DataContext == null || (this.DataContext as ApiClient.Model.Actions.ActionHttpRequest) == null) {
                return;
            }
            ApiClient.Model.Actions.ActionHttpRequest action = this.DataContext as ApiClient.Model.Actions.ActionHttpRequest;

            // Missing header lists are created on the model itself, because the header timer later
            // clears and fills these same collections.
            if (action.header_names == null) {
                action.header_names = new ObservableCollection<string>();
            }
            if (action.header_values == null) {
                action.header_values = new ObservableCollection<string>();
            }

            ObservableCollection<string> header_names = (this.DataContext as ApiClient.Model.Actions.ActionHttpRequest).header_names;
            ObservableCollection<string> header_values = (this.DataContext as ApiClient.Model.Actions.ActionHttpRequest).header_values;

            // If the names and values differ in count they cannot be paired by index. The method
            // then stops early, leaving the header rows, UrlString and password from the previous
            // DataContext.
            if (header_names.Count != header_values.Count) {
                return;
            }

            this.binded_header_list.Clear();
            for (int index_header = 0; index_header < header_names.Count; index_header++) {
                this.binded_header_list.Add(new ItemDataGrid(header_names[index_header], header_values[index_header]));
            }

            this.SetValue(ActionHTTPRequestPanel.UrlStringProperty, action.url);

            // PasswordBox.Password is set in code rather than bound. Setting it also raises
            // PasswordChanged, which updates the placeholder label.
            this.passwordbox_basic_http_auth.Password = (this.DataContext as ApiClient.Model.Actions.ActionHttpRequest).basic_auth_password;
        }

        private void button_add_parameters_Click(object sender, RoutedEventArgs e) {
            this.binded_parameter_list.Add(new ItemDataGrid("",""));
        }

        /// <summary>
        /// Moves the single selected row up one place by removing it and inserting it at index - 1,
        /// then selects it again so repeated clicks keep moving it. Index 0, or -1 when nothing is
        /// selected, does nothing.
        /// </summary>
        private void button_up_parameters_Click(object sender, RoutedEventArgs e) {
            int index = this.datagrid_parameters.SelectedIndex;
            if(index <= 0) {
                return;
            }

            ItemDataGrid item = this.binded_parameter_list[index];

            this.binded_parameter_list.RemoveAt(index);
            this.binded_parameter_list.Insert(index - 1, item);

            this.datagrid_parameters.SelectedIndex = index - 1;
        }

        private void button_down_parameter_Click(object sender, RoutedEventArgs e) {
            int index = this.datagrid_parameters.SelectedIndex;
            // The last row cannot move down. For example, with three rows, index 2 fails the check
            // because 3 >= 3.
            if (index < 0 || index+1 >= this.datagrid_parameters.Items.Count) {
                return;
            }

            ItemDataGrid item = this.binded_parameter_list[index];

            this.binded_parameter_list.RemoveAt(index);
            this.binded_parameter_list.Insert(index + 1, item);

            this.datagrid_parameters.SelectedIndex = index + 1;
        }

        /// <summary>
        /// The selection is copied first because removing rows from the source changes
        /// SelectedItems, which cannot be enumerated while it changes.
        /// </summary>
        private void button_delete_parameter_Click(object sender, RoutedEventArgs e) {
            List<ItemDataGrid> rows = new List<ItemDataGrid>();
            foreach (ItemDataGrid item in this.datagrid_parameters.SelectedItems) {
                rows.Add(item);
            }

            foreach(ItemDataGrid row in rows) {
                bool res = this.binded_parameter_list.Remove(row);
            }
        }

        /// <summary>
        /// Up and Down are enabled only for exactly one selected row because they act on
        /// SelectedIndex alone. Delete works for any non-empty selection.
        /// </summary>
        private void datagrid_parameters_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (this.datagrid_parameters.SelectedItems.Count == 0) {
                this.button_delete_parameter.IsEnabled = false;
                this.button_up_parameter.IsEnabled = false;
                this.button_down_parameter.IsEnabled = false;
            }
            else if(this.datagrid_parameters.SelectedItems.Count == 1) {
                this.button_delete_parameter.IsEnabled = true;
                this.button_up_parameter.IsEnabled = true;
                this.button_down_parameter.IsEnabled = true;
            }
            else {
                this.button_delete_parameter.IsEnabled = true;
                this.button_up_parameter.IsEnabled = false;
                this.button_down_parameter.IsEnabled = false;
            }
        }

        private void button_add_header_Click(object sender, RoutedEventArgs e) {
            this.binded_header_list.Add(new ItemDataGrid("", ""));
        }

        /// <summary>
        /// Same remove-and-insert move as the parameter grid, applied to the header rows.
        /// </summary>
        private void button_up_header_Click(object sender, RoutedEventArgs e) {
            int index = this.datagrid_headers.SelectedIndex;
            if (index <= 0) {
                return;
            }

            ItemDataGrid item = this.binded_header_list[index];

            this.binded_header_list.RemoveAt(index);
            this.binded_header_list.Insert(index - 1, item);

            this.datagrid_headers.SelectedIndex = index - 1;
        }

        private void button_down_header_Click(object sender, RoutedEventArgs e) {
            int index = this.datagrid_headers.SelectedIndex;
            if (index < 0 || index + 1 >= this.datagrid_headers.Items.Count) {
                return;
            }

            ItemDataGrid item = this.binded_header_list[index];

            this.binded_header_list.RemoveAt(index);
            this.binded_header_list.Insert(index + 1, item);

            this.datagrid_headers.SelectedIndex = index + 1;
        }

        /// <summary>
        /// Copies the selection before removing rows, for the same reason as the parameter delete.
        /// </summary>
        private void button_delete_header_Click(object sender, RoutedEventArgs e) {
            List<ItemDataGrid> rows = new List<ItemDataGrid>();
            foreach (ItemDataGrid item in this.datagrid_headers.SelectedItems) {
                rows.Add(item);
            }

            foreach (ItemDataGrid row in rows) {
                bool res = this.binded_header_list.Remove(row);
            }
        }

        private void datagrid_headers_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (this.datagrid_headers.SelectedItems.Count == 0) {
                this.button_delete_header.IsEnabled = false;
                this.button_up_header.IsEnabled = false;
                this.button_down_header.IsEnabled = false;
            }
            else if (this.datagrid_headers.SelectedItems.Count == 1) {
                this.button_delete_header.IsEnabled = true;
                this.button_up_header.IsEnabled = true;
                this.button_down_header.IsEnabled = true;
            }
            else {
                this.button_delete_header.IsEnabled = true;
                this.button_up_header.IsEnabled = false;
                this.button_down_header.IsEnabled = false;
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that appends every descendant of type T to the
        /// caller's list. It does not descend into a child that already matches, so a T nested
        /// inside another T is not collected.
        /// </summary>
        public void GetVisualChild<T>(Visual parent, List<T> found_children) where T : Visual {
            for (int index_child = 0, cnt=VisualTreeHelper.GetChildrenCount(parent); index_child < cnt; index_child++) {
                Visual visual_child = VisualTreeHelper.GetChild(parent, index_child) as Visual;
                T t = visual_child as T;
                if (t == null) {
                    this.GetVisualChild<T>(visual_child, found_children);
                }

                if (t != null && t != null) {
                    found_children.Add(t);
                }
            }
        }

        /// <summary>
        /// Shows the "Password" label only while the box is empty. The label sits under a
        /// PasswordBox with a transparent background and does not take clicks, so it reads like
        /// placeholder text. The password is written to the action as it is typed.
        /// </summary>
        private void passwordbox_basic_http_auth_PasswordChanged(object sender, RoutedEventArgs e) {
            try {
                if (this.passwordbox_basic_http_auth.Password.Length == 0) {
                    this.textblock_label_basic_auth_password_field.Visibility = Visibility.Visible;
                }
                else {
                    this.textblock_label_basic_auth_password_field.Visibility = Visibility.Hidden;
                }
                (this.DataContext as ApiClient.Model.Actions.ActionHttpRequest).basic_auth_password = this.passwordbox_basic_http_auth.Password;
            }
            catch {
            }
        }

        /// <summary>
        /// One name/value row shared by both grids. Without change notification, a property set in
        /// code is not shown until the row is rebuilt. Edits typed in the grid still reach it
        /// through the two-way bindings.
        /// </summary>
        public class ItemDataGrid {
            public ItemDataGrid(string name, string value) {
                this.name = name;
                this.value = value;
            }
            public string name { get; set; }
            public string value { get; set; }
        }
    }
}
