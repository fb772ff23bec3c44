/*
 * Runs the main window of a desktop client together with the background loops that keep it
 * connected to a local backend service. A reconnect loop initializes the client proxy, records the
 * latest output and event history ids, and then hands control to a polling loop by flipping two
 * ManualResetEvents. When polling fails, it hands control back the same way. A third loop restarts
 * the backend process when none is running in this session, and a fourth registers the listener
 * for file-open and bring-to-front requests. UI state changes are marshalled to the dispatcher and
 * fanned out to the panels, and the first successful connection either loads a deferred settings
 * file or creates a sample configuration.
 */
using EmailParserUI.ApiClient;
using EmailParserUI.ApiClient.Api;
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Actions;
using EmailParserUI.LeftPanelMainArrows;
using EmailParserUI.Properties;
using EmailParserUI.Settings;
using EmailParserUI.Tabs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Application = System.Windows.Forms.Application;

namespace EmailParserUI
{
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Connection state shown by the UI. None is only the starting value, so the first
		/// ChangeUIState call always differs from it and is applied.
		/// </summary>
		public enum UIState
		{
			None,
			Loading,
			LoadingError,
			Loaded
		}
		 
		/// <summary>
		/// Changed only inside ChangeUIState's dispatcher callback. The settings loader compares it
		/// with Loaded to decide whether to defer a file.
		/// </summary>
		UIState current_ui_state = UIState.None;
		
		private delegate void RunCallback();
		
		/// <summary>
		/// Set to wake the polling loop before its current wait ends. Being auto-reset, one Set
		/// releases a single wait and then clears itself.
		/// </summary>
		public AutoResetEvent force_output_and_event_refresh = new AutoResetEvent(false);
		
		/// <summary>
		/// Starts signalled, so the reconnect loop tries to connect at once on startup. The
		/// reconnect loop clears it after success or after giving up, and the polling loop or
		/// ForceBackendReconnection sets it again.
		/// </summary>
		public ManualResetEvent is_reconnecting_thread_active = new ManualResetEvent(true);
		/// <summary>
		/// Starts unsignalled, so polling waits until the first connection succeeds. Each hand-over
		/// flips this event and the reconnect event together.
		/// </summary>
		public ManualResetEvent is_output_and_event_polling_active = new ManualResetEvent(false);
		/// <summary>
		/// Set once when the window closes. Only the keep-backend-running loop checks it.
		/// </summary>
		public ManualResetEvent we_are_exiting = new ManualResetEvent(false);
		
		/// <summary>
		/// Ids of the newest output message and event already received. Each poll asks only for
		/// items after these.
		/// </summary>
		private class HistoryIdsHolder
		{
			public ulong last_known_output;
			public ulong last_known_event;
		}
		
		private HistoryIdsHolder history_ids_holder = new HistoryIdsHolder();
		/// <summary>
		/// Guards both ids, which are written by the reconnect thread and by the polling thread.
		/// </summary>
		private object mutex_history_ids_holder = new object();
		
		/// <summary>
		/// Each worker runs an endless loop started from Window_Loaded. None of them reports
		/// completion or supports cancellation.
		/// </summary>
		private BackgroundWorker background_worker_continuosly_read_output_and_events = new BackgroundWorker();
		private BackgroundWorker background_worker_check_backend_connection = new BackgroundWorker();
		private BackgroundWorker background_worker_keep_backend_running = new BackgroundWorker();
		private BackgroundWorker background_worker_load_other_UI_things = new BackgroundWorker();
		
		/// <summary>
		/// Path of a settings file requested before the backend was Loaded. Empty means nothing is
		/// pending, and OnFirstBackendConnection loads it once connected.
		/// </summary>
		private string delayed_load_of_epsettings_path = "";
		private object mutex_delayed_load_of_epsettings_path = new object();
		
		/// <summary>
		/// Non-null while the settings dialog is open, so ChangeUIState can update it and
		/// ShowSettingsDialog can refuse to open a second one.
		/// </summary>
		DialogSettings settings_dialog;
		
		public MainWindow()
		{
			InitializeComponent();
			// F5, Escape and F10 become shortcuts for the shared static run, stop and debug-dialog
			// commands.
			RunCommand.InputGestures.Add(new KeyGesture(Key.F5));
			StopCommand.InputGestures.Add(new KeyGesture(Key.Escape));
			ShowDebugDialogCommand.InputGestures.Add(new KeyGesture(Key.F10));
			
			// Restores the saved placement before the window is shown. Window_Closing saves it
			// again.
			UIPositionsAndSizes.RestorePositionAndSize(this);
		}
		
		public static RoutedCommand RunCommand = new RoutedCommand();
		public static RoutedCommand StopCommand = new RoutedCommand();
		public static RoutedCommand ShowDebugDialogCommand = new RoutedCommand();
		
		/// <summary>
		/// Gets the rendered width of the left column but sets a fixed pixel width. For example,
		/// assigning 350 makes the first column exactly 350 wide until the splitter is dragged.
		/// </summary>
		public double splitter_distance{
			get => grid_below_toolbar.ColumnDefinitions[0].ActualWidth;
			set => grid_below_toolbar.ColumnDefinitions[0].Width = new GridLength(value);
		}
		
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			
			// The old online developer mode is migrated before any worker starts, because the
			// reconnect and keep-running loops read RunMode. The user is told through a modal
			// dialog, and the offline mode is saved.
			if(Properties.Settings.Default.RunMode == (int) DialogSettings.RunMode.EpOnlineDeveloper)
			{
				DialogEpOnlineHasBeenMoved dlg = new DialogEpOnlineHasBeenMoved
				{
					Owner = this
				};
				dlg.ShowDialog();
				Properties.Settings.Default.RunMode = (int) DialogSettings.RunMode.EpOfflineProductionUseEmailParserExe;
				Properties.Settings.Default.Save();
			}
			
			background_worker_check_backend_connection.DoWork += Background_worker_check_backend_connection_DoWork;
			background_worker_check_backend_connection.RunWorkerAsync();
			
			background_worker_continuosly_read_output_and_events.DoWork += Background_worker_continuosly_read_output_and_events_DoWork;
			background_worker_continuosly_read_output_and_events.RunWorkerAsync();
			
			background_worker_keep_backend_running.DoWork += Background_worker_keep_backend_running_DoWork;
			background_worker_keep_backend_running.RunWorkerAsync();
			
			background_worker_load_other_UI_things.DoWork += Background_worker_load_other_UI_things_DoWork;
			background_worker_load_other_UI_things.RunWorkerAsync();
			
			DebugModeHelper.output_panel = tab_manager.output_panel;
		}
		
		/// <summary>
		/// Reconnect loop: it blocks until is_reconnecting_thread_active is set, tries to connect,
		/// and on success passes control to the polling loop. On failure it backs off and retries.
		/// </summary>
		private void Background_worker_check_backend_connection_DoWork(object sender, DoWorkEventArgs e)
		{			
			bool initial_start = true;
			int counter = 0;
			
			while(true)
			{
				try
				{
					is_reconnecting_thread_active.WaitOne();
					
					//show the loading progress gif in the UI
					ChangeUIState(UIState.Loading);
					
					//try to start the job server
					DebugModeHelper.ShowDebugMessage("Trying server connection. Attempt #" + counter);
					
					// The client is initialized again on every attempt with the saved run mode, so
					// a mode changed in settings takes effect on the next reconnection.
					Proxy.InitializeClient((DialogSettings.RunMode) Properties.Settings.Default.RunMode);
					
					//first time we need to load the last history ids
					PairOfHistoryIds pair_of_history_ids = Proxy.client.GetOutputAndEventsLastHistoryIds();
					
					// Starting from the backend's latest ids means output and events produced
					// before this connection are never fetched.
					lock(mutex_history_ids_holder)
					{
						history_ids_holder.last_known_output = pair_of_history_ids.output_history_id;
						history_ids_holder.last_known_event = pair_of_history_ids.events_history_id;
					}
					
					// Runs on its own task, so a slow license call does not delay the hand-over
					// below.
					ShowLicensedToInTheWindowTitle();					
					
					//otherwise flags are set and we continue
					bool reset1 = is_reconnecting_thread_active.Reset();
					// Clearing the reconnect flag makes this loop block at its top on the next
					// pass. Setting the polling flag releases the polling loop.
					bool reset2 = is_output_and_event_polling_active.Set();
					
					//hide the loading progress gif
					ChangeUIState(UIState.Loaded);
					
					// A success restarts the backoff sequence at its shortest delay.
					counter = 0;
					
					// Only the first success in this process triggers the deferred settings load
					// and the sample check. Later reconnections skip them.
					if(initial_start)
					{
						initial_start = false;
						OnFirstBackendConnection();
					}
					
				}catch(Exception ex)
				{
					DebugModeHelper.ShowDebugMessage(ex.Message);
					DebugModeHelper.ShowDebugMessage(ex.StackTrace);
					if(ex.InnerException != null)
					{
						DebugModeHelper.ShowDebugMessage(ex.InnerException.Message);
						DebugModeHelper.ShowDebugMessage(ex.InnerException.StackTrace);
					}
					
					// Backoff trace: failures 1 to 4 wait 100, 200, 500 and 2000 ms, and failures
					// 5 to 12 wait 2500 ms each. That is 22.8 seconds in total before the 13th
					// consecutive failure.
					counter++;
					if(counter == 1)
					{
						Thread.Sleep(100);
					}else if(counter == 2)
					{
						Thread.Sleep(200);
					}else if(counter == 3)
					{
						Thread.Sleep(500);
					}else if(counter == 4)
					{
						Thread.Sleep(2000);
					}else if(counter == 5)
					{
						Thread.Sleep(2500);
					}else if(counter == 6)
					{
						Thread.Sleep(2500);
					}else if(counter == 7)
					{
						Thread.Sleep(2500);
					}else if(counter == 8)
					{
						Thread.Sleep(2500);
					}else if(counter == 9)
					{
						Thread.Sleep(2500);
					}else if(counter == 10)
					{
						Thread.Sleep(2500);
					}else if(counter == 11)
					{
						Thread.Sleep(2500);
					}else if(counter == 12)
					{
						Thread.Sleep(2500);
					}else
					{
						// On the 13th consecutive failure there is no sleep. The loop shows
						// LoadingError and blocks at its top until something, such as
						// ForceBackendReconnection, sets the flag again. Setting counter to 6
						// makes the next failure wait 2500 ms straight away.
						bool reset1 = is_reconnecting_thread_active.Reset();
						
						counter = 6;
						ChangeUIState(UIState.LoadingError);
					}
					
				}
				
			}
		}
		
		//for collecting output and events
		private void Background_worker_continuosly_read_output_and_events_DoWork(object sender, DoWorkEventArgs e)
		{
			// Polling loop: it fetches new output and events after the last known ids, shows the
			// output, forwards the events and adapts its interval.
			StringBuilder output_text = new StringBuilder();
			
			// Adaptive interval: 200 ms after a poll that returned anything, then 100 ms longer
			// per empty poll up to 2000 ms. Starting from 200, it takes 18 empty polls to reach
			// 2000.
			int wait_time_ms = 500;
			
			while(true)
			{
				try
				{
					// True when a forced refresh arrived before the timeout, which resets the
					// interval to 500 ms. The poll below runs in both cases.
					if(force_output_and_event_refresh.WaitOne(wait_time_ms))
					{
						wait_time_ms = 500;
					}
					
					//block thread until the not continuosly polling becomes unlocked
					bool wait = is_output_and_event_polling_active.WaitOne();
					
					// The ids are copied under the lock so the request uses a pair written
					// together, even if the reconnect loop replaces them meanwhile.
					ulong last_known_output;
					ulong last_known_event;
					
					lock(mutex_history_ids_holder)
					{
						last_known_output = history_ids_holder.last_known_output;
						last_known_event = history_ids_holder.last_known_event;
					}
					
					// The event id is passed first and the output id second.
					TupleOfOutputAndEventsLists  get_out_and_events_ret = Proxy.client.GetOutputAndEvents(last_known_event, last_known_output);
					
					if(get_out_and_events_ret.output_list.Count>0)
					{
						lock(mutex_history_ids_holder)
						{
							// The last returned item's id becomes the starting point for the next
							// poll.
							history_ids_holder.last_known_output = get_out_and_events_ret.output_list.Last().history_id;
						}
						
						// All messages in this batch are joined, one per line, and shown as a
						// single HTML block.
						output_text.Clear();
						
						foreach(OutputMessage om in get_out_and_events_ret.output_list)
						{
							output_text.AppendLine(om.content);
						}
						
						tab_manager.output_panel.ShowHTMLMessage(output_text.ToString());
					}
					
					if(get_out_and_events_ret.event_list.Count>0)
					{
						lock(mutex_history_ids_holder)
						{
							history_ids_holder.last_known_event = get_out_and_events_ret.event_list.Last().history_id;
						}
						
						//send all events to the event redirector
						foreach(EventTuple ev in get_out_and_events_ret.event_list)
						{
							// Events are forwarded one at a time in the order the backend returned
							// them.
							EventRedirector.FeedWithEvent(ev.ev);
						}
					}
					
					if(get_out_and_events_ret.event_list.Count > 0 || get_out_and_events_ret.output_list.Count > 0)
					{
						wait_time_ms = 200;
					}
					else if(wait_time_ms < 2000)
					{
						wait_time_ms += 100;
					}
				}
				catch(Exception ex)
				{
					// Any failure, including a lost connection, hands control back to the
					// reconnect loop. This loop then blocks at the polling wait on its next pass
					// until a reconnection succeeds.
					tab_manager.output_panel.ShowDebugMessageFromClient("******ExceptionWhileObtainingOuputAndEvents: " + ex.StackTrace + "\n" + ex.Message);
					
					is_reconnecting_thread_active.Set();
					bool reset1 = is_output_and_event_polling_active.Reset();
				}
				
			}	
		}
		
		/// <summary>
		/// Keep-alive loop: in offline production mode, it starts the backend executable when no
		/// process of that name runs in this user's session. It then waits for that process to exit
		/// so it can start it again.
		/// </summary>
		private void Background_worker_keep_backend_running_DoWork(object sender, DoWorkEventArgs e)
		{
			while(true)
			{
				try
				{
					//if we are exiting exit
					if(we_are_exiting.WaitOne(0))
					{
						// The exit flag is checked with a zero timeout, and only at the top of
						// each pass. While waiting for a started backend to exit, closing the
						// window is only noticed after that process ends.
						break;
					}
					
					//using the same session id as before, check if it is still running
					Process current_process = Process.GetCurrentProcess();
					var currentSessionID = current_process.SessionId;
					current_process.Dispose();
					
					// Filtering by session ignores backend instances belonging to other users
					// logged on to the same machine.
					Process[] all_processes = Process.GetProcessesByName("EmailParser");
					IEnumerable<Process> processes = all_processes.Where(p => p.SessionId == currentSessionID);
					bool no_backend_in_session = processes.Count() == 0;
					foreach(Process p in all_processes)
					{
						p.Dispose();
					}
					
					if(Properties.Settings.Default.RunMode == (int) DialogSettings.RunMode.EpOfflineProductionUseEmailParserExe && no_backend_in_session)
					{
						ProcessStartInfo startInfo = new ProcessStartInfo(GetEmailParserBackendExePath());
						startInfo.CreateNoWindow = false;
						startInfo.WindowStyle = ProcessWindowStyle.Hidden;
						
						DebugModeHelper.ShowDebugMessage("Starting process: '" + startInfo.FileName + "'");
						
						// Blocks until the backend exits. The next pass then finds no process and
						// starts a new one.
						using(Process started_process = Process.Start(startInfo))
						{
							started_process.WaitForExit();
						}
					}
					else
					{
						//check the connection every x time and exit this thread
						Thread.Sleep(2000);
					}
					
				}
				catch(Exception ex)
				{
					// This includes the case where no executable is found. The loop retries every
					// 2 seconds.
					DebugModeHelper.ShowDebugMessage("error while keeping the (EmailParser background process|docker container) alive: " + ex.Message);
					
					//check the connection every x time and exit this thread
					Thread.Sleep(2000);
				}
				
			}
		}
		
		private void Background_worker_load_other_UI_things_DoWork(object sender, DoWorkEventArgs e)
		{
			// Registers the listener with both callbacks and this window. It then loads an
			// assembly by name only for its side effects, and a load failure is ignored.
			ListenerOpenFileAndGoToTop.InitializeListener(CallbackLoadSettingsOnReceivedMessage, CallbackGoToTopOnReceivedMessage, this);		
			
			//preload the syntax highlighting files specified in the fireball markdown exporter
			//used to preload files as embedded resources for syntax hilighter, now syntax highlighter uses so much ram that is not a problem anymore
			try
			{
				//this will load the assembly and the constructor of the class FencedCodeWithHighlighting will do what is needed
				Assembly myType = Assembly.Load("FencedCodeWithHighlighting");
			}
			catch
			{
			}
		}
		
		/// <summary>
		/// Returns the first existing candidate: the Debug build output, then the Release build
		/// output, both relative to the current working directory, then the file beside this
		/// assembly. Throws when none exists, which the keep-alive loop logs and retries.
		/// </summary>
		private string GetEmailParserBackendExePath()
		{
			string first_location = "../EmailParser/bin/Debug/EmailParser.exe";
			if(File.Exists(first_location))
			{
				return first_location;
			}
			
			string second_location = "../EmailParser/bin/Release/EmailParser.exe";
			if(File.Exists(second_location))
			{
				return second_location;
			}
			
			//this is if the EmailParserUI.exe is in the same folder as EmailParser.exe
			string third_location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\EmailParser.exe";
			if(File.Exists(third_location))
			{
				return third_location;
			}
			
			throw new Exception("Can't find EmailParser.exe in predefined places");
		}
		
		private void ChangeUIState(UIState ui_state)
		{
			// Callable from any thread: the change is queued on the dispatcher and this method
			// returns without waiting. A state equal to the current one is ignored, so the
			// repeated Loading calls made on every retry do not notify the panels again.
			// Exceptions from the panels are swallowed.
			var invocation_completed = Dispatcher.InvokeAsync(() => {
			
				try{
					
					if(this.current_ui_state == ui_state)
					{
						return;
					}
					
					this.current_ui_state = ui_state;
					
					//change ui state of the main window
					left_panel.ChangeUIState(ui_state);
					
					tab_manager.ChangeUIState(ui_state);
					
					//change ui state of the settings window
					if(settings_dialog != null)
					{
						settings_dialog.ChangeUIState(ui_state);
					}
					
				}catch
				{
					
				}
			});
		}
		
		private void LoadSettingsFileAskingForConfirmationAndShowingLoadingProgress(string settings_file_path)
		{
			try
			{
				// Before the backend is Loaded, the path is only stored for
				// OnFirstBackendConnection, replacing any path stored earlier.
				if(current_ui_state != UIState.Loaded)
				{
					lock(mutex_delayed_load_of_epsettings_path)
					{
						delayed_load_of_epsettings_path = settings_file_path;
					}
					
					return;
				}
				
				if(!File.Exists(settings_file_path))
				{
					MessageBox.Show("File does not exist: '" + settings_file_path + "'");
					return;
				}
				
				//confirmation message when there are already some items
				bool ok_to_load = true;
				// Confirmation is asked only when a source, parser or action exists; filters,
				// fields or groups alone do not trigger it. Any dialog result other than Replace
				// cancels the load.
				if( (ItemsStore.sources.Count > 0) || (ItemsStore.parsers.Count > 0) || (ItemsStore.actions.Count > 0) )
				{
					DialogConfirmLoadSettings dialog_confirm_load_settings = new DialogConfirmLoadSettings(settings_file_path)
					{
						Owner = this
					};
					dialog_confirm_load_settings.ShowDialog();
					
					ok_to_load = dialog_confirm_load_settings.dialog_result == DialogConfirmLoadSettings.DialogConfirmLoadSettingsResult.Replace;
				}
				
				if(ok_to_load)
				{
					DialogLoadSettingsShowProgress dialog_loadsettings = new DialogLoadSettingsShowProgress(settings_file_path)
					{
						Owner = this
					};
					// The modal progress dialog performs the load, and the tabs are closed only
					// after it returns.
					dialog_loadsettings.ShowDialog();
					
					//when closing all the tabs stop generating more log messages
					tab_manager.CloseAllTabs();
				}
			}
			catch(Exception ex)
			{
				tab_manager.output_panel.ShowDebugMessageFromClient(ex.Message);
			}
		}
		
		void button_go_to_email_parser_website_Click(object sender, RoutedEventArgs e)
		{
			// Opens the product website through the shell's default handler.
			Process.Start("http://EmailParser.online");
		}
		
		public void ForceBackendReconnection()
		{
			// Wakes the reconnect loop, including after it gave up following repeated failures.
			// The polling flag is left unchanged.
			bool set = is_reconnecting_thread_active.Set();
		}
		
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// The exit flag is set in finally, so the keep-alive loop stops restarting the
				// backend even if saving the placement throws.
				UIPositionsAndSizes.SavePositionAndSize(this);
				
			}catch(Exception ex)
			{
				tab_manager.output_panel.ShowDebugMessageFromClient(ex.Message);
			}
			finally
			{
				we_are_exiting.Set();
			}
		}
		
		public void CallbackLoadSettingsOnReceivedMessage(string path)
		{
			try
			{
				// The listener may call this from another thread. In that case the method
				// re-invokes itself synchronously on the dispatcher with the same path and
				// returns. On the dispatcher, it restores, activates and focuses the window, then
				// loads the file.
				if(!this.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
				{
					ListenerOpenFileAndGoToTop.LoadSettingsFileMessageReceived func_to_load_settings = new ListenerOpenFileAndGoToTop.LoadSettingsFileMessageReceived(CallbackLoadSettingsOnReceivedMessage);
					
					this.Dispatcher.Invoke(func_to_load_settings, path);
					return;
				}
				
				if (this.WindowState == WindowState.Minimized)
				{
					this.WindowState = WindowState.Normal;
				}

				this.Activate();
				this.Focus();
				
				LoadSettingsFileAskingForConfirmationAndShowingLoadingProgress(path);
			}
			catch(Exception ex)
			{
				tab_manager.output_panel.ShowDebugMessageFromClient(ex.Message);
			}
		}
		
		public void CallbackGoToTopOnReceivedMessage()
		{
			try
			{
				// Uses the same marshalling as the load callback but has no path, so it only
				// brings the window to the front.
				if(!this.Dispatcher.CheckAccess()) // CheckAccess returns true if you're on the dispatcher thread
				{
					ListenerOpenFileAndGoToTop.ShowOnTopMessageReceived func_to_load_settings = new ListenerOpenFileAndGoToTop.ShowOnTopMessageReceived(CallbackGoToTopOnReceivedMessage);
					
					this.Dispatcher.Invoke(func_to_load_settings);
					return;
				}
				
				if (this.WindowState == WindowState.Minimized)
				{
					this.WindowState = WindowState.Normal;
				}

				this.Activate();
				this.Focus();
			}
			catch(Exception ex)
			{
				tab_manager.output_panel.ShowDebugMessageFromClient(ex.Message);
			}
		}
		
		private void OnFirstBackendConnection()
		{
			// Queued from the reconnect thread after ChangeUIState(Loaded) was queued at the same
			// priority, so the state is already Loaded here and the deferred file is loaded rather
			// than stored again. The file is loaded first so that its items prevent the sample
			// below, which is created only when sources, parsers and actions are all empty.
			var invocation_completed = Dispatcher.InvokeAsync(() => {
			
				//do something if an email_source_file_from_startup_args is specified
				lock(mutex_delayed_load_of_epsettings_path)
				{
					if(delayed_load_of_epsettings_path != null)
					{
						if(delayed_load_of_epsettings_path.Length > 0)
						{
							LoadSettingsFileAskingForConfirmationAndShowingLoadingProgress(delayed_load_of_epsettings_path);
						}
					}
				}
				
				if(ItemsStore.sources.Count == 0)
				{
					if(ItemsStore.parsers.Count == 0)
					{
						if(ItemsStore.actions.Count == 0)
						{
							//--------------------SAMPLE CONFIGURATION----------
							CreateSampleConfiguration();
						}
					}
				}
			});
		}
		
		private void editing_panel_unloaded(object sender, RoutedEventArgs e)
		{
			// Handler for an editing panel's Unloaded event, which returns the UI to the Loaded
			// state.
			ChangeUIState(UIState.Loaded);
		}
		
		private void ShowLicensedToInTheWindowTitle()
		{
			// Fetches the license status on a thread-pool task and sets the title on the
			// dispatcher. Any failure leaves the title unchanged.
			Task task_show_licensed_to = Task.Run(() =>
			{
				try
				{
					LicenseInfo license_info = Proxy.client.GetLicenseStatus();
					
					this.Dispatcher.Invoke(() =>
					{
						// An expired license still shows who it is licensed to. Any other status
						// keeps the default title.
						if(license_info.license_status == LicenseStatus.licensed || license_info.license_status == LicenseStatus.license_expired)
						{
							this.Title = "EmailParser (licensed to " + license_info.licensed_to + ")";
						}
					});
				}
				catch
				{
				}
			});
		}
		
		public void ShowSettingsDialog(int initially_selected_tab_index = 0)
		{
			try
			{
				// At most one settings dialog at a time. The dialog receives the current UI state
				// before it is shown modally.
				if(settings_dialog != null)
				{
					return;
				}
				
				settings_dialog = new DialogSettings(initially_selected_tab_index);
				settings_dialog.Owner = this;
				settings_dialog.ChangeUIState(current_ui_state);
				settings_dialog.ShowDialog();
				
				settings_dialog = null;
			}
			catch(Exception ex)
			{
				tab_manager.output_panel.ShowDebugMessageFromClient(ex.Message);
				settings_dialog = null;
			}
		}
		
		//creates this sample configuration
		//SourceEmailFolderOrPopImap=>Filter=>Parser=>Field=>Excel文件Action
		private void CreateSampleConfiguration()
		{
			// The ids are fetched off the UI thread, and all seven are fetched before anything is
			// added. If any request fails, no sample item is created.
			Task task_to_create_sample_configuration = Task.Run(() =>
			{
				Queue<int> new_ids = new Queue<int>();
				try
				{
					// The seven ids are consumed below in this order: source, filter, parser,
					// three fields and the Excel action.
					for(int i=0; i<7; i++)
					{
						new_ids.Enqueue(Proxy.client.GetNewId());
					}
				}catch
				{
					//ignore error and leave sample configuration undone
					return;
				}
				
				this.Dispatcher.Invoke(() =>
				{
					try
					{
						// Items go into the first group, and a group numbered 0 is created when
						// there is none.
						if(ItemsStore.groups.Count == 0)
						{
							ItemsStore.groups.Add(new ItemGroup
							{
								name = "Default group",
								number = 0
							});
						}
						
						int group_number = ItemsStore.groups[0].number;
						
						//---------------SOURCE------------
						string sample_email_folder = Path.GetFullPath(Application.UserAppDataPath + "\\sample_email");
						
						var sample_email_source = new ApiClient.Model.Sources.SourceFileSystemFolder();
						sample_email_source.name = "Sample_email_source";
						sample_email_source.enabled = true;
						sample_email_source.id = new_ids.Dequeue();
						sample_email_source.folder_path = sample_email_folder;
						sample_email_source.group_number = group_number;
						
						ItemsStore.sources.Add(sample_email_source);
						
						//---------------FILTER------------
						
						var filter_for_sample_email_source = new ApiClient.Model.Filters.Filter();
						// The chain is linked by ids: the filter names the source, the parser
						// names the filter, and the fields and the action name the parser.
						filter_for_sample_email_source.filters_email_from_the_email_source_id = sample_email_source.id;
						filter_for_sample_email_source.id = new_ids.Dequeue();
						filter_for_sample_email_source.name = "Emails_from_any_address";
						filter_for_sample_email_source.enabled = true;
						// Only emails whose subject matches this text pass, because apply_subject
						// is true.
						filter_for_sample_email_source.subject = "Your new flight ticket";
						filter_for_sample_email_source.apply_subject = true;
						
						filter_for_sample_email_source.ids_of_additional_filters = new ObservableCollection<int>();
						filter_for_sample_email_source.filters_email_from_the_email_source_id = sample_email_source.id;
						
						filter_for_sample_email_source.script_cs_referenced_assemblies = new ObservableCollection<string>();
						filter_for_sample_email_source.script_filter_cs = "";
						filter_for_sample_email_source.script_filter_js = "";
						
						filter_for_sample_email_source.group_number = group_number;
						
						ItemsStore.filters.Add(filter_for_sample_email_source);
						
						
						//---------------PARSER------------
						
						//parser for flight emails
						var parser_flight_email_sample = new ApiClient.Model.Parsers.Parser();
						parser_flight_email_sample.id = new_ids.Dequeue();
						parser_flight_email_sample.enabled = true;
						parser_flight_email_sample.name = "Flight_emails";
						parser_flight_email_sample.applied_to_emails_from_emailsource_or_filter_id = filter_for_sample_email_source.id;
						parser_flight_email_sample.group_number = group_number;
						ItemsStore.parsers.Add(parser_flight_email_sample);
						
						
						//---------------FIELD------------
						
						//---flight_info
						var flight_info = new ApiClient.Model.Fields.FieldStartsWithContinuesUntil();
						flight_info.id = new_ids.Dequeue();
						flight_info.name = "Flight_info";
						flight_info.get_field_from = Tabs.Fields.Constants.FIELD_BODY_PLAIN_TEXT;
						
						// A text start delimiter with an end-of-line end delimiter takes the rest
						// of the line after "Flight Number:", as on the flight line of the test
						// input.
						flight_info.start_delimiter_type = ApiClient.Model.Fields.FieldStartsWithContinuesUntil.DelimiterType.text;
						flight_info.start_delimiter = "Flight Number:";
						
						flight_info.end_delimiter_type = ApiClient.Model.Fields.FieldStartsWithContinuesUntil.DelimiterType.end_of_line;
						flight_info.end_delimiter = "";
						
						flight_info.this_field_may_appear_multiple_times_in_the_same_email = false;
						
						flight_info.test_input_text = "Reservation Details\r\n--------------------------------\r\n Flight Number: CX 333\r\nFrom: VIA, Victoria  Int. Airport,Reunion Island Departure \r\nDate: 2026-04-12, Time: 08:33\r\nTo: VCP , Viracopos Int.  Airport ,Brazil Arrival \r\nDate: 2026-04-12, Time: 17:20 (UTC)+5 \r\nPassenger Information\r\n--------------------------------\r\nName: John Smith \r\n";
						
						flight_info.enabled = true;
						
						flight_info.belongs_to_the_parser_id = parser_flight_email_sample.id;
						flight_info.group_number = group_number;
						
						ItemsStore.fields.Add(flight_info);
						
						
						//---flight_reservation_code
						var flight_reservation_code = new ApiClient.Model.Fields.FieldRegExp();
						flight_reservation_code.id = new_ids.Dequeue();
						flight_reservation_code.name = "Flight_reservation_code";
						flight_reservation_code.get_field_from = Tabs.Fields.Constants.FIELD_BODY_PLAIN_TEXT;
						
						// The lookbehind requires "reservation code:" followed by zero to two
						// spaces. The match is the rest of the line after it, without the label.
						flight_reservation_code.expression = @"(?<=reservation code: {0,2}).*"; //everything after "reservation code:"
						
						flight_reservation_code.has_multiple_values = false;
						
						flight_reservation_code.test_input_text = "Reservation code:787878";
						
						flight_reservation_code.enabled = true;
						
						flight_reservation_code.belongs_to_the_parser_id = parser_flight_email_sample.id;
						flight_reservation_code.group_number = group_number;
						
						ItemsStore.fields.Add(flight_reservation_code);
						
					
					
						//---passenger_name
						var passenger_name = new ApiClient.Model.Fields.FieldStartsWithContinuesUntil();
						passenger_name.id = new_ids.Dequeue();
						passenger_name.name = "Passenger_name";
						passenger_name.get_field_from = Tabs.Fields.Constants.FIELD_BODY_PLAIN_TEXT;
						
						passenger_name.start_delimiter_type = ApiClient.Model.Fields.FieldStartsWithContinuesUntil.DelimiterType.text;
						// As with the flight field, the value is the rest of the line after "Name:
						// ".
						passenger_name.start_delimiter = "Name: ";
						
						passenger_name.end_delimiter_type = ApiClient.Model.Fields.FieldStartsWithContinuesUntil.DelimiterType.end_of_line;
						passenger_name.end_delimiter = "";
						
						passenger_name.this_field_may_appear_multiple_times_in_the_same_email = false;
						
						passenger_name.test_input_text = "Reservation Details\r\n--------------------------------\r\n Flight Number: CX 333\r\nFrom: VIA, Victoria  Int. Airport,Reunion Island Departure \r\nDate: 2026-04-12, Time: 08:33\r\nTo: VCP , Viracopos Int.  Airport ,Brazil Arrival \r\nDate: 2026-04-12, Time: 17:20 (UTC)+5 \r\nPassenger Information\r\n--------------------------------\r\nName: John Smith \r\n";
						
						passenger_name.enabled = true;
						
						passenger_name.belongs_to_the_parser_id = parser_flight_email_sample.id;
						passenger_name.group_number = group_number;
						
						ItemsStore.fields.Add(passenger_name);
						
						//---------------ACTION------------
						
						//----ACTION_EXCEL
						{
							var action_excel = new ApiClient.Model.Actions.ActionExcel();
							
							action_excel.enabled = true;
							action_excel.name= "Write_to_excel_file";
							action_excel.id = new_ids.Dequeue();
							// The action consumes the parser's output. Its columns are listed by
							// field name, so each field lands in its own column in this order.
							action_excel.apply_to_output_from_id = parser_flight_email_sample.id;
							// The result workbook goes into a subfolder of the user's Desktop.
							action_excel.excel_file_path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\After import\result_import.xlsx";
							action_excel.excel_sheet_name = "default";
							
							action_excel.columns = new ObservableCollection<string>
							{
								"Flight_reservation_code",
								"Flight_info",
								"Passenger_name"
							};
							
							action_excel.group_number = group_number;
							
							ItemsStore.actions.Add(action_excel);
						}
						
						//------create folder with sample email
						if(!Directory.Exists(sample_email_folder))
						{
							DirectoryInfo di_folder = Directory.CreateDirectory(sample_email_folder);
						}
						
						//write to disk the sample email
						File.WriteAllBytes(sample_email_folder + @"\flight-email-eg.eml", Properties.Resources.sample_eml);
						
						//--------Reset the source after a while since the backend will have deleted previously processed history for this source already
						Task task_add_emails_to_output = Task.Run(() =>
						{
							try
							{
								Thread.Sleep(3000);
								
								Proxy.client.ResetSource(sample_email_source.id);
								
								force_output_and_event_refresh.Set();
							}catch
							{
							}
						});
						
						// Shows the left panel's tip about the example settings.
						this.left_panel.example_settings_tip.Visibility = Visibility.Visible;
						
					}catch
					{
						//ignore error and leave sample configuration undone
					}
				});
		
			});
		}
	
	}
}
