/*
 * Hosts the editor for a single automation action. The action is the data context; a sub panel
 * picked from a type-to-panel table goes into a placeholder, and the run-after combobox lists the
 * earlier sources, filters, parsers and actions. Changing the action type swaps the data context
 * for a cached instance of that type, or a new one with defaults, and writes it into the shared
 * action store at the same position. Store change events arrive through a handler attached in the
 * constructor and removed in Closing. They force a refresh by resetting the data context, deferred
 * until the panel is loaded if needed.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Actions;
using EmailParserUI.ApiClient.Model.Filters;
using EmailParserUI.ApiClient.Model.Parsers;
using EmailParserUI.ApiClient.Model.Sources;
using EmailParserUI.Tabs.Parsers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Action = EmailParserUI.ApiClient.Model.Actions.Action;

namespace EmailParserUI.Tabs.Actions
{
	/// <summary>
	/// Interaction logic for PanelAction.xaml
	/// </summary>
	public partial class PanelAction : EpItemPanel
	{
		public PanelAction()
		{
			InitializeComponent();

			// Subscribes to the shared store's change event; Closing must run to detach it,
			// otherwise the panel keeps reacting after it is gone.
			LeftPanelMainArrows.ItemsStore.SourcesFiltersParsersFieldsOrActionsListHaveChanged += Handle_CollectionChanged;


		}



		/// <summary>
		/// Set when a store change arrives while the panel is not loaded; EpItemPanel_Loaded then
		/// performs the deferred refresh and clears it.
		/// </summary>
		bool is_pending_refresh_because_run_after_item_has_changed = false;
		/// <summary>
		/// Holds at most one action per concrete type (see the Exists check on add), so switching
		/// back to an earlier type restores the edits made in it.
		/// </summary>
		private List<Action> previous_actions_cache = new List<Action>();

		/// <summary>
		/// Maps each action model type to the sub panel that edits it. An action type missing here
		/// gets no sub panel swap when it becomes the data context, and choosing it in the type
		/// combobox is ignored.
		/// </summary>
		private readonly List<Tuple<Type, Type>> item_panel_correspondence =
			new List<Tuple<Type, Type>>()
			{
				new Tuple<Type, Type>(typeof(ActionAttachmentSaver), typeof(ActionSaveEmailAttachmentsPanel)),
				new Tuple<Type, Type>(typeof(ActionBifurcator), typeof(ActionBifurcatorPanel)),
				new Tuple<Type, Type>(typeof(ActionEmailDeleter), typeof(ActionEmailDeletePanel)),
				new Tuple<Type, Type>(typeof(ActionEmailForward), typeof(ActionEmailForwardPanel)),
				new Tuple<Type, Type>(typeof(ActionMoveEmail), typeof(ActionMoveEmailPanel)),
				new Tuple<Type, Type>(typeof(ActionEmailSaver), typeof(ActionEmailSaverPanel)),
				new Tuple<Type, Type>(typeof(ActionEmpty), typeof(ActionEmptyPanel)),
				new Tuple<Type, Type>(typeof(ActionExcel), typeof(ActionExcelInsertPanel)),
				new Tuple<Type, Type>(typeof(ActionCSV), typeof(ActionCsvPanel)),
				new Tuple<Type, Type>(typeof(ActionMsSQL), typeof(ActionMsSQLPanel)),
				new Tuple<Type, Type>(typeof(ActionMySQL), typeof(ActionMySQLPanel)),
				new Tuple<Type, Type>(typeof(ActionODBC), typeof(ActionODBCPanel)),
				new Tuple<Type, Type>(typeof(ActionRepeat), typeof(ActionRepeatPanel)),
				new Tuple<Type, Type>(typeof(ActionRunExternalProgram), typeof(ActionRunExternalProgramPanel)),
				new Tuple<Type, Type>(typeof(ActionRunShellCommand), typeof(ActionShellCommandPanel)),
				new Tuple<Type, Type>(typeof(ActionScriptCS), typeof(ActionScriptPanel)),
				new Tuple<Type, Type>(typeof(ActionScriptJS), typeof(ActionJavaScriptPanel)),
				new Tuple<Type, Type>(typeof(ActionSendEmail), typeof(ActionSendEMailPanel)),
				new Tuple<Type, Type>(typeof(ActionStaticFields), typeof(ActionStaticFieldsPanel)),
				new Tuple<Type, Type>(typeof(ActionTXT), typeof(ActionWriteToTXTPanel)),
				new Tuple<Type, Type>(typeof(ActionParseField), typeof(ActionParseFieldPanel)),
				new Tuple<Type, Type>(typeof(ActionHub), typeof(ActionHubPanel)),
				new Tuple<Type, Type>(typeof(ActionZapier), typeof(ActionZapierPanel)),
				new Tuple<Type, Type>(typeof(ActionIFTTT), typeof(ActionIFTTTPanel)),
				new Tuple<Type, Type>(typeof(ActionHttpRequest), typeof(ActionHTTPRequestPanel)),
				new Tuple<Type, Type>(typeof(ActionInsertToGoogleSheet), typeof(ActionGoogleSheet)),
				new Tuple<Type, Type>(typeof(ActionPowerShell), typeof(ActionPowerShellPanel)),
				new Tuple<Type, Type>(typeof(ActionAwsLambda), typeof(ActionAWSLambdaPanel)),
				new Tuple<Type, Type>(typeof(ActionAzureFunction), typeof(ActionAzureFunctionPanel)),
			};

		/// <summary>
		/// The default collection in the metadata is one instance shared by every PanelAction;
		/// FillItemsComboboxRunAfter gives each panel its own list with SetValue.
		/// </summary>
		private static readonly DependencyProperty ListComboboxRunAfterProperty =
			DependencyProperty.Register(
				"ListComboboxRunAfter", typeof(ObservableCollection<object>),
				typeof(PanelAction), new UIPropertyMetadata(new ObservableCollection<object>()));

		private void EpItemPanel_Loaded(object sender, RoutedEventArgs e)
		{
			if (is_pending_refresh_because_run_after_item_has_changed)
			{
				is_pending_refresh_because_run_after_item_has_changed = false;

				// Setting the same object again would raise no change, so the context goes through
				// null; the null pass returns early in UserControl_DataContextChanged and the
				// second pass rebuilds the sub panel and the run-after list.
				var x = DataContext;
				DataContext = null;
				DataContext = x;
			}
		}


		/// <summary>
		/// Rebuilds the panel for the new action: it replaces the placeholder content with a fresh
		/// sub panel of the mapped type, then refills the run-after list. Values that are not
		/// actions are ignored.
		/// </summary>
		private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			

			if (DataContext == null)
			{
				return;
			}

			if (e.NewValue is Action == false)
			{
				return;
			}

			var action_being_edited = e.NewValue as Action;

			Tuple<Type, Type> correspondence = item_panel_correspondence.FirstOrDefault(el => el.Item1 == action_being_edited.GetType());

			if (correspondence != null)
			{
				// The sub panel is created through its parameterless constructor and inherits this
				// panel's data context, so it binds to the same action.
				var panel_type = Activator.CreateInstance(correspondence.Item2) as EpItemSubPanel;

				panel_action_placeholder.Children.Clear();
				int pos = panel_action_placeholder.Children.Add(panel_type);
				panel_type.VerticalAlignment = VerticalAlignment.Stretch;
				panel_type.Margin = new Thickness(0);
			}
			FillItemsComboboxRunAfter();

		}



		/// <summary>
		/// Switches the edited action to the chosen type. It keeps one instance per type and copies
		/// the shared fields across, replaces the old action in the store, then corrects the run
		/// condition of actions that run after this one.
		/// </summary>
		private void combobox_select_action_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

			// SelectionChanged can fire while the XAML is still loading, before the placeholder
			// field is assigned, so that case is skipped.
			if (e.AddedItems.Count == 0 || panel_action_placeholder == null)
			{
				return;
			}

			// Each type combobox entry carries the action model Type in its Tag.
			ComboBoxItem cbi = e.AddedItems[0] as ComboBoxItem;
			var selected_action_type = cbi.Tag as Type;

			Tuple<Type, Type> el = item_panel_correspondence.FirstOrDefault(s => s.Item1 == selected_action_type);
			if (el == null)
			{
				return;
			}


			Type El2 = el.Item2; // panel_Type


			// Reselecting the current type while its sub panel is already shown does nothing, so
			// the panel is not cleared and refilled.
			if (this.DataContext.GetType() == selected_action_type)
			{
				// Avoid the case where user clicks on the same combobox item because I
				// noticed clearing the panel and refilling it creates confusion

				if (panel_action_placeholder.Children.Count > 0)
				{
					if (panel_action_placeholder.Children[0].GetType() == El2)
					{
						return;
					}
				}
			}

			// The outgoing action is cached only if a sub panel has been shown for it and no
			// instance of its type is cached yet; the first cached instance of a type is kept.
			if (panel_action_placeholder.Children.Count > 0)
			{
				if (this.DataContext != null)
				{
					if (!previous_actions_cache.Exists(u => u.GetType() == this.DataContext.GetType()))
					{
						previous_actions_cache.Add(this.DataContext as Action);
					}
				}
			}

			if (previous_actions_cache.Exists(v => v.GetType() == selected_action_type))
			{
				var old_action = this.DataContext as Action;
				// The cached instance takes over the group, name, run condition, run-after target
				// and enabled flag of the outgoing action, so switching types does not lose those
				// settings.
				this.DataContext = previous_actions_cache.FirstOrDefault(c => c.GetType() == selected_action_type); 
				(this.DataContext as Action).group_number = old_action.group_number;
				(this.DataContext as Action).name = old_action.name;
				(this.DataContext as Action).run_condition = old_action.run_condition;
				(this.DataContext as Action).apply_to_output_from_id = old_action.apply_to_output_from_id;
				(this.DataContext as Action).enabled = old_action.enabled;


				// Replacing at the same index raises a Replace whose new item is the data context,
				// which Handle_CollectionChanged ignores.
				var index = LeftPanelMainArrows.ItemsStore.actions.IndexOf(old_action);
				if (index != -1)
				{
					LeftPanelMainArrows.ItemsStore.actions[index] = this.DataContext as Action;
				}
			}
			else
			{
				// A new instance of the chosen type gets the outgoing action's id and shared
				// settings, so it keeps the same place in the flow; the type-specific fields come
				// from SetDefaultFieldsForANewAction.
				Action a1 = Activator.CreateInstance(selected_action_type) as Action;
				Action a2 = DataContext as Action;
				
				a1.id = a2.id;
				a1.name = a2.name;
				a1.enabled = a2.enabled;
				a1.run_condition = a2.run_condition;
				a1.group_number = a2.group_number;
				a1.apply_to_output_from_id = a2.apply_to_output_from_id;
				
				SetDefaultFieldsForANewAction(a1);
				
				// Setting the data context triggers UserControl_DataContextChanged, which installs
				// the sub panel for the new type.
				this.DataContext = a1;


				var index = LeftPanelMainArrows.ItemsStore.actions.IndexOf(a2);
				if (index != -1)
				{
					LeftPanelMainArrows.ItemsStore.actions[index] = a1;
				}
			}

			List<Action> to_update = new List<Action>();
			// Actions whose run-after target is this action have their run condition forced to
			// suit the new type. After a bifurcator it is always set to AfterActionConditionMet
			// and queued; after any other action it becomes AfterAction and is queued only when it
			// changed.
			foreach (Action a in LeftPanelMainArrows.ItemsStore.actions.Where(a => a.apply_to_output_from_id == (this.DataContext as Action).id))
			{
				try
				{
					// Avoid situation where a_bifurcator has Run Condition "Run After" (and some other mistakes). Should have always "Run After Action Condition Met"
					switch (this.DataContext)
					{
						case ActionBifurcator _:
							a.run_condition = RunCondition.AfterActionConditionMet;
							to_update.Add(a);
							break;

						case Action _:
							if (a.run_condition != RunCondition.AfterAction)
							{
								a.run_condition = RunCondition.AfterAction;
								to_update.Add(a);
							}
							break;
					}

				}
				catch
				{

				}
			}

			// Writing each changed action back at its own index raises a Replace so views of the
			// store refresh, and the main window's tab manager is asked to close that action's
			// tab; failures for one action are skipped.
			foreach (Action a in to_update)
			{
				try
				{
					var index = LeftPanelMainArrows.ItemsStore.actions.IndexOf(a);
					LeftPanelMainArrows.ItemsStore.actions[index] = a;

					var mw = Window.GetWindow(this) as MainWindow;
					mw.tab_manager.CloseTab(a);
				}
				catch
				{

				}
			}
		}

		private void Handle_CollectionChanged(object sender, List<(object sender, EventArgs e)> accumulated_list_change_events)
		{
			try
			{
				if (DataContext == null)
				{
					return;
				}

				var all_notify_changed_event_args = accumulated_list_change_events.Where(e => e.e is NotifyCollectionChangedEventArgs).Select(e => e.e).Cast<NotifyCollectionChangedEventArgs>();

				var replaces = all_notify_changed_event_args.Where(c => c.Action == NotifyCollectionChangedAction.Replace && c.NewItems.Contains(DataContext));
				if (all_notify_changed_event_args.Except(replaces).Count() == 0)
				{
					// All events were replace events. DataContext is a new value, no need to refresh it
					return;
				}

				// A loaded panel refreshes at once by resetting the data context; an unloaded one
				// sets the flag for EpItemPanel_Loaded.
				if (IsLoaded)
				{
					var x = DataContext;
					DataContext = null;
					DataContext = x;
				}
				else
				{
					is_pending_refresh_because_run_after_item_has_changed = true;
				}
			}
			catch
			{

			}
		}

		/// <summary>
		/// Builds the run-after list group by group, in the order of the group dictionary's keys,
		/// skipping groups with no items or no ItemGroup entry. Each group lists its sources, each
		/// followed by its filters, then its parsers, then its actions, and each kind gets a
		/// separator header. Any exception leaves the previous list in place.
		/// </summary>
		private void FillItemsComboboxRunAfter()
		{
			try
			{
				var list = new ObservableCollection<object>();

				var groups_used_in_items = LeftPanelMainArrows.ItemsStore.dict_items_ids_by_group_number.Where(kv => kv.Value.Count > 0).Select(kv => kv.Key).ToList();
				// With only one group in use the headers read plainly ("Sources"); with several
				// they carry the group name.
				var show_separator = groups_used_in_items.Count == 1;

				foreach (var group_number in groups_used_in_items)
				{
					ItemGroup group = LeftPanelMainArrows.ItemsStore.groups.FirstOrDefault(g => g.number == group_number);
					if(group == null)
					{
						continue;
					}

					var count_sources = LeftPanelMainArrows.ItemsStore.sources.Where(es => es.group_number == group.number).Count();
					if (count_sources > 0)
					{
						if(show_separator)
						{
							list.Add(new ComboBoxItemSeparator() { text = "Sources" });
						}
						else
						{
							list.Add(new ComboBoxItemSeparator() { text = "Sources of Group: " + group.name });
						}

						foreach (var email_source in LeftPanelMainArrows.ItemsStore.sources.Where(es => es.group_number == group.number).ToList())
						{
							list.Add(email_source);

							// Filters are matched by their source id, not by group, so they always
							// follow the source they filter.
							foreach (Filter filter in LeftPanelMainArrows.ItemsStore.filters.Where(f => f.filters_email_from_the_email_source_id == email_source.id).ToList())
							{
								list.Add(filter);
							}
						}

					}


					var count_parsers = LeftPanelMainArrows.ItemsStore.parsers.Where(g => g.group_number == group.number).Count();
					if (count_parsers > 0)
					{
						if (show_separator)
						{
							list.Add(new ComboBoxItemSeparator() { text = "Parsers" });
						}
						else
						{
							list.Add(new ComboBoxItemSeparator() { text = "Parsers of Group: " + group.name });
						}

						foreach (Parser parser in LeftPanelMainArrows.ItemsStore.parsers.Where(g => g.group_number == group.number).ToList())
						{
							list.Add(parser);
						}
					}

					var count_actions = LeftPanelMainArrows.ItemsStore.actions.Where(ac => ac.group_number == group.number).Count();
					if (count_actions > 0)
					{
						if (show_separator)
						{
							list.Add(new ComboBoxItemSeparator() { text = "Actions" });
						}
						else
						{
							list.Add(new ComboBoxItemSeparator() { text = "Actions of Group: " + group.name });
						}

						foreach (var action in LeftPanelMainArrows.ItemsStore.actions.Where(ac => ac.group_number == group.number).ToList())
						{
							list.Add(action);
						}
					}
				}


				// The SelectedValue binding is detached while the list is swapped and reattached
				// afterwards, so a selection cleared by the swap is not written back into the
				// action and the bound value is read again.
				Binding bind = BindingOperations.GetBinding(combobox_run_after_item, ComboBox.SelectedValueProperty);
				BindingOperations.ClearBinding(combobox_run_after_item, ComboBox.SelectedValueProperty);

				this.SetValue(ListComboboxRunAfterProperty, list);

				BindingOperations.SetBinding(combobox_run_after_item, ComboBox.SelectedValueProperty, bind);
			}
			catch
			{

			}
		}

		/// <summary>
		/// Fills the type-specific fields of a freshly created action with empty strings, new
		/// collections and sample scripts, so the sub panel starts from defined values. Types not
		/// matched here keep their constructor values. It runs only for new instances, never for
		/// cached ones.
		/// </summary>
		private void SetDefaultFieldsForANewAction(Action ap)
		{
			switch (ap)
			{
				case ActionMsSQL ms:
					{
						ms.sql_sentence = "";
						ms.connection_string = "";
						break;
					}

				case ActionMySQL my:
					{
						// The port takes effect only if use_default_port is turned off; the same
						// pairing holds for the SMTP fields below.
						my.server_port = 3306;
						my.use_default_port = true;
						my.sql_sentence = "";
						break;
					}

				case ActionODBC od:
					{
						od.sql_statement = "";
						od.odbc_dsn = "";
						break;
					}

				case ActionSendEmail se:
					{
						se.SMTP_server = "";
						se.SMTP_user_name = "";
						se.SMTP_password = "";
						se.SMTP_security = ActionSendEmail.SMTPSecurityProtocolSendEmail.SSL;
						se.SMTP_use_default_port = true;
						se.SMTP_server_port = 465;
						se.from = "";
						se.to = "";
						se.cc = "";
						se.bcc = "";
						se.subject = "";
						se.body_plain_text = "";
						se.body_html = "";
						se.attach_files_at = "";
						break;
					}

				case ActionTXT tx:
					{

						tx.text_file_encoding_index = 1;
						tx.text_template = "";
						break;
					}

				case ActionCSV cs:
					{
						cs.separator = ',';
						cs.csv_file_path = "";
						cs.columns = new System.Collections.ObjectModel.ObservableCollection<string>();
						break;
					}

				case ActionEmailForward ef:
					{
						ef.SMTP_security = ActionEmailForward.SMTPSecurityProtocolForward.SSL;
						ef.SMTP_use_default_port = true;
						ef.SMTP_server_port = 465;
						ef.email_From = "";
						ef.email_To = "";
						ef.email_Subject = "Fwd of %%_subject_% ";
						break;
					}

				case ActionRepeat ar:
					{
						ar.iterate_on_these_fields = new System.Collections.ObjectModel.ObservableCollection<string>();
						break;
					}

				case ActionStaticFields sf:
					{
						// Names and values are kept as two parallel lists matched by index, so
						// both start empty together.
						sf.field_names = new System.Collections.ObjectModel.ObservableCollection<string>();
						sf.field_values = new System.Collections.ObjectModel.ObservableCollection<string>();


						break;
					}

				case ActionExcel ae:
					{
						ae.columns = new System.Collections.ObjectModel.ObservableCollection<string>();
						ae.excel_sheet_name = "Sheet1";
						ae.excel_file_path = "";
						break;
					}

				case ActionInsertToGoogleSheet ggg:
					{
						ggg.columns = new System.Collections.ObjectModel.ObservableCollection<string>();
						ggg.email_address = "";
						ggg.google_drive_file_id = "";
						ggg.google_drive_file_name = "";
						ggg.sheet_name = "";
						break;
					}

				case ActionScriptCS sc:
					{
						sc.script = Properties.Resources.SampleScriptAction;
						sc.referenced_assemblies = new System.Collections.ObjectModel.ObservableCollection<string>();
						break;
					}

				case ActionPowerShell pws:
					{
						pws.script_content = Properties.Resources.SamplePowerShellAction;
						break;
					}

				case ActionHub hu:
					{
						hu.run_after_these_items = new System.Collections.ObjectModel.ObservableCollection<int>();
						break;
					}

				case ActionHttpRequest http:
					{
						http.verb = ActionHttpRequest.HttpVerb.GET;
						http.url = "https://someurl.com";
						http.body = "";
						// Header names and values are parallel lists; every Add on one is paired
						// with an Add on the other at the same index.
						http.header_names = new System.Collections.ObjectModel.ObservableCollection<string>();
						http.header_values = new System.Collections.ObjectModel.ObservableCollection<string>();

						http.header_names.Add("Content-Type");
						http.header_values.Add("application/x-www-form-urlencoded");

						http.header_names.Add("Some HTTP Header Name");
						http.header_values.Add("Some HTTP Header Value");
						break;
					}

				case ActionZapier za:
					{
						za.fields_to_send = new System.Collections.ObjectModel.ObservableCollection<string>();
						za.zapier_webhook_url = "";
						break;
					}
				case ActionIFTTT ifttt:
					{
						ifttt.ifttt_webhook_key = "";
						ifttt.ifttt_event_name = "";
						ifttt.fields_to_send = new System.Collections.ObjectModel.ObservableCollection<string>();
						break;
					}

				case ActionRunExternalProgram ere:
					{
						ere.parameters = "";
						ere.program_path = "";
						break;
					}

				case ActionRunShellCommand ere:
					{
						ere.shell_command = "";
						break;
					}

				case ActionAwsLambda aws:
					{
						aws.aws_account_access_key = "";
						aws.aws_account_secret_key = "";
						aws.aws_region = "";
						aws.run_js_script = true;
						aws.js_script = Properties.Resources.lambda_function_sample;
						break;
					}

				default:
					break;
			}
		}

		/// <summary>
		/// Detaches from the store event subscribed in the constructor after the base closing logic
		/// runs.
		/// </summary>
		public override void Closing()
		{
			base.Closing();
			LeftPanelMainArrows.ItemsStore.SourcesFiltersParsersFieldsOrActionsListHaveChanged -= Handle_CollectionChanged;
		}

		/// <summary>
		/// When the run-after target changes, a run condition entry that has become hidden is
		/// replaced by the first visible entry. If none is visible, the selection is left as it
		/// was. It does nothing before the panel loads or while no condition is selected.
		/// </summary>
		private void Combobox_run_after_item_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if(!IsLoaded || combobox_run_condition.SelectedIndex == -1)
			{
				return;
			}
			try
			{
				if ((combobox_run_condition.SelectedItem as ComboBoxItem).Visibility != Visibility.Visible)
				{
					foreach (var item in combobox_run_condition.Items)
					{
						var cbi = (ComboBoxItem)item;
						if(cbi.Visibility == Visibility.Visible)
						{
							combobox_run_condition.SelectedItem = cbi;
							return;
						}
					}
				}
			}
			catch
			{

			}
		}
	}
}
