/*
 * Edits one automated step: its type, its name and its trigger, and shows the editor that matches
 * the step's type. When a step becomes the DataContext, the panel fills the trigger list from the
 * shared sources, filters, parsers and other steps. It selects the entry that matches the stored
 * trigger while the change handlers are detached, then reattaches them and writes the summary.
 * Later choices in the trigger combos write run_condition and apply_to_output_from_id back into
 * the step, refresh the summary and report the change. Changing the type swaps in a cached or new
 * step object, which rebuilds the editor, and the tab-closing handler removes the collection
 * subscriptions made at construction.
 */
using EmailParserUI.Backend;
using EmailParserUI.CommonControls;
using System;

using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Controls.Ribbon;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace EmailParserUI.Actions
{
    /// <summary>
    /// Interaction logic for PanelAction.xaml
    /// </summary>
    public partial class PanelAction : EpItemPanel
    {
        /// <summary>
        /// Holds one cached step per concrete type, added as the user switches away from a type.
        /// Switching back to that type returns the same object with its earlier edits instead of a
        /// new one. Lookups compare exact runtime types, so at most one entry per type is ever
        /// stored.
        /// </summary>
        List<Action> ExistingActions = new List<Action>();
        /// <summary>
        /// Pairs each step type with the type of the editor panel built for it.
        /// UserControl_DataContextChanged and the type combo both look up an entry by exact type. A
        /// step type with no entry here keeps whatever editor is already shown, and the type combo
        /// ignores a selection of it.
        /// </summary>
        private readonly List<Tuple<Type, Type>> SubPanels = new List<Tuple<Type, Type>>
        {
            new Tuple<Type, Type>(typeof(ActionAccess), typeof(ActionAccessPanel)),
            new Tuple<Type, Type>(typeof(ActionAttachmentSaver), typeof(ActionSaveEmailAttachmentsPanel)),
            new Tuple<Type, Type>(typeof(ActionBifurcator), typeof(ActionBifurcatorPanel)),
            new Tuple<Type, Type>(typeof(ActionEmailDeleter), typeof(ActionEmailDeletePanel)),
            new Tuple<Type, Type>(typeof(ActionEmailForward), typeof(ActionEmailForwardPanel)),
            new Tuple<Type, Type>(typeof(ActionMoveEmail), typeof(ActionMoveEmailPanel)),
            new Tuple<Type, Type>(typeof(ActionEmailSaver), typeof(ActionEmailSaverPanel)),
            new Tuple<Type, Type>(typeof(ActionEmpty), typeof(ActionEmptyPanel)),
            new Tuple<Type, Type>(typeof(ActionExcel), typeof(ActionExcelInsertPanel)),
            new Tuple<Type, Type>(typeof(ActionCSV), typeof(ActionCsvPanel)),
            new Tuple<Type, Type>(typeof(ActionExcelDelete), typeof(ActionExcelDeletePanel)),
            new Tuple<Type, Type>(typeof(ActionExcelFind), typeof(ActionExcelFindPanel)),
            new Tuple<Type, Type>(typeof(ActionExcelUpdate), typeof(ActionExcelUpdatePanel)),
            new Tuple<Type, Type>(typeof(ActionMsSQL), typeof(ActionMsSQLPanel)),
            new Tuple<Type, Type>(typeof(ActionMySQL), typeof(ActionMySQLPanel)),
            new Tuple<Type, Type>(typeof(ActionODBC), typeof(ActionODBCPanel)),
            new Tuple<Type, Type>(typeof(ActionRepeat), typeof(ActionRepeatPanel)),
            new Tuple<Type, Type>(typeof(ActionRunExternalProgram), typeof(ActionRunExternalProgramPanel)),
            new Tuple<Type, Type>(typeof(ActionRunShellCommand), typeof(ActionShellCommandPanel)),
            new Tuple<Type, Type>(typeof(ActionScript), typeof(ActionScriptPanel)),
            new Tuple<Type, Type>(typeof(ActionSendEmail), typeof(ActionSendEMailPanel)),
            new Tuple<Type, Type>(typeof(ActionStaticFields), typeof(ActionStaticFieldsPanel)),
            new Tuple<Type, Type>(typeof(ActionTXT), typeof(ActionWriteToTXTPanel)),
            new Tuple<Type, Type>(typeof(ActionExcelOnline), typeof(ActionExcelOnlinePanel)),
            new Tuple<Type, Type>(typeof(ActionSQLAccess), typeof(ActionSQLAccessPanel)),
            new Tuple<Type, Type>(typeof(ActionParseField), typeof(ActionParseFieldPanel)),
            new Tuple<Type, Type>(typeof(ActionHub), typeof(ActionHubPanel)),
            new Tuple<Type, Type>(typeof(ActionZapier), typeof(ActionZapierPanel)),
            new Tuple<Type, Type>(typeof(ActionHttpRequest), typeof(ActionHTTPRequestPanel)),
            new Tuple<Type, Type>(typeof(ActionInsertToGoogleSheet), typeof(ActionGoogleSheet)),
            new Tuple<Type, Type>(typeof(ActionPowerShell), typeof(ActionPowerShellPanel))
        };
        /// <summary>
        /// Hooks one handler to every shared collection whose contents appear in the trigger list,
        /// so the list stays current while the panel is open. EpItemPanel_TabClosing undoes these
        /// subscriptions.
        /// </summary>
        public PanelAction() : base()
        {
            InitializeComponent();
            Wrapper.email_sources.CollectionChanged += Handle_CollectionChanged;
            // Only the filter lists of sources that exist now are hooked here;
            // Handle_CollectionChanged hooks the filter lists of sources added later.
            foreach (EmailSource email_source in Wrapper.email_sources)
            {
                email_source.email_filters.CollectionChanged += Handle_CollectionChanged;
            }
            Wrapper.parsers.CollectionChanged += Handle_CollectionChanged;
            Wrapper.actions.CollectionChanged += Handle_CollectionChanged;
        }

        /// <summary>
        /// Runs each time a step is bound. It builds the matching editor, refills the trigger list
        /// without this step, and then looks for what the stored trigger points at, in a fixed
        /// order: the two global conditions, an email source, an email filter, a parser, then
        /// another step. The first hit sets the combos and returns, and every exit path reattaches
        /// the handlers and rewrites the summary. Ids are compared by absolute value because a
        /// filter trigger stores a negative id for its does-not-match variant.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any other bound value, null included, leaves the panel unchanged.
            if (!(e.NewValue is Action action)) return;
            var subPanelTypes = SubPanels.FirstOrDefault(x => x.Item1 == action.GetType());

            if (subPanelTypes != null)
            {
                // The editor is created through its parameterless constructor and receives
                // FieldChangedHandler, so edits inside it report a change the same way edits on
                // this panel do.
                EpItemSubPanel subPanel = Activator.CreateInstance(subPanelTypes.Item2) as EpItemSubPanel;
                subPanel.form_field_changed_event = FieldChangedHandler;
                // Clearing first keeps exactly one editor in the holder; UpdateDataContext and the
                // closing handler read the holder's children on that basis.
                grid_panel_holder.Children.Clear();
                grid_panel_holder.Children.Add(subPanel);
                subPanel.VerticalAlignment = VerticalAlignment.Stretch;
                subPanel.Margin = new Thickness(0);
            }
            // Passing this step's id leaves the step out of its own trigger list, so it cannot be
            // chosen to run after itself.
            combobox_run_after_item.ItemsSource = GetComboItems(action.id);

            // Handlers stay detached while selections are set from the stored values. Otherwise
            // each programmatic selection would run a write-back handler and overwrite
            // run_condition and apply_to_output_from_id halfway through loading. Detaching first
            // also keeps the later ComboboxEventEnable from attaching any handler twice.
            ComboboxEventDisable();
            if (action.run_condition == Action.RunCondition.BeforeAnyEmailIsProcessed)
            {
                // Both global conditions select a fixed value in the trigger list and return
                // without looking at apply_to_output_from_id.
                combobox_run_after_item.SelectedValue = 10004;
                ComboboxOptionHub();
                ComboboxEventEnable();
                FillRunAfterItemText();
                return;
            }
            else if (action.run_condition == Action.RunCondition.AfterAllEmailsAreProcessed)
            {
                combobox_run_after_item.SelectedValue = 10005;
                ComboboxOptionHub();
                ComboboxEventEnable();
                FillRunAfterItemText();
                return;
            }
            else if (action.run_condition == Action.RunCondition.WhenEmailsAreAvailableFromThisEmailSource)
            {
                // The sources are searched before the filters. If a filter trigger is stored as
                // -12 and a source also has id 12, Math.Abs gives 12 for both and the source takes
                // the match.
                object email_source = Wrapper.email_sources.FirstOrDefault(x => x.id == Math.Abs(action.apply_to_output_from_id));
                if (email_source != null)
                {
                    combobox_run_after_item.SelectedValue = (email_source as EmailSource).id;
                    ComboboxOptionHub();
                    ComboboxEventEnable();
                    FillRunAfterItemText();
                    return;
                }
            }

            if (action.run_condition == Action.RunCondition.WhenEmailsAreAvailableFromThisEmailSource)
            {
                foreach (EmailSource email_source in Wrapper.email_sources)
                {
                    // This loop runs only when no source matched; the filters of each source are
                    // searched in turn and the first match wins.
                    object email_filter = email_source.email_filters.FirstOrDefault(x => x.id == Math.Abs(action.apply_to_output_from_id));
                    if (email_filter != null)
                    {
                        combobox_run_after_item.SelectedValue = Math.Abs((email_filter as EmailFilter).id);
                        // The sign of the stored id picks the variant: 7 selects index 0, the
                        // matching sentence, and -7 selects index 1, the not-matching one. Zero
                        // counts as matching.
                        if (action.apply_to_output_from_id >= 0) combobox_run_condition_after_email_filter.SelectedIndex = 0;
                        else combobox_run_condition_after_email_filter.SelectedIndex = 1;
                        ComboboxOptionHub();
                        ComboboxEventEnable();
                        FillRunAfterItemText();
                        return;
                    }
                }
            }
            // The parser and step lookups run whatever the stored run_condition is, so the id
            // alone decides which of them is selected.
            object parser = Wrapper.parsers.FirstOrDefault(x => x.id == Math.Abs(action.apply_to_output_from_id));
            if (parser != null && parser is Parser)
            {
                combobox_run_after_item.SelectedValue = (parser as Parser).id;
                ComboboxOptionHub();
                ComboboxEventEnable();
                FillRunAfterItemText();
                return;
            }

            object script_action = Wrapper.actions.FirstOrDefault(x => x.id == Math.Abs(action.apply_to_output_from_id));
            // Bifurcator and script steps are tested before the general Action case so that their
            // own condition combo is set. A run_condition without a case in the switch leaves that
            // combo's index as it was.
            if (script_action != null && script_action is ActionBifurcator)
            {
                combobox_run_after_item.SelectedValue = (script_action as ActionBifurcator).id;
                switch (action.run_condition)
                {
                    case Action.RunCondition.WhenAConditionIsMet:
                        {
                            combobox_run_condition_after_bifurcator.SelectedIndex = 0;
                            break;
                        }
                    case Action.RunCondition.WhenAConditionIsNotMet:
                        {
                            combobox_run_condition_after_bifurcator.SelectedIndex = 1;
                            break;
                        }
                }
                ComboboxOptionHub();
                ComboboxEventEnable();
                FillRunAfterItemText();
                return;
            }
            else if (script_action != null && script_action is ActionScript)
            {
                combobox_run_after_item.SelectedValue = (script_action as ActionScript).id;
                switch (action.run_condition)
                {
                    case Action.RunCondition.AfterThisAction:
                        {
                            combobox_run_condition_after_script_action.SelectedIndex = 0;
                            break;
                        }
                    case Action.RunCondition.AfterThisActionSuccessfullyRuns:
                        {
                            combobox_run_condition_after_script_action.SelectedIndex = 1;
                            break;
                        }
                    case Action.RunCondition.AfterThisActionFails:
                        {
                            combobox_run_condition_after_script_action.SelectedIndex = 2;
                            break;
                        }
                    case Action.RunCondition.WhenCalledByThisScriptAction:
                        {
                            combobox_run_condition_after_script_action.SelectedIndex = 3;
                            break;
                        }
                }
                ComboboxOptionHub();
                ComboboxEventEnable();
                FillRunAfterItemText();
                return;
            }

            // Any other step uses the three-option combo; WhenCalledByThisScriptAction has no case
            // here.
            if (script_action != null && script_action is Action)
            {
                combobox_run_after_item.SelectedValue = (script_action as Action).id;
                switch (action.run_condition)
                {
                    case Action.RunCondition.AfterThisAction:
                        {
                            combobox_run_condition_after_action.SelectedIndex = 0;
                            break;
                        }
                    case Action.RunCondition.AfterThisActionSuccessfullyRuns:
                        {
                            combobox_run_condition_after_action.SelectedIndex = 1;
                            break;
                        }
                    case Action.RunCondition.AfterThisActionFails:
                        {
                            combobox_run_condition_after_action.SelectedIndex = 2;
                            break;
                        }
                }
                ComboboxOptionHub();
                ComboboxEventEnable();
                FillRunAfterItemText();
                return;
            }
            // Nothing matched, so the trigger list has no selection. The summary is then empty and
            // hidden unless the step is a hub.
            ComboboxOptionHub();
            ComboboxEventEnable();
            FillRunAfterItemText();
        }

        /// <summary>
        /// Removes the constructor's subscriptions so the shared collections stop calling into a
        /// closed panel, then lets each editor in the holder run its own Closing. Filter lists are
        /// detached only for the sources present at this moment.
        /// </summary>
        private void EpItemPanel_TabClosing(object sender, EventArgs e)
        {
            Wrapper.email_sources.CollectionChanged -= Handle_CollectionChanged;
            foreach (EmailSource email_source in Wrapper.email_sources)
            {
                email_source.email_filters.CollectionChanged -= Handle_CollectionChanged;
            }
            Wrapper.parsers.CollectionChanged -= Handle_CollectionChanged;
            Wrapper.actions.CollectionChanged -= Handle_CollectionChanged;

            foreach (Control subPanel in this.grid_panel_holder.Children)
            {
                if (subPanel is EpItemSubPanel) (subPanel as EpItemSubPanel).Closing();
            }
        }

        /// <summary>
        /// Builds one flat list in a fixed order: a separator object, each email source followed by
        /// its filters, a second separator, the parsers, a third separator, then every step except
        /// the one whose id is my_id. Example: source S1 with filters F1 and F2, parser P, and
        /// steps A (id 3) and B (id 5), with my_id 5, gives Sep1, S1, F1, F2, Sep2, P, Sep3, A.
        /// </summary>
        private List<object> GetComboItems(int my_id)
        {
            List<object> combo_items = new List<object>();
            combo_items.Add(new ComboSeparator1());
            foreach (EmailSource email_source in Wrapper.email_sources)
            {
                combo_items.Add(email_source);
                foreach (EmailFilter email_filter in email_source.email_filters)
                {
                    combo_items.Add(email_filter);
                }
            }
            combo_items.Add(new ComboSeparator2());
            foreach (Parser parser in Wrapper.parsers)
            {
                combo_items.Add(parser);
            }
            combo_items.Add(new ComboSeparator3());
            foreach (Action action in Wrapper.actions)
            {
                if (my_id == action.id) continue;
                combo_items.Add(action);
            }
            return combo_items;
        }

        /// <summary>
        /// Runs when any watched collection changes. For a change to the source list, each added or
        /// replacing source gets its filter list hooked, so filters created under it also refresh
        /// this list. After that the list is rebuilt for every kind of change.
        /// </summary>
        private void Handle_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (sender is ObservableCollection<EmailSource>)
                {
                    switch (e.Action)
                    {
                        case NotifyCollectionChangedAction.Add:
                        case NotifyCollectionChangedAction.Replace:
                            {
                                foreach (EmailSource email_source in e.NewItems)
                                {
                                    email_source.email_filters.CollectionChanged += Handle_CollectionChanged;
                                }
                                break;
                            }
                    }
                }

                // The selected id is saved because replacing ItemsSource clears the selection.
                // Putting it back fires combobox_run_after_item_SelectionChanged when handlers are
                // attached, which writes the trigger into the step again from the current
                // condition combos. If the item is gone, the selection stays empty.
                var id = combobox_run_after_item.SelectedValue;
                combobox_run_after_item.ItemsSource = GetComboItems((this.DataContext as Action).id);
                combobox_run_after_item.SelectedValue = id;
                FillRunAfterItemText();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A hub step has no single trigger, so the label is hidden and the trigger combo is
        /// cleared and disabled. Clearing the selection does not touch the stored trigger: during a
        /// bind the handlers are detached, and otherwise the write-back handler returns early on an
        /// empty selection. Every other type gets the label and combo back.
        /// </summary>
        private void ComboboxOptionHub()
        {
            if (this.DataContext is ActionHub)
            {
                run_after_item_label.Visibility = Visibility.Hidden;
                combobox_run_after_item.SelectedIndex = -1;
                combobox_run_after_item.IsEnabled = false;
            }
            else
            {
                run_after_item_label.Visibility = Visibility.Visible;
                combobox_run_after_item.IsEnabled = true;
            }
        }

        /// <summary>
        /// Attaches the five selection handlers. It pairs with ComboboxEventDisable; calling it
        /// twice with no disable in between would run each handler twice per change.
        /// </summary>
        private void ComboboxEventEnable()
        {
            combobox_run_after_item.SelectionChanged += combobox_run_after_item_SelectionChanged;
            combobox_run_condition_after_email_filter.SelectionChanged += combobox_run_condition_after_email_filter_SelectionChanged;
            combobox_run_condition_after_action.SelectionChanged += combobox_run_condition_after_action_SelectionChanged;
            combobox_run_condition_after_script_action.SelectionChanged += combobox_run_condition_after_script_action_SelectionChanged;
            combobox_run_condition_after_bifurcator.SelectionChanged += combobox_run_condition_after_bifurcation_SelectionChanged;
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing, so this can run before the first
        /// enable.
        /// </summary>
        private void ComboboxEventDisable()
        {
            combobox_run_after_item.SelectionChanged -= combobox_run_after_item_SelectionChanged;
            combobox_run_condition_after_email_filter.SelectionChanged -= combobox_run_condition_after_email_filter_SelectionChanged;
            combobox_run_condition_after_action.SelectionChanged -= combobox_run_condition_after_action_SelectionChanged;
            combobox_run_condition_after_script_action.SelectionChanged -= combobox_run_condition_after_script_action_SelectionChanged;
            combobox_run_condition_after_bifurcator.SelectionChanged -= combobox_run_condition_after_bifurcation_SelectionChanged;
        }
        /// <summary>
        /// Switches the bound step to the chosen type. The current step is cached by its type, then
        /// the new type's cached step is reused, or a new one is created with id, name, enabled
        /// flag and trigger copied over and type defaults applied. Assigning DataContext runs
        /// UserControl_DataContextChanged, which swaps the editor and reloads the trigger combos.
        /// Example: while an Excel step is open, choosing CSV caches the Excel object and binds a
        /// new CSV step; choosing Excel again rebinds the cached Excel object with its edits.
        /// </summary>
        private void combobox_select_action_type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns when the selection was cleared or when the holder grid does not exist yet.
            if (e.AddedItems.Count == 0 || grid_panel_holder == null) return;

            ComboBoxItem comboItem = e.AddedItems[0] as ComboBoxItem;
            Type actionType = comboItem.Tag as Type;
            Tuple<Type, Type> TypeSubpanel = SubPanels.FirstOrDefault(x => x.Item1 == actionType);
            // Types that have no editor in SubPanels are ignored.
            if (TypeSubpanel == null) return;
            Type subTypePanel = TypeSubpanel.Item2;
            // Choosing the type the step already has, while its editor is shown, does nothing, so
            // the bound step is not replaced by itself.
            if (this.DataContext.GetType() == actionType)
            {
                if (grid_panel_holder.Children.Count > 0)
                {
                    if (grid_panel_holder.Children[0].GetType() == subTypePanel) return;
                }
            }

            // The outgoing step is cached only while an editor is shown, and only the first object
            // of each type is kept.
            if (grid_panel_holder.Children.Count > 0)
            {
                if (this.DataContext != null)
                {
                    if (!ExistingActions.Exists(x => x.GetType() == this.DataContext.GetType()))
                    {
                        ExistingActions.Add(this.DataContext as Action);
                    }
                }
            }

            if (ExistingActions.Exists(x => x.GetType() == actionType))
            {
                // A reused object keeps the trigger it had when it was cached, not the one on the
                // step it replaces.
                this.DataContext = ExistingActions.FirstOrDefault(x => x.GetType() == actionType);
            }
            else
            {
                // The new step is created through the parameterless constructor of the chosen
                // type.
                Action action = Activator.CreateInstance(actionType) as Action;
                Action olderAction = this.DataContext as Action;
                // Copying the id keeps the step's identity, which other steps refer to through
                // apply_to_output_from_id; the trigger fields are copied so the new type runs at
                // the same point.
                action.id = olderAction.id;
                action.name = olderAction.name;
                action.enabled = olderAction.enabled;
                action.run_condition = olderAction.run_condition;
                action.apply_to_output_from_id = olderAction.apply_to_output_from_id;
                SetDefaultValuesForTypes(action);
                this.DataContext = action as Action;
            }
            ComboboxOptionHub();
            // The name is replaced only while it still has the shape of an automatic name, such as
            // Loop 2. A name the user typed, such as Monthly report, is kept.
            if (RegexIsMatchActionName(textbox_action_name.Text))
            {
                textbox_action_name.Text = GetActionNameForType(actionType);
                (this.DataContext as Action).name = textbox_action_name.Text;
            }
            // Reports the type change through the same handler the name box uses.
            FieldChangedHandler(sender, e);
        }

        /// <summary>
        /// Writes the chosen trigger into the step. The kind of the selected item picks
        /// run_condition, the current index of the matching condition combo picks the variant, and
        /// apply_to_output_from_id gets the item's id. Bifurcator and script items are checked
        /// before the general Action case.
        /// </summary>
        private void combobox_run_after_item_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (combobox_run_after_item.SelectedItem == null || this.DataContext == null) return;
            Action action = this.DataContext as Action;
            if (combobox_run_after_item.SelectedItem is EmailSource)
            {
                EmailSource emailSource = combobox_run_after_item.SelectedItem as EmailSource;
                action.apply_to_output_from_id = emailSource.id;
                action.run_condition = Action.RunCondition.WhenEmailsAreAvailableFromThisEmailSource;
            }
            else if (combobox_run_after_item.SelectedItem is EmailFilter)
            {
                EmailFilter emailFilter = combobox_run_after_item.SelectedItem as EmailFilter;
                (this.DataContext as Action).run_condition = Action.RunCondition.WhenEmailsAreAvailableFromThisEmailSource;
                // For a filter the variant lives in the sign: filter id 7 with index 0 stores 7,
                // and any other index, no selection included, stores -7.
                if (combobox_run_condition_after_email_filter.SelectedIndex == 0)
                {
                    action.apply_to_output_from_id = emailFilter.id;
                }
                else
                {
                    action.apply_to_output_from_id = -emailFilter.id;
                }
            }
            else if (combobox_run_after_item.SelectedItem is Parser)
            {
                Parser parser = combobox_run_after_item.SelectedItem as Parser;
                action.run_condition = Action.RunCondition.WhenFieldsAndEmailsAreAvailableFromEmailParser;
                action.apply_to_output_from_id = parser.id;
            }
            else if (combobox_run_after_item.SelectedItem is ActionScript)
            {
                Action input_action = combobox_run_after_item.SelectedItem as Action;
                // Index 3, or no selection, falls to default and gives
                // WhenCalledByThisScriptAction.
                switch (combobox_run_condition_after_script_action.SelectedIndex)
                {
                    case 0:
                        {
                            action.run_condition = Action.RunCondition.AfterThisAction;
                            break;
                        }
                    case 1:
                        {
                            action.run_condition = Action.RunCondition.AfterThisActionSuccessfullyRuns;
                            break;
                        }
                    case 2:
                        {
                            action.run_condition = Action.RunCondition.AfterThisActionFails;
                            break;
                        }
                    default:
                        {
                            action.run_condition = Action.RunCondition.WhenCalledByThisScriptAction;
                            break;
                        }
                }
                action.apply_to_output_from_id = input_action.id;
            }
            else if (combobox_run_after_item.SelectedItem is ActionBifurcator)
            {
                Action input_action = combobox_run_after_item.SelectedItem as Action;
                // Any index other than 0, no selection included, gives the condition-not-met
                // variant.
                if (combobox_run_condition_after_bifurcator.SelectedIndex == 0)
                {
                    action.run_condition = Action.RunCondition.WhenAConditionIsMet;
                }
                else
                {
                    action.run_condition = Action.RunCondition.WhenAConditionIsNotMet;
                }
                action.apply_to_output_from_id = input_action.id;
            }
            else if (combobox_run_after_item.SelectedItem is Action)
            {
                Action action_selected = combobox_run_after_item.SelectedItem as Action;
                // Index 2, or no selection, falls to default and gives AfterThisActionFails.
                switch (combobox_run_condition_after_action.SelectedIndex)
                {
                    case 0:
                        {
                            action.run_condition = Action.RunCondition.AfterThisAction;
                            break;
                        }
                    case 1:
                        {
                            action.run_condition = Action.RunCondition.AfterThisActionSuccessfullyRuns;
                            break;
                        }
                    default:
                        {
                            action.run_condition = Action.RunCondition.AfterThisActionFails;
                            break;
                        }
                }
                action.apply_to_output_from_id = action_selected.id;
            }
            FillRunAfterItemText();
            FieldChangedHandler(sender, e);
        }

        /// <summary>
        /// Lists the run conditions that fit an item by passing every enum value through
        /// SetCondition, then moves AfterThisAction to the front if it is present. Example: for an
        /// ActionScript item, the list starts with AfterThisAction, followed in enum order by the
        /// other after-step conditions, WhenCalledByThisScriptAction and the conditions allowed for
        /// any item.
        /// </summary>
        private List<Action.RunCondition> GetRunConditionsForType(Item item)
        {
            List<Action.RunCondition> way_to_run_actions = new List<Action.RunCondition>();
            foreach (Action.RunCondition condition in Enum.GetValues(typeof(Action.RunCondition)))
            {
                if (SetCondition(item, condition))
                {
                    way_to_run_actions.Add(condition);
                }
            }
            var index_item1 = way_to_run_actions.IndexOf(Action.RunCondition.AfterThisAction);
            if (index_item1 >= 0)
            {
                way_to_run_actions.RemoveAt(index_item1);
                way_to_run_actions.Insert(0, Action.RunCondition.AfterThisAction);
            }
            return way_to_run_actions;
        }

        /// <summary>
        /// Tells whether a condition fits the given item kind. Parser conditions need a Parser,
        /// source conditions a source or filter, after-step conditions any Action, the script-call
        /// condition an ActionScript, and the two bifurcator conditions an ActionBifurcator. The
        /// global conditions, NotSet and any value without a case fit every item.
        /// </summary>
        private bool SetCondition(Item search_item, Action.RunCondition condition)
        {
            switch (condition)
            {
                case Action.RunCondition.WhenFieldsAndEmailsAreAvailableFromEmailParser:
                    {
                        return (search_item is Parser);
                    }
                case Action.RunCondition.WhenEmailsAreAvailableFromThisEmailSource:
                    {
                        return (search_item is EmailSource || search_item is EmailFilter);
                    }
                case Action.RunCondition.AfterThisActionSuccessfullyRuns:
                    {
                        return (search_item is Action);
                    }
                case Action.RunCondition.AfterThisActionFails:
                    {
                        return (search_item is Action);
                    }
                case Action.RunCondition.AfterThisAction:
                    {
                        return (search_item is Action);
                    }
                case Action.RunCondition.WhenCalledByThisScriptAction:
                    {
                        return (search_item is ActionScript);
                    }
                case Action.RunCondition.WhenAConditionIsMet:
                    {
                        return (search_item is ActionBifurcator);
                    }
                case Action.RunCondition.WhenAConditionIsNotMet:
                    {
                        return (search_item is ActionBifurcator);
                    }
                case Action.RunCondition.BeforeAnyEmailIsProcessed:
                    {
                        return true;
                    }
                case Action.RunCondition.AfterAllEmailsAreProcessed:
                    {
                        return true;
                    }
                case Action.RunCondition.NotSet:
                    {
                        return true;
                    }
                default:
                    {
                        return true;
                    }
            }
        }

        /// <summary>
        /// Fills type-specific defaults on a newly created step. Only the first matching branch
        /// runs, and types with no branch keep their constructor values. Collection fields get new
        /// empty collections, so each new step has lists of its own. Sample scripts and fixed texts
        /// such as the forward subject and the sheet name come from TMPStrings.
        /// </summary>
        private void SetDefaultValuesForTypes(Action action)
        {
            if (action is ActionMySQL)
            {
                (action as ActionMySQL).server_port = 3306;
                (action as ActionMySQL).use_default_port = true;
            }
            else if (action is ActionSendEmail)
            {
                (action as ActionSendEmail).SMTP_server = "";
                (action as ActionSendEmail).SMTP_user_name = "";
                (action as ActionSendEmail).SMTP_password = "";
                (action as ActionSendEmail).SMTP_security = ActionSendEmail.SMTPSecurityProtocolSendEmail.SSL;
                (action as ActionSendEmail).SMTP_use_default_port = true;
                (action as ActionSendEmail).SMTP_server_port = 465;
                (action as ActionSendEmail).from = "";
                (action as ActionSendEmail).to = "";
                (action as ActionSendEmail).cc = "";
                (action as ActionSendEmail).bcc = "";
                (action as ActionSendEmail).subject = "";
                (action as ActionSendEmail).body_plain_text = "";
                (action as ActionSendEmail).body_html = "";
                (action as ActionSendEmail).attach_files_at = "";
            }
            else if (action is ActionTXT)
            {
                (action as ActionTXT).text_file_encoding_index = 1;
            }
            else if (action is ActionTXT)
            {
                (action as ActionTXT).text_file_encoding_index = 1;
            }
            else if (action is ActionCSV)
            {
                (action as ActionCSV).separator = ',';
            }


            else if (action is ActionEmailForward)
            {
                (action as ActionEmailForward).SMTP_security = ActionEmailForward.SMTPSecurityProtocolForward.SSL;
                (action as ActionEmailForward).SMTP_use_default_port = true;
                (action as ActionEmailForward).SMTP_server_port = 465;
                (action as ActionEmailForward).email_From = "";
                (action as ActionEmailForward).email_To = "";
                (action as ActionEmailForward).email_Subject = TMPStrings.email_forwarded;
            }
            else if (action is ActionRepeat)
            {
                (action as ActionRepeat).iterate_on_these_fields = new ObservableCollection<string>();
            }
            else if (action is ActionStaticFields)
            {
                (action as ActionStaticFields).field_names = new ObservableCollection<string>();
                (action as ActionStaticFields).field_values = new ObservableCollection<string>();
            }
            else if (action is ActionExcel)
            {
                (action as ActionExcel).columns = new ObservableCollection<string>();
                (action as ActionExcel).excel_sheet_name = TMPStrings.Sheet1;
                (action as ActionExcel).excel_file_path = "";
            }
            else if (action is ActionInsertToGoogleSheet)
            {
                (action as ActionInsertToGoogleSheet).columns = new ObservableCollection<string>();
                (action as ActionInsertToGoogleSheet).email_address = "";
                (action as ActionInsertToGoogleSheet).google_drive_file_id = "";
                (action as ActionInsertToGoogleSheet).google_drive_file_name = "";
            }
            else if (action is ActionScript)
            {
                (action as ActionScript).script = TMPStrings.SampleScriptAction;
            }
            else if (action is ActionPowerShell)
            {
                (action as ActionPowerShell).script_content = TMPStrings.SamplePowerShellAction;
            }
            else if (action is ActionHub)
            {
                (action as ActionHub).run_after_these_items = new ObservableCollection<int>();
            }
        }

        /// <summary>
        /// Builds a name no step uses yet: a base text chosen by type, followed by the lowest free
        /// counter starting at 1. ODBC, MySQL and SQL Server share one base text, and unlisted
        /// types use the generic action text.
        /// </summary>
        private string GetActionNameForType(Type type)
        {
            string action_name;
            if (type == typeof(ActionExcel))
            {
                action_name = TMPStrings.write_to_excel;
            }
            else if (type == typeof(ActionExcelFind))
            {
                action_name = TMPStrings.find_excel;
            }
            else if (type == typeof(ActionExcelUpdate))
            {
                action_name = TMPStrings.upd_excel;
            }
            else if (type == typeof(ActionExcelDelete))
            {
                action_name = TMPStrings.delete_excel;
            }
            else if (type == typeof(ActionODBC))
            {
                action_name = TMPStrings.write_to_sql;
            }
            else if (type == typeof(ActionMySQL))
            {
                action_name = TMPStrings.write_to_sql;
            }
            else if (type == typeof(ActionMsSQL))
            {
                action_name = TMPStrings.write_to_sql;
            }
            else if (type == typeof(ActionTXT))
            {
                action_name = TMPStrings.texts;
            }
            else if (type == typeof(ActionRunExternalProgram))
            {
                action_name = TMPStrings.external_program;
            }
            else if (type == typeof(ActionScript))
            {
                action_name = TMPStrings.script;
            }
            else if (type == typeof(ActionSendEmail))
            {
                action_name = TMPStrings.send_email;
            }
            else if (type == typeof(ActionEmailForward))
            {
                action_name = TMPStrings.forward_email;
            }
            else if (type == typeof(ActionEmailDeleter))
            {
                action_name = TMPStrings.delete_email;
            }
            else if (type == typeof(ActionAttachmentSaver))
            {
                action_name = TMPStrings.save_att;
            }
            else if (type == typeof(ActionEmailSaver))
            {
                action_name = TMPStrings.save_email;
            }
            else if (type == typeof(ActionBifurcator))
            {
                action_name = TMPStrings.condition;
            }
            else if (type == typeof(ActionRepeat))
            {
                action_name = TMPStrings.repeat;
            }
            else if (type == typeof(ActionRunShellCommand))
            {
                action_name = TMPStrings.cmd;
            }
            else if (type == typeof(ActionStaticFields))
            {
                action_name = TMPStrings.static_text;
            }
            else
            {
                action_name = TMPStrings.action;
            }
            int count = 1;
            string name;
            // Example: with the base text B and steps named B 1 and B 2, the loop tries B 1 and B
            // 2, then returns B 3. Names are compared exactly, case included.
            do
            {
                name = action_name + " " + count.ToString();
                ++count;
            }
            while (Wrapper.actions.FirstOrDefault(x => x.name == name) != null);
            return name;
        }
        /// <summary>
        /// Reports whether a name has the shape of an automatic name: one of the listed phrases,
        /// whitespace, then digits, and nothing else. Case is ignored, so loop 3 matches, while
        /// Loop alone or Loop 3 copy does not.
        /// </summary>
        private Boolean RegexIsMatchActionName(string input)
        {
            string PATTERN = @"^(Run executable file)\s+\d+$|^(Save email)\s+\d+$|^(Save attachments)\s+\d+$|^(Header or body text)\s+\d+$|^(Excel)\s+\d+$|^(Delete excel record)\s+\d+$|^(Find excel record)\s+\d+$|^(Update excel record)\s+\d+$|^(Script)\s+\d+$|^(Send email)\s+\d+$|^(Forward email)\s+\d+$|^(Run external program)\s+\d+$|^(Delete email)\s+\d+$|^(Action)\s+\d+$|^(SQL)\s+\d+$|^(Text file)\s+\d+$|^(Loop)\s+\d+$|^(Condition)\s+\d+$|^(Run shell command)\s+\d+$|^(Define custom field)\s+\d+$";
            Regex rg = new Regex(PATTERN, RegexOptions.IgnoreCase);
            return rg.Match(input).Success;
        }

        /// <summary>
        /// Changes only the sign of the stored id: index 0 makes it positive and any other index
        /// makes it negative. Example: 7 becomes -7 on index 1, and choosing index 1 again leaves
        /// -7.
        /// </summary>
        private void combobox_run_condition_after_email_filter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext == null) return;
            Action action = this.DataContext as Action;
            if (combobox_run_condition_after_email_filter.SelectedIndex == 0)
            {
                action.apply_to_output_from_id = Math.Abs(action.apply_to_output_from_id);
            }
            else
            {
                action.apply_to_output_from_id = -Math.Abs(action.apply_to_output_from_id);
            }
            FillRunAfterItemText();
            FieldChangedHandler(sender, e);
        }

        /// <summary>
        /// Maps the four options to run conditions; with no selection, run_condition stays as it
        /// was.
        /// </summary>
        private void combobox_run_condition_after_script_action_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext == null) return;
            Action action = this.DataContext as Action;
            switch (combobox_run_condition_after_script_action.SelectedIndex)
            {
                case 0:
                    {
                        action.run_condition = Action.RunCondition.AfterThisAction;
                        break;
                    }
                case 1:
                    {
                        action.run_condition = Action.RunCondition.AfterThisActionSuccessfullyRuns;
                        break;
                    }
                case 2:
                    {
                        action.run_condition = Action.RunCondition.AfterThisActionFails;
                        break;
                    }
                case 3:
                    {
                        action.run_condition = Action.RunCondition.WhenCalledByThisScriptAction;
                        break;
                    }
            }
            FillRunAfterItemText();
            FieldChangedHandler(sender, e);
        }

        /// <summary>
        /// Index 0 means the condition is met and index 1 that it is not; with no selection,
        /// run_condition stays as it was.
        /// </summary>
        private void combobox_run_condition_after_bifurcation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext == null) return;
            Action action = this.DataContext as Action;
            switch (combobox_run_condition_after_bifurcator.SelectedIndex)
            {
                case 0:
                    {
                        action.run_condition = Action.RunCondition.WhenAConditionIsMet;
                        break;
                    }
                case 1:
                    {
                        action.run_condition = Action.RunCondition.WhenAConditionIsNotMet;
                        break;
                    }
            }
            FillRunAfterItemText();
            FieldChangedHandler(sender, e);
        }

        /// <summary>
        /// Uses the same mapping as the first three script options; with no selection,
        /// run_condition stays as it was.
        /// </summary>
        private void combobox_run_condition_after_action_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.DataContext == null) return;
            Action action = this.DataContext as Action;
            switch (combobox_run_condition_after_action.SelectedIndex)
            {
                case 0:
                    {
                        action.run_condition = Action.RunCondition.AfterThisAction;
                        break;
                    }
                case 1:
                    {
                        action.run_condition = Action.RunCondition.AfterThisActionSuccessfullyRuns;
                        break;
                    }
                case 2:
                    {
                        action.run_condition = Action.RunCondition.AfterThisActionFails;
                        break;
                    }
            }
            FillRunAfterItemText();
            FieldChangedHandler(sender, e);
        }

        /// <summary>
        /// Writes the plain-language trigger summary from the selected trigger item and the current
        /// state of the matching condition combo, not from the step's stored values. Each sentence
        /// is an opening part, the item's display text from GetTextFor and a closing part. Empty
        /// text collapses the block so it takes no space.
        /// </summary>
        private void FillRunAfterItemText()
        {
            try
            {
                string text = "";
                object input_item = combobox_run_after_item.SelectedItem;

                // The hub check comes first because a hub's trigger combo is cleared and disabled,
                // and a hub always gets its own text.
                if (this.DataContext is ActionHub)
                {
                    text = TMPStrings.locationHub;
                }
                else if (input_item is EmailSource)
                {
                    text = TMPStrings.locationTopSentence + GetTextFor(input_item as EmailSource) + TMPStrings.locationBottomSentence;
                }
                else if (input_item is EmailFilter)
                {
                    // Like the step's stored id, the summary takes the filter variant from this
                    // combo: index 0 gives the matching sentence and anything else the
                    // not-matching one.
                    if (combobox_run_condition_after_email_filter.SelectedIndex == 0)
                    {
                        text = TMPStrings.locationTopSentenceIf + GetTextFor(input_item as EmailFilter) + TMPStrings.locationBottomSentence;
                    }
                    else
                    {
                        text = TMPStrings.locationTopSentenceIfNot + GetTextFor(input_item as EmailFilter) + TMPStrings.locationBottomSentence;
                    }
                }
                else if (input_item is Parser)
                {
                    text = TMPStrings.locationTopSentenceInEmailsFromParser + GetTextFor(input_item as Parser) + TMPStrings.locationBottomSentence;
                }
                else if (input_item is ActionScript)
                {
                    switch (combobox_run_condition_after_script_action.SelectedIndex)
                    {
                        case 0:
                            {
                                text = TMPStrings.locationTopSentenceScript + GetTextFor(input_item as Action) + TMPStrings.locationBottomSentence;
                                break;
                            }
                        case 1:
                            {
                                text = TMPStrings.locationTopSentenceScriptRuns + GetTextFor(input_item as Action) + TMPStrings.locationBottomSentenceValid;
                                break;
                            }
                        case 2:
                            {
                                text = TMPStrings.locationTopSentenceScriptRuns + GetTextFor(input_item as Action) + TMPStrings.locationBottomSentenceInvalid;
                                break;
                            }
                        case 3:
                            {
                                // This variant also names the step being edited, because it
                                // describes the script calling into this step.
                                text = TMPStrings.locationTopSentenceScriptCall + GetTextFor(input_item as Action) + TMPStrings.locationBottomSentenceScriptCallFromThisScriptAction + (this.DataContext as Action).name + TMPStrings.locationBottomSentenceScriptCallFromThisScriptActionEnd;
                                break;
                            }
                    }
                }
                else if (input_item is ActionBifurcator)
                {
                    switch (combobox_run_condition_after_bifurcator.SelectedIndex)
                    {
                        case 0:
                            {
                                text = TMPStrings.locationTopSentenceIfTRUE + GetTextFor(input_item as Action) + TMPStrings.locationBottomSentenceIfTRUE;
                                break;
                            }
                        case 1:
                            {
                                text = TMPStrings.locationTopSentenceIfTRUE + GetTextFor(input_item as Action) + TMPStrings.locationBottomSentenceIfFALSE;
                                break;
                            }
                    }
                }
                else if (input_item is Action)
                {
                    switch (combobox_run_condition_after_action.SelectedIndex)
                    {
                        case 0:
                            {
                                text = TMPStrings.locationTopSentenceScript + GetTextFor(input_item as Action) + TMPStrings.locationBottomSentence;
                                break;
                            }
                        case 1:
                            {
                                text = TMPStrings.locationTopSentenceScriptRuns + GetTextFor(input_item as Action) + TMPStrings.locationBottomSentenceValid;
                                break;
                            }
                        case 2:
                            {
                                text = TMPStrings.locationTopSentenceScriptRuns + GetTextFor(input_item as Action) + TMPStrings.locationBottomSentenceInvalid;
                                break;
                            }
                    }
                }

                text_run_condition_explained.Text = text;
                if (text.Length == 0) text_run_condition_explained.Visibility = Visibility.Collapsed;
                else text_run_condition_explained.Visibility = Visibility.Visible;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the item's own name when it is set, otherwise a generic label for its kind. An
        /// item of no listed kind gives an empty string.
        /// </summary>
        private string GetTextFor(Item item)
        {
            try
            {
                if (!string.IsNullOrEmpty(item.name)){
                    return item.name;
                }
                switch (item)
                {
                    case EmailSource email_source:
                        {
                            return TMPStrings.email_account_sender;
                        }
                    case EmailFilter email_filter:
                        {
                            return TMPStrings.email_filter;
                        }
                    case Parser parser:
                        {
                            return TMPStrings.email_parser;
                        }
                    case Field field:
                        {
                            return TMPStrings.field;
                        }
                    case Action action:
                        {
                            return TMPStrings.action;
                        }

                }
                return "";
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// Opens the address with the operating system's default handler for it.
        /// </summary>
        private void hyperlink_missing_any_action_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://vendor.example/features/");
        }
        /// <summary>
        /// Passes the update on to the editor in the holder, which is the holder's only child
        /// because UserControl_DataContextChanged clears the holder before adding an editor.
        /// </summary>
        protected override void UpdateDataContext()
        {
            if (grid_panel_holder.Children[0] is EpItemSubPanel)
            {
                (grid_panel_holder.Children[0] as EpItemSubPanel).UpdateDataContext();
            }
        }
    }
}
