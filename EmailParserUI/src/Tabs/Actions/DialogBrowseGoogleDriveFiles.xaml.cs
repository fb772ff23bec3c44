/*
 * Lists the spreadsheets of the drive account tied to an insert-to-sheet action. A
 * BackgroundWorker starts a server task and polls its result once a second, up to 20 times. Every
 * load, create, delete and rename reports progress through ChangeUIState, which hops to the
 * dispatcher and sets the list, message texts, spinner and buttons for one of four states. Create,
 * delete and rename run their API call on a thread-pool task and then call
 * ReloadAvailableSpreadsheets, which reruns the same worker only when it is idle.
 * currently_selected_google_drive_file_id is shared state: delete and rename store their target
 * there, each reload reselects the item with that id, and choosing a file writes it together with
 * the name for the caller to read after the dialog closes.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Actions;
using FontAwesome5;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for DialogBrowseGoogleDriveFiles.xaml
    /// </summary>
    public partial class DialogBrowseGoogleDriveFiles : Window
    {
        /// <summary>
        /// Backing collection for the list, cleared and refilled on each successful reload; it
        /// holds GoogleDriveItemInfo entries typed as Object.
        /// </summary>
        ObservableCollection<Object> retrieved_list_of_items { get; set; } = new ObservableCollection<Object>();
        /// <summary>
        /// One worker serves the first load and every reload; its DoWork handler is attached once,
        /// in Window_Loaded.
        /// </summary>
        BackgroundWorker background_worker_get_google_drive_items = new BackgroundWorker();

        /// <summary>
        /// Its id starts the listing task, and the whole object is passed to create, delete and
        /// rename.
        /// </summary>
        ApiClient.Model.Actions.ActionInsertToGoogleSheet current_google_sheet_action;

        /// <summary>
        /// Read by the caller after the dialog closes; ChooseSelectedFileAndCloseDialog sets both,
        /// to empty strings when nothing is selected.
        /// </summary>
        public string currently_selected_google_drive_file_name;
        /// <summary>
        /// Also the target id for delete and rename, and the id a reload reselects; being public, a
        /// value set before the window loads is matched on the first load too.
        /// </summary>
        public string currently_selected_google_drive_file_id;

        /// <summary>
        /// working while a call runs, loaded when the list is shown, no_items for an empty result,
        /// error with a message text.
        /// </summary>
        private enum UIState
        {
            working, loaded, 
            no_items, error
        }

        /// <summary>
        /// The XAML title ends in "Google Drive files - ", so the action's address is appended to
        /// it.
        /// </summary>
        public  DialogBrowseGoogleDriveFiles(ApiClient.Model.Actions.ActionInsertToGoogleSheet action_google_sheet)
        {
            InitializeComponent();
            current_google_sheet_action = action_google_sheet;
            this.Title = this.Title + action_google_sheet.email_address;
        }

        /// <summary>
        /// Each state sets every control it touches, so the result does not depend on the previous
        /// state. Dispatcher.Invoke lets the worker and thread-pool tasks call it; error_message is
        /// used only by the error state. For example, working shows the spinner and disables
        /// Create, Refresh and Choose, while Delete and Rename are left as they are, since no state
        /// touches them.
        /// </summary>
        private void ChangeUIState(UIState new_ui_state, string error_message = "")
        {
            this.Dispatcher.Invoke(() =>
            {
                switch (new_ui_state)
                {
                    case UIState.loaded:
                        listview_available_google_sheets.Visibility = Visibility.Visible;
                        icon_loading.Visibility = Visibility.Collapsed;
                        icon_loaded.Visibility = Visibility.Visible;
                        button_create_new.IsEnabled = true;
                        button_refresh.IsEnabled = true;
                        textblock_error.Visibility = Visibility.Collapsed;
                        textblock_no_spreadsheets.Visibility = Visibility.Collapsed;
                        button_choose_this_file.IsEnabled = true;
                        break;
                    case UIState.working:
                        listview_available_google_sheets.Visibility = Visibility.Visible;
                        icon_loading.Visibility = Visibility.Visible;
                        icon_loaded.Visibility = Visibility.Collapsed;
                        button_create_new.IsEnabled = false;
                        button_refresh.IsEnabled = false;
                        textblock_error.Visibility = Visibility.Collapsed;
                        textblock_no_spreadsheets.Visibility = Visibility.Collapsed;
                        button_choose_this_file.IsEnabled = false;
                        break;
                    case UIState.no_items:
                        listview_available_google_sheets.Visibility = Visibility.Collapsed;
                        icon_loading.Visibility = Visibility.Collapsed;
                        icon_loaded.Visibility = Visibility.Visible;
                        button_create_new.IsEnabled = true;
                        button_refresh.IsEnabled = true;
                        textblock_error.Visibility = Visibility.Collapsed;
                        textblock_no_spreadsheets.Visibility = Visibility.Visible;
                        button_choose_this_file.IsEnabled = false;
                        break;
                    case UIState.error:
                        listview_available_google_sheets.Visibility = Visibility.Collapsed;
                        icon_loading.Visibility = Visibility.Collapsed;
                        icon_loaded.Visibility = Visibility.Visible;
                        button_create_new.IsEnabled = true;
                        button_refresh.IsEnabled = true;
                        textblock_error.Visibility = Visibility.Visible;
                        textblock_no_spreadsheets.Visibility = Visibility.Collapsed;
                        textblock_error.Text = error_message;
                        button_choose_this_file.IsEnabled = false;
                        break;
                    default:
                        break;

                }
            });
        }

        // --------------------------------------------------
        // Load google sheets document list
        // -------------------------------------------------- 
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler is attached here, and later reruns through ReloadAvailableSpreadsheets
            // reuse it without attaching it again.
            background_worker_get_google_drive_items.DoWork += Background_worker_get_google_drive_items_DoWork;
            background_worker_get_google_drive_items.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread, so all UI access goes through the dispatcher.
        /// </summary>
        private void Background_worker_get_google_drive_items_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                ChangeUIState(UIState.working);

                // Starts a server-side task and returns a handle that the loop below polls.
                var call_task = ApiClient.Proxy.client.BeginTaskGetDriveItems(current_google_sheet_action.id);

                TaskResultOfArrayOfGoogleDriveItemInfo google_drive_items_task_result;

                // Fetch, sleep one second, and stop once the status is no longer Queued, for at
                // most 20 rounds. Example: Queued twice and then Finished ends the loop with
                // counter 3, after about three seconds.
                int counter = 0;
                do
                {
                    google_drive_items_task_result = ApiClient.Proxy.client.GetTaskResultGetDriveItems(call_task);  
                    System.Threading.Thread.Sleep(1000);
                    counter++;

                    if (google_drive_items_task_result.status != ApiClient.Model.TaskStatus.Queued)
                        break;

                } while (counter < 20);
             

                // Any status but Finished after the loop, including Queued after 20 polls, is
                // raised and ends in the error state through the catch below.
                if (google_drive_items_task_result.status != ApiClient.Model.TaskStatus.Finished)
                    throw new Exception("client task is not completed");

                // The bound collection and the selection are changed on the UI thread.
                this.Dispatcher.Invoke(() =>
                {
                    // The collection is cleared first, so an empty result also drops the old rows
                    // and their selection before the list collapses.
                    retrieved_list_of_items.Clear();

                    if (google_drive_items_task_result.result.Count == 0)
                    {
                        ChangeUIState(UIState.no_items);
                        return;
                    }                    

                    foreach (ApiClient.Model.GoogleDriveItemInfo item in google_drive_items_task_result.result)
                    {
                        retrieved_list_of_items.Add(item);

                        // After a rename or delete this id is the one just acted on, so a renamed
                        // file stays selected; Equals is called on item.file_id, so that value is
                        // expected to be non-null.
                        if (item.file_id.Equals(currently_selected_google_drive_file_id))
                        {
                            listview_available_google_sheets.SelectedItem = item;
                        }
                    }

                    // With no match the first row is selected, so Choose has a target whenever the
                    // list is non-empty.
                    if (listview_available_google_sheets.SelectedIndex == -1)
                        listview_available_google_sheets.SelectedIndex = 0;

                    if (listview_available_google_sheets.SelectedItem != null)
                        listview_available_google_sheets.ScrollIntoView(listview_available_google_sheets.SelectedItem);

                    listview_available_google_sheets.ItemsSource = retrieved_list_of_items;

                    ChangeUIState(UIState.loaded);
                });

            }
            catch (Exception ex)
            {
                // Errors raised while reporting the error are swallowed, so the worker ends
                // without rethrowing.
                try
                {
                    ChangeUIState(UIState.error, ex.Message);
                }
                catch { }
            }
        }

        // --------------------------------------------------
        // Close, create and refresh
        // --------------------------------------------------
        private void button_close_Click(object sender, RoutedEventArgs e)
        {
            ChooseSelectedFileAndCloseDialog();
        }

        /// <summary>
        /// The working state is set on the UI thread before the call moves to the thread pool.
        /// The task ends in the loaded state on success and in the error state on failure.
        /// </summary>
        private void button_create_new_Click(object sender, RoutedEventArgs e)
        {
            ChangeUIState(UIState.working);

            Task task = Task.Run(() =>
            {
                try
                {
                    ApiClient.Proxy.client.CreateNewSpreadSheet(current_google_sheet_action);
                    ReloadAvailableSpreadsheets();
                    ChangeUIState(UIState.loaded);
                }
                catch (Exception ex)
                {
                    ChangeUIState(UIState.error, ex.Message);
                }
            });
        }

        private void hyperlink_check_again_Click(object sender, RoutedEventArgs e)
        {
            ReloadAvailableSpreadsheets();
        }

        private void button_refresh_Click(object sender, RoutedEventArgs e)
        {
            ReloadAvailableSpreadsheets();
        }

        // --------------------------------------------------
        // Context menu actions
        // --------------------------------------------------
        private void menu_item_delete_file_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedItem();
        }

        /// <summary>
        /// Stores the selected id, shows the row spinner, then deletes and reloads on the thread
        /// pool. With no selection the cast gives null, and reading file_id throws into the outer
        /// catch, which shows the error state.
        /// </summary>
        private void DeleteSelectedItem()
        {

            try
            {
                ChangeUIState(UIState.working);


                currently_selected_google_drive_file_id = (listview_available_google_sheets.SelectedValue as GoogleDriveItemInfo).file_id;
                // The spinner is the first SvgAwesome in the row template; the container is looked
                // up by SelectedIndex.
                GetChildOfType<SvgAwesome>(listview_available_google_sheets.ItemContainerGenerator.
                    ContainerFromIndex(listview_available_google_sheets.SelectedIndex) as ListBoxItem).Visibility = Visibility.Visible;

                // The outer try covers only this setup; errors inside the task go to the inner
                // catch.
                Task task = Task.Run(() =>
                {
                    try
                    {
                        ApiClient.Proxy.client.DeleteSpreadSheet(current_google_sheet_action, currently_selected_google_drive_file_id);
                        ReloadAvailableSpreadsheets();
                        ChangeUIState(UIState.loaded);
                    }
                    catch (Exception ex)
                    {
                        ChangeUIState(UIState.error, ex.Message);
                    }
                });
            }
            catch (Exception ex)
            {
                ChangeUIState(UIState.error, ex.Message);
            }  
        }

        private void menu_item_choose_file_Click(object sender, RoutedEventArgs e)
        {
            ChooseSelectedFileAndCloseDialog();
        }

        private void button_choose_this_file_Click(object sender, RoutedEventArgs e)
        {
            ChooseSelectedFileAndCloseDialog();
        }

        private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ChooseSelectedFileAndCloseDialog();
        }

        private void button_rename_this_file_Click(object sender, RoutedEventArgs e)
        {
            RenameSelectedItem();
        }

        private void button_delete_sheet_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedItem();
        }

        // --------------------------------------------------
        // Helper functions
        // --------------------------------------------------
        private void ReloadAvailableSpreadsheets()
        {
            // A reload asked for while the worker is busy is dropped, not queued. For example, a
            // rename that finishes during a running load gets no reload of its own.
            if(background_worker_get_google_drive_items != null)
            {
                if(background_worker_get_google_drive_items.IsBusy != true)
                {
                    background_worker_get_google_drive_items.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// With no SelectedValuePath, SelectedValue is the selected item itself, so the cast yields
        /// the GoogleDriveItemInfo. The DialogResult set here is what ShowDialog returns to the
        /// caller.
        /// </summary>
        private void ChooseSelectedFileAndCloseDialog()
        {
            if(listview_available_google_sheets.SelectedValue != null )
            {
                currently_selected_google_drive_file_id = (listview_available_google_sheets.SelectedValue as GoogleDriveItemInfo).file_id;
                currently_selected_google_drive_file_name = (listview_available_google_sheets.SelectedValue as GoogleDriveItemInfo).file_name;
                DialogResult = true;
            }
            else
            {
                currently_selected_google_drive_file_id = "";
                currently_selected_google_drive_file_name = "";
                DialogResult = false;
            }

            this.Close();
        }

        /// <summary>
        /// Depth-first search: each child is tested, and then its own subtree, before the next
        /// sibling, so the first match in visual order is returned. Null input, for example from a
        /// row container that is not generated, returns null.
        /// </summary>
        public static T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i) as DependencyObject;

                var result = (child as T) ?? DialogBrowseGoogleDriveFiles.GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }

        // --------------------------------------------------
        // Rename file textbox actions
        // --------------------------------------------------
        private void textbox_spreadhseet_filename_LostFocus(object sender, RoutedEventArgs e)
        {
            HideSelectedItemTextbox(false);
        }

        private void menu_item_rename_file_Click(object sender, RoutedEventArgs e)
        {
            RenameSelectedItem();
        }

        /// <summary>
        /// Swaps the selected row's TextBlock for its TextBox, then focuses it and selects all, so
        /// typing replaces the whole name. The id is stored so HideSelectedItemTextbox knows which
        /// file to rename.
        /// </summary>
        private void RenameSelectedItem()
        {
            if (listview_available_google_sheets.SelectedIndex < 0)
                return;

            ListBoxItem item = listview_available_google_sheets.
            ItemContainerGenerator.
            ContainerFromIndex(listview_available_google_sheets.SelectedIndex) as ListBoxItem;

            TextBox textbox_rename_file = GetChildOfType<TextBox>(item);
            TextBlock textblock_spreadsheet_name = GetChildOfType<TextBlock>(item);

            textbox_rename_file.Visibility = Visibility.Visible;
            textblock_spreadsheet_name.Visibility = Visibility.Collapsed;

            textbox_rename_file.Focus();
            textbox_rename_file.SelectAll();

            currently_selected_google_drive_file_id = (listview_available_google_sheets.SelectedValue as GoogleDriveItemInfo).file_id;
        }

        /// <summary>
        /// Both paths swap the TextBox back to the TextBlock. On save, the new name shows at once
        /// and the row spinner runs until the reload rebuilds the rows; a failed rename shows the
        /// error state instead. On cancel, the TextBox is reset from the TextBlock, so the next
        /// edit starts from the shown name.
        /// </summary>
        private void HideSelectedItemTextbox(bool save_changes)
        {
            try
            {
                if (listview_available_google_sheets.SelectedIndex < 0)
                    return;

                ListBoxItem item = listview_available_google_sheets.
                ItemContainerGenerator.
                ContainerFromIndex(listview_available_google_sheets.SelectedIndex) as ListBoxItem;

                TextBox textbox_rename_file = GetChildOfType<TextBox>(item);
                TextBlock textblock_spreadsheet_name = GetChildOfType<TextBlock>(item);
                SvgAwesome image = GetChildOfType<SvgAwesome>(item);

                textbox_rename_file.Visibility = Visibility.Collapsed;
                textblock_spreadsheet_name.Visibility = Visibility.Visible;                

                if (save_changes == true)
                {
                    string new_name = textbox_rename_file.Text;
                    textblock_spreadsheet_name.Text = textbox_rename_file.Text;

                    image.Visibility = Visibility.Visible;

                    // The new name is captured into a local before the task starts, and the task
                    // reads only that copy.
                    Task task = Task.Run(() =>
                    {
                        try
                        {
                            ApiClient.Proxy.client.RenameSpreadSheet(current_google_sheet_action, currently_selected_google_drive_file_id, new_name);                        
                            ReloadAvailableSpreadsheets();
                        }
                        catch (Exception ex)
                        {
                            ChangeUIState(UIState.error, ex.Message);
                        }
                    });                    
                }
                else
                {
                    textbox_rename_file.Text = textblock_spreadsheet_name.Text;
                }
            }
            catch { }
        }

        /// <summary>
        /// Moving focus to the list takes it from an open rename box, whose LostFocus handler then
        /// cancels the edit.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            listview_available_google_sheets.Focus();
        }

        /// <summary>
        /// Enter saves and Escape cancels. Escape is marked handled so that the bubbling KeyDown
        /// does not reach Window_KeyDown and close the dialog.
        /// </summary>
        private void textbox_spreadhseet_filename_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (listview_available_google_sheets.SelectedIndex < 0)
                    return;

                if (e.Key == Key.Enter)
                {
                    HideSelectedItemTextbox(true);
                }
                else if (e.Key == Key.Escape)
                {
                    HideSelectedItemTextbox(false);
                    e.Handled = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog returns false and the public fields
        /// keep whatever they held.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
    }
}
