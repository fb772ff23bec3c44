/*
 * Fetches the folders of an Office 365 source through the API client and lets the user pick one,
 * which is returned in currently_selected_folder together with DialogResult. The constructor shows
 * only the spinner. Window_Loaded then starts a BackgroundWorker whose DoWork begins a server task
 * and polls it until it leaves Running or 20 polls have passed. The outcome is handed to the UI
 * thread with Dispatcher.Invoke: success fills the list and preselects the folder passed in, while
 * an error or timeout hides the list and shows the message. The button, a double-click and Return
 * all take the selected item, and Escape cancels.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Sources;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace EmailParserUI.Tabs.Sources
{
	public partial class BrowseOffice365FoldersDialog : Window
	{
		//Do the loading of the data in a background thread, so the UI doesn't get blocked.
		private BackgroundWorker background_worker_get_folders = new BackgroundWorker();

		/// <summary>
		/// A list of the emails folders included in the Office 365 mailbox
		/// </summary>
		private ObservableCollection<Office365FolderInfo> retrieved_list_of_items { get; set; } = new ObservableCollection<Office365FolderInfo>();

		/// <summary>
		/// The Office 365 email source that we've been asked to retrieve the list of folders for
		/// </summary>
		private SourceOffice365 current_email_source;
		/// <summary>
		/// The folder that's currently selected
		/// </summary>
		public Office365FolderInfo currently_selected_folder;

		/// <summary>
		/// Initializes the current BrowseOffice365FoldersDialog dialog
		/// </summary>
		/// <param name="current_email_source">Source to retrieve the list of folders for</param>
		/// <param name="currently_selected_folder_param">Currently selected folder</param>
		public BrowseOffice365FoldersDialog(SourceOffice365 current_email_source, Office365FolderInfo currently_selected_folder_param)
		{
			this.InitializeComponent();

			// The folder passed in is kept so the matching entry can be preselected once results
			// arrive, and Escape leaves it unchanged for the caller to read back.
			this.current_email_source = current_email_source;
			this.currently_selected_folder = currently_selected_folder_param;

			//Show the progress indicator until the list of folders has been retrieved
			stackpanel_running_animation.Visibility = Visibility.Visible;
			textblock_error.Visibility = Visibility.Hidden;
			listview_folders.Visibility = Visibility.Hidden;

			listview_folders.ItemsSource = retrieved_list_of_items;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			//By triggering the filling of the tree view after the dialog is rendered to the screen, the effect makes it seem like we're displaying the dialog straightaway
			background_worker_get_folders.DoWork += Background_worker_get_folders_DoWork;
			// Starting here rather than in the constructor lets the window and spinner appear
			// before the slow request begins.
			background_worker_get_folders.RunWorkerAsync();
		}

		private void Background_worker_get_folders_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				//Start a background thread in the API server and wait for it
				int background_thread_id = ApiClient.Proxy.client.BeginTaskGetOffice365Folders(this.current_email_source.id);
				int cycle_count = 0;
				TaskResultOfArrayOfOffice365FolderInfo task_result;
				//Wait for 10 seconds
				//The thinking is, if we can get to a result within 10 seconds that's excellent
				//We don't need to spend more than that amount of time retrieing the list of items. The time taken is proportional to the number of emails, so generally speaking we'd expect the work to be done in a second or two.
				//Using 200ms in the workloop was too short - Office365 would sometimes take a good couple seconds to respond, but ended up still completing because we waited an overall period of time that was long enough
				do
				{
					// The status is fetched before sleeping, so a task that is already finished is
					// seen on the first poll, but every poll still waits 500 ms before its status
					// is tested.
					task_result = ApiClient.Proxy.client.GetTaskResultGetOffice365Folders(background_thread_id);
					Thread.Sleep(500);
					cycle_count++;
					if (task_result.status != TaskStatus.Running)
					{
						break;
					}
				}
				while (cycle_count < 20);
				// The error check runs before the timeout check, so a failure reported within the
				// polls shows the server's message rather than the timeout text.
				if (task_result.status == TaskStatus.Errored)
				{
					throw new Exception("An error occurred retrieving the list of folders (code 2543):\n" + task_result.error_message);
				}
				// Twenty polls of 500 ms allow roughly 10 seconds, plus the request times, before
				// the wait counts as a timeout.
				if (task_result.status == TaskStatus.Running)
				{
					throw new Exception("Timeout expired while retrieving the list of folders (code 2636)");
				}

				//Task completed - the result of the background thread is in the task response
				Dispatcher.Invoke(() =>
				{
					// Anything thrown inside this block is discarded by the catch below, so the
					// spinner stays visible and no error text appears.
					try
					{
						//Take the results and add them to the collection of items in the list on the UI thread
						foreach (Office365FolderInfo current_info in task_result.result)
						{
							retrieved_list_of_items.Add(current_info);
							// Matching uses Office365FolderInfo.Equals, and when several entries
							// match, the last one added stays selected.
							if (current_info.Equals(currently_selected_folder))
							{
								listview_folders.SelectedItem = current_info;
							}
						}

						if (listview_folders.SelectedItem != null)
						{
							//Scroll into view didn't really work at the same time as setting the selected item, because at the point that we set it, the list hadn't been created,
							//so there wasn't anything to scroll into view. After it's been scrolled into view then the list would finally get rendered, which defeated the purpose of scrolling it into view anyway.
							//For the best results, set both properties again now
							listview_folders.ScrollIntoView(listview_folders.SelectedItem);
							// The button starts disabled in the markup, and enabling it here lets
							// a preselected folder be confirmed straight away.
							button_choose_this_folder.IsEnabled = true;
						}

						// From here on the list shows task_result.result directly instead of
						// retrieved_list_of_items, so later changes to that collection no longer
						// appear in it.
						listview_folders.ItemsSource = task_result.result;

						//Show the list of folders
						stackpanel_running_animation.Visibility = Visibility.Hidden;
						textblock_error.Visibility = Visibility.Hidden;
						listview_folders.Visibility = Visibility.Visible;
					}
					catch
					{
						//Don't update the UI with results if building the results fails for some reason or other
					}
				});
			}
			catch (Exception ex)
			{
				//Show the error using the main thread
				try
				{
					// Dispatcher.Invoke runs the update on the UI thread and blocks the worker
					// until it is done; if even that throws, the empty catch drops the error.
					Dispatcher.Invoke(() =>
					{
						stackpanel_running_animation.Visibility = Visibility.Hidden;
						textblock_error.Visibility = Visibility.Visible;
						listview_folders.Visibility = Visibility.Hidden;
						textblock_error.Text = ex.Message;
					});
				}
				catch
				{
				}
				return;
			}
		}

		private void button_choose_this_folder_Click(object sender, RoutedEventArgs e)
		{
			//Keep track of the value that we should return to the main program
			//If no value is selected (which indicates that the user didn't select a folder), then indicate that no folder should be used
			if (listview_folders.SelectedValue != null)
			{
				// No SelectedValuePath is set, so SelectedValue is the selected item itself and
				// the cast yields the chosen Office365FolderInfo.
				this.currently_selected_folder = listview_folders.SelectedValue as Office365FolderInfo;
				DialogResult = true;
			}
			else
			{
				this.currently_selected_folder = null;
				DialogResult = false;
			}
			this.Close();
		}

		private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			//Keep track of the value that we should return to the main program
			//If no value is selected (which indicates that the user didn't select a folder), then indicate that no folder should be used
			if (listview_folders.SelectedValue != null)
			{
				this.currently_selected_folder = listview_folders.SelectedValue as Office365FolderInfo;
				DialogResult = true;
			}
			else
			{
				this.currently_selected_folder = null;
				DialogResult = false;
			}
			this.Close();
		}

		private void listview_folders_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Keeps the confirm button enabled only while a folder is selected.
			this.button_choose_this_folder.IsEnabled = listview_folders.SelectedItems.Count > 0;
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			// These keys work anywhere in the window, even while the spinner or error is shown,
			// and Return with nothing selected gives false and a null folder.
			if (e.Key == Key.Escape)
			{
				this.DialogResult = false;
				this.Close();
			}
			else if (e.Key == Key.Return)
			{
				//Keep track of the value that we should return to the main program
				//If no value is selected (which indicates that the user didn't select a folder), then indicate that no folder should be used
				if (listview_folders.SelectedValue != null)
				{
					this.currently_selected_folder = listview_folders.SelectedValue as Office365FolderInfo;
					DialogResult = true;
				}
				else
				{
					this.currently_selected_folder = null;
					DialogResult = false;
				}
				this.Close();
			}
		}
	}
}
