/*
 * Fetches the folder names of an Exchange source through the API client and lets the user pick
 * one, which is left in currently_selected_folder when the dialog closes. Window_Loaded starts a
 * BackgroundWorker whose DoWork begins a server task and polls it until it leaves Running or 20
 * one-second polls have passed, then updates the window on the UI thread. Success lists the names
 * and preselects the one passed in, while an error or timeout replaces the list with the message.
 * The Close button and a double-click both store the selection, or an empty string when nothing is
 * selected, without setting DialogResult.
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
	public partial class BrowseExchangeFoldersDialog : Window
	{
		//Do the loading of the data in a background thread, so the UI doesn't get blocked.
		private BackgroundWorker background_worker_get_folders = new BackgroundWorker();

		/// <summary>
		/// A list of the emails folders included on the Exchange server
		/// </summary>
		private ObservableCollection<string> retrieved_list_of_items { get; set; } = new ObservableCollection<string>();

		/// <summary>
		/// The Exchange email source that we've been asked to retrieve the list of folders for
		/// </summary>
		private SourceExchange current_email_source;
		/// <summary>
		/// The folder that's currently selected
		/// </summary>
		public string currently_selected_folder;

		/// <summary>
		/// Initializes the current BrowseExchangeFoldersDialog dialog
		/// </summary>
		/// <param name="current_email_source">Source to retrieve the list of folders for</param>
		/// <param name="currently_selected_folder_param">Currently selected folder</param>
		public BrowseExchangeFoldersDialog(SourceExchange current_email_source, string currently_selected_folder_param)
		{
			this.InitializeComponent();

			this.current_email_source = current_email_source;
			// Kept so the matching name can be preselected, and overwritten when the dialog is
			// closed through the button or a double-click.
			this.currently_selected_folder = currently_selected_folder_param;

			//Show the progress indicator until the list of folders has been retrieved
			stackpanel_running_animation.Visibility = Visibility.Visible;
			textblock_error.Visibility = Visibility.Hidden;
			listview_imap_folders.Visibility = Visibility.Hidden;

			listview_imap_folders.ItemsSource = retrieved_list_of_items;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			//By triggering the filling of the tree view after the dialog is rendered to the screen, the effect makes it seem like we're displaying the dialog straightaway
			background_worker_get_folders.DoWork += Background_worker_get_folders_DoWork;
			// Starting on Loaded lets the window and spinner appear before the request begins.
			background_worker_get_folders.RunWorkerAsync();
		}

		private void Background_worker_get_folders_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				//Start a background thread in the API server and wait for it
				int background_thread_id = ApiClient.Proxy.client.BeginTaskGetExchangeFolders(this.current_email_source.id);
				int cycle_count = 0;
				TaskResultOfArrayOfstring task_result;
				//The thinking is, if we can get to a result within 10 seconds that's excellent
				//We don't need to spend more than that amount of time retrieing the list of items. The time taken is proportional to the number of emails, so generally speaking we'd expect the work to be done in a second or two.
				//But, by waiting 20 seconds in total, that gives us a bit more time for strange cases
				//20 seconds is what our ApiClient is also configured to wait before timing out so that is the other consideration - it's not really acceptable to wait longer than that to return data to the frontend
				do
				{
					task_result = ApiClient.Proxy.client.GetTaskResultGetExchangeFolders(background_thread_id);
					// Fetching before sleeping means a finished task is seen on the first poll,
					// yet each poll still waits a full second before its status is tested, so 20
					// polls allow about 20 seconds.
					Thread.Sleep(1000);
					cycle_count++;
					if (task_result.status != TaskStatus.Running)
					{
						break;
					}
				}
				while (cycle_count < 20);
				// The error check comes first, so a server failure shows its own message rather
				// than the timeout text.
				if (task_result.status == TaskStatus.Errored)
				{
					throw new Exception("An error occurred retrieving the list of folders (code 2552):\n" + task_result.error_message);
				}
				if (task_result.status == TaskStatus.Running)
				{
					throw new Exception("Timeout expired while retrieving the list of folders (code 2700)");
				}

				//Task completed - the result of the background thread is in the task response
				Dispatcher.Invoke(() =>
				{
					//Take the results and add them to the collection of items in the list on the UI thread
					foreach (string current_info in task_result.result)
					{
						retrieved_list_of_items.Add(current_info);
						// Names match by ordinal string equality, so a name that differs only in
						// case is not preselected. With no inner try, an exception here propagates
						// out of Dispatcher.Invoke into the outer catch and is shown as an error.
						if (current_info == currently_selected_folder)
						{
							listview_imap_folders.SelectedItem = current_info;
						}
					}

					if (listview_imap_folders.SelectedItem != null)
					{
						//Scroll into view didn't really work at the same time as setting the selected item, because at the point that we set it, the list hadn't been created,
						//so there wasn't anything to scroll into view. After it's been scrolled into view then the list would finally get rendered, which defeated the purpose of scrolling it into view anyway.
						//For the best results, set both properties again now
						listview_imap_folders.ScrollIntoView(listview_imap_folders.SelectedItem);
					}

					// The list is then bound to the returned array rather than to
					// retrieved_list_of_items.
					listview_imap_folders.ItemsSource = task_result.result;

					//Show the list of folders
					stackpanel_running_animation.Visibility = Visibility.Hidden;
					textblock_error.Visibility = Visibility.Hidden;
					listview_imap_folders.Visibility = Visibility.Visible;
				});
			}
			catch (Exception ex)
			{
				//Show the error using the main thread
				try
				{
					// If handing the error to the UI thread fails, the empty catch drops it and
					// the worker simply ends.
					Dispatcher.Invoke(() =>
					{
						stackpanel_running_animation.Visibility = Visibility.Hidden;
						textblock_error.Visibility = Visibility.Visible;
						listview_imap_folders.Visibility = Visibility.Hidden;
						textblock_error.Text = ex.Message;
					});
				}
				catch
				{
				}
				return;
			}
		}

		private void button_close_Click(object sender, RoutedEventArgs e)
		{
			//Keep track of the value that we should return to the main program
			//Because different email providers can have different patterns for encoding Inbox folders, the IMAP folder name can be blank, so we need to account for that
			if (listview_imap_folders.SelectedValue != null)
			{
				// No SelectedValuePath is set, so SelectedValue is the selected string itself.
				this.currently_selected_folder = listview_imap_folders.SelectedValue as string;
			}
			else
			{
				// The caller receives an empty string, not null, when no folder is selected.
				this.currently_selected_folder = "";
			}
			this.Close();
		}

		private void OnItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			//Keep track of the value that we should return to the main program
			//Because different email providers can have different patterns for encoding Inbox folders, the IMAP folder name can be blank, so we need to account for that
			if (listview_imap_folders.SelectedValue != null)
			{
				this.currently_selected_folder = listview_imap_folders.SelectedValue as string;
			}
			else
			{
				this.currently_selected_folder = "";
			}
			this.Close();
		}
	}
}
