/*
 * Manages the editor's tab strip: a fixed output tab plus one edit tab per store item (source,
 * filter, parser, field or action), tracked by a dictionary from item id to TabItem. The
 * ShowTabNew* methods build an item, add it to ItemsStore and call the matching ShowTabEdit*
 * method. That method either selects the existing tab or builds a TabHeader and a panel and hands
 * both to CreateNewTab. Store change events, save events and connection status changes arrive
 * through handlers subscribed on Loaded, and they close, rebind or flag tabs, mostly through the
 * dispatcher. Every add or close ends in the header visibility update, which also raises
 * number_of_tabs_changed; the template's arrow buttons and menu are found on Loaded and scroll the
 * strip by whole tabs.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.Tabs.Actions;
using EmailParserUI.Tabs.Fields;
using EmailParserUI.Tabs.Parsers;
using EmailParserUI.Tabs.Sources;
using EmailParserUI.Tabs.Sources.Filters;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using EmailParserUI.Settings;
using EmailParserUI.LeftPanelMainArrows;
using EmailParserUI.ApiClient.Model.Parsers;
using EmailParserUI.ApiClient.Model.Sources;
using EmailParserUI.ApiClient.Model.Filters;
using EmailParserUI.ApiClient.Model.Fields;
using System.Windows.Markup;
using EmailParserUI.ApiClient.Model.Actions;
using System.Collections.Specialized;

namespace EmailParserUI.Tabs {
    public partial class TabManager : UserControl {

        // a callback (called from MainWindow)
        // TabManager -> MainWindow
        // to notify the main window that the number of open tabs has changed
        public event EventHandler<int> number_of_tabs_changed;

        // the reference of the main window
        private MainWindow main_window;

        // the dictionary that keeps track of which tab item
        // is open to edit what item with an ep-id in storage
        Dictionary<int, TabItem> tab_ep_ids_mapping = new Dictionary<int, TabItem>();

        // 
        // scrolling of tab buttons
        // custom tabs menu
        // 
        private Button button_scroll_left;
        private Button button_scroll_right;
        private Button button_tabs_menu;
        private ScrollViewer scroll_viewer_tabs;
        /// <summary>
        /// Its left and right margins enter the scroll arithmetic below, because tab positions are
        /// estimated by summing container widths from the panel's inner edge.
        /// </summary>
        private Panel tab_panel;
        /// <summary>
        /// Assigned on Loaded like the other template parts; its check state is copied from the
        /// output panel's automatic scrolling flag each time the tabs menu opens.
        /// </summary>
        private MenuItem menu_item_automatic_scrolling;

        /// <summary>
        /// Runs the header update before any edit tab exists, so the strip starts collapsed with
        /// only the output tab. The template parts are still null here, which is why that update
        /// checks button_tabs_menu for null and sends a count of 1.
        /// </summary>
        public TabManager() {
            InitializeComponent();
            UpdateTabHeaderVisibilityAndRaiseTabNumberChangedEvent();
        }

        // 
        // event handler 
        // GUI loaded
        // 

        private void UserControl_Loaded(
            object sender,
            RoutedEventArgs e
        ) {

            // Subscribes to the store's batched list changes, to save notifications and to
            // connection status changes, then resolves the template parts. Anything here that
            // needs main_window or those parts works only after this handler has run.
            DebugModeHelper.ShowDebugMessage( "TabManager.cs UserControl_Loaded" );

            // save the reference of the main window
            main_window = Window.GetWindow( this ) as MainWindow;

            // listen to collection changed events
            // for adding or deleting source or email filters
            EmailParserUI.LeftPanelMainArrows.ItemsStore.SourcesFiltersParsersFieldsOrActionsListHaveChanged
                +=
            Handle_CollectionChanged;

            // listen to item save events
            // when email items are being edited
            EmailParserUI.LeftPanelMainArrows.ItemsStore.SavedItemOrList
                +=
            Handle_ItemSaved;

            // listen to connection status changes
            EmailParserUI.ApiClient.Proxy.connection_status.PropertyChanged
                +=
                ConnectionStatus_PropertyChanged;

            // tab scroller code:
            button_scroll_left = tab_control.Template.FindName( "button_scroll_left", tab_control ) as Button;
            // Elements named inside the ControlTemplate get no generated fields, so each is looked
            // up by name in the applied template. The template is applied by the time Loaded
            // fires; a name that is not found leaves its field null.
            button_scroll_right = tab_control.Template.FindName( "button_scroll_right", tab_control ) as Button;
            button_tabs_menu = tab_control.Template.FindName( "button_tabs_menu", tab_control ) as Button;
            scroll_viewer_tabs = tab_control.Template.FindName( "scroll_viewer_tabs", tab_control ) as ScrollViewer;
            tab_panel = tab_control.Template.FindName( "tab_panel", tab_control ) as Panel;
            menu_item_automatic_scrolling = tab_control.Template.FindName( "menu_item_automatic_scrolling", tab_control ) as MenuItem;

            // Wired in code rather than in XAML because the arrow buttons only exist once the
            // template has been applied.
            button_scroll_left.Click += Button_scroll_left_Click;
            button_scroll_right.Click += Button_scroll_right_Click;
            // Sets the first arrow state before any scroll event has happened, for example when
            // the window opens with only the output tab.
            UpdateScrollButtonsAvailability();
            // ScrollChanged also fires on extent and viewport changes, so adding, closing or
            // resizing tabs refreshes the arrows as well as scrolling does.
            scroll_viewer_tabs.ScrollChanged += (s, r) => {
                UpdateScrollButtonsAvailability();
            };
            // Runs alongside the XAML SelectionChanged handler on every selection change; this one
            // keeps the newly selected tab inside the visible part of the strip.
            tab_control.SelectionChanged += (s, r) => {
                ScrollToSelectedItem();
            };
            
        }

        // 
        // event listener
        // handling connection status is changed
        // 

        private void ConnectionStatus_PropertyChanged(
            object sender, 
            System.ComponentModel.PropertyChangedEventArgs e 
        ) { 
            // if the connection status property is changed
            if ( e.PropertyName.Equals( "value" ) ) {
                // if it is connected
                if ( EmailParserUI.ApiClient.Proxy.connection_status.value == 
                        EmailParserUI.LeftPanelMainArrows.ObservableConnectionStatus.ConnectionStatus.Connected ) {
                    // close all open tabs (to re-load them from the service, in case the
                    // contents of the email items have been modified by another client)
                    CloseAllTabs();
                }
            }
        }

        // 
        // event listener
        //
        // saved email item callback
        //

        private void Handle_ItemSaved(
            object sender, 
            object e
        ) {
            // Only an Item with an open tab gets the saved animation on its TabHeader. Saves of
            // lists, or of items without a tab, change nothing, and an exception from the header
            // cast is swallowed.
            try {
                DebugModeHelper.ShowDebugMessage( "TabManager.cs saved" );
                // if the saved item is an EmailParserUI.ApiClient.Model.Item object
                if ( e is EmailParserUI.ApiClient.Model.Item item ) {
                    // if a mapping exists for the item
                    if ( tab_ep_ids_mapping.ContainsKey( item.id ) ) {
                        // show the saved animation
                        (tab_ep_ids_mapping[ item.id ].Header as TabHeader).ShowSavingCompletedAnim();
                    } else {
                        return;
                    }
                }
            } catch {
                // don't handle the exception, because
                // saving might have another acceptable callback location
            }
        }

        //
        // event handler
        // Source, filter, parser, field, or action
        // CollectionChanged event watchdog
        //

        private void Handle_CollectionChanged(
            object timer_sender,
            List<(
                object collection, 
                EventArgs notify_collection_changed_event_args
            )> accumulated_list_change_events
        ) {
            // Receives a batch of change events gathered by ItemsStore, each paired with the
            // collection it came from. Only NotifyCollectionChangedEventArgs are acted on, and
            // only their Remove and Replace actions, so Add, Move and Reset leave the tabs as they
            // are.
            DebugModeHelper.ShowDebugMessage( "TabManager.cs Handle_CollectionChanged" );
            
            // for each accumulated change event
            foreach ( var item in accumulated_list_change_events ) {
                // Each event has its own try, so one bad entry does not stop the rest of the
                // batch. The work is queued on the dispatcher, so it runs after this handler
                // returns and reads ItemsStore as it is at that later time.
                try {
                    // if it is a notify collection changed event
                    if ( item.notify_collection_changed_event_args is NotifyCollectionChangedEventArgs changed_event_args ) {

                        // then it can be processed by
                        // the main window GUI thread
                        this.Dispatcher.InvokeAsync(() => {
                                // Remove closes the tab of every removed item and cascades one
                                // level. A removed Source also closes the tabs of filters whose
                                // source id matches it, and a removed Parser closes the tabs of
                                // fields with its parser id. Example: removing Source 4 while
                                // filters 7 and 8 name it closes tabs 4, 7 and 8, whichever are
                                // open. An OldItems entry that is not an Item throws on the loop
                                // cast and ends that event in the catch.
                                try {
                                    // find out what action was performed
                                    switch ( changed_event_args.Action ) {
                                        // if the event was due to a REMOVAL of item(s)
                                        case NotifyCollectionChangedAction.Remove: {
                                                // for each removed item
                                                foreach ( EmailParserUI.ApiClient.Model.Item ep_item in changed_event_args.OldItems ) {
                                                    // if this email item has an open tab
                                                    if ( tab_ep_ids_mapping.TryGetValue( ep_item.id, out TabItem tab_item ) ) {
                                                        // close it
                                                        CloseTab( tab_item );
                                                    }
                                                    // if what is being removed is a source
                                                    if ( ep_item is Source ) {
                                                        // find out if the item has filters,
                                                        // and if that those filters also have tabs
                                                        foreach ( ApiClient.Model.Filters.Filter sfilter
                                                                        in
                                                                  ItemsStore.filters.Where( f => f.filters_email_from_the_email_source_id == ep_item.id )
                                                                  ) {
                                                            // if this email item has an open tab
                                                            if ( tab_ep_ids_mapping.TryGetValue( sfilter.id, out tab_item ) ) {
                                                                // close it
                                                                CloseTab( tab_item );
                                                            }
                                                        }
                                                    }
                                                    // if what is being removed is a parser
                                                    if ( ep_item is Parser ) {
                                                        // find out if the item has fields,
                                                        // and if those fields also have tabs
                                                        foreach ( var field in
                                                                        ItemsStore.fields.Where( f => f.belongs_to_the_parser_id == ep_item.id )
                                                                  ) {
                                                            // if this email item has an open tab
                                                            if ( tab_ep_ids_mapping.TryGetValue( field.id, out tab_item ) ) {
                                                                // close it
                                                                CloseTab( tab_item );
                                                            }
                                                        }
                                                    }
                                                }

                                            break;
                                        }
                                        // if item(s) were REPLACED:
                                        // when an item is edited such that
                                        // a new item is generated and inserted in the same position
                                        case NotifyCollectionChangedAction.Replace:
                                        {
                                                // if the number of the new items doesn't match the number of removed items
                                                if ( changed_event_args.NewItems.Count
                                                        !=
                                                     changed_event_args.OldItems.Count ) {
                                                    // this shouldn't happen, skip
                                                    break;
                                                }

                                                // for each new item created ( in place of a removed item )
                                                for ( int i = 0; i < changed_event_args.NewItems.Count; i++ ) {
                                                    // get the new item
                                                    EmailParserUI.ApiClient.Model.Item new_item = changed_event_args.NewItems[ i ] as EmailParserUI.ApiClient.Model.Item;
                                                    // get the removed item
                                                    EmailParserUI.ApiClient.Model.Item old_item = changed_event_args.OldItems[ i ] as EmailParserUI.ApiClient.Model.Item;

                                                    // if the two old and new items have the same id
                                                    if ( old_item.id == new_item.id ) {
                                                        // but they are not the same object
                                                        if ( old_item != new_item ) {
                                                           // find if an email item in left panel is being edited right now
                                                           main_window.left_panel.ep_items_list.UnderlineItem( new_item );
                                                        }
                                                        // if an open tab is editing the old item
                                                        if ( tab_ep_ids_mapping.TryGetValue( new_item.id, out TabItem tabItem ) ) {
                                                                // reassign old tab item's datacontext
                                                                (tabItem.Header as TabHeader).DataContext = new_item;
                                                                // reassign old tab item's content data context
                                                                (tabItem.Content as Control).DataContext = new_item;
                                                        }
                                                    }
                                                }
                                                // Replace pairs new and old items by index. When the
                                                // ids agree, the open tab's header and panel are
                                                // pointed at the new object, so further edits go to
                                                // the instance now held in the store. If the object
                                                // itself changed, the left panel underline is
                                                // applied again to the new one. Pairs with different
                                                // ids, and events with mismatched counts, leave the
                                                // tabs untouched.
                                                break;
                                        }
                                    } // end switch
                                } catch { } // end try
                            } // end lambda
                        );
                    }
                } catch { }
            }
        }

        //
        // Output tab control
        //

        public void ShowOutputWindowTab() {
            // Index 0 is the output tab, declared first in XAML; new tabs are appended after it.
            // The bulk close paths work from the id mapping, which never holds it, so they leave
            // it in place.
            tab_control.SelectedIndex = 0;
        }

        /// <summary>
        /// Collapses the output panel's welcome grid; nothing in this class makes it visible again.
        /// </summary>
        public void HideWelcomePanelInOutputTab() {
            output_panel.grid_welcome.Visibility = Visibility.Collapsed;
        }

        //
        // New Tabs
        //

        public void ShowTabEditItem( int ep_item_id ) {
            // Looks the item up by id in the local store and passes it on cast to object, which
            // selects the overload below that dispatches on runtime type. A failed lookup or any
            // other error is written to the output panel instead of being thrown.
            try {
                DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowTabEditItem ( simple )" );
                // get the item via id
                var item = ItemsStore.GetItemLocal( ep_item_id );
                // show it        
                ShowTabEditItem( item as object );
            } catch ( Exception exep ) {
                main_window.tab_manager.output_panel.ShowDebugMessageFromClient( $"(GUI) unable to edit item. Message: { exep.Message }" );
            }
        }

        // locate the EP item tab and go to it
        public void ShowTabEditItem( object ep_item ) {
            try {
                DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowTabEditItem ( complex )" );

                // The type tests run in order, and each calls the matching edit method. An object
                // that matches none of them, null included, opens nothing.
                if ( ep_item is Source source_to_edit ) {
                    ShowTabEditSource( ep_item as Source );
                } else if ( ep_item is Filter filter_to_edit ) {
                    // search for the Source that is wrapping this filter
                    Source parent_email_source = ItemsStore.sources.FirstOrDefault( e => e.id == filter_to_edit.filters_email_from_the_email_source_id );
                    // The parent is found by the filter's source id and is null when no source
                    // matches; ShowTabEditFilter accepts it without reading it, so the tab still
                    // opens.
                    ShowTabEditFilter( parent_email_source, filter_to_edit );
                } else if ( ep_item is Parser parser_to_edit ) {
                    ShowTabEditParser( parser_to_edit );
                } else if ( ep_item is Field field_to_edit ) {
                    // search for the Parser that is wrapping this field
                    Parser parent_email_parser = ItemsStore.parsers.FirstOrDefault( e => e.id == field_to_edit.belongs_to_the_parser_id );
                    // Same lookup for a field's parser by belongs_to_the_parser_id; a null result
                    // still lets the field tab open.
                    ShowTabEditField( parent_email_parser, field_to_edit );
                } else if ( ep_item is ApiClient.Model.Actions.Action action_to_edit ) {
                    // The Action type is written with its namespace path, which keeps it apart
                    // from System.Action brought in by the using System directive.
                    ShowTabEditAction( action_to_edit );
                }
                
            } catch ( Exception exep ) {
                main_window.tab_manager.output_panel.ShowDebugMessageFromClient( $"(GUI) unable to edit item. Message: { exep.Message }" );
            }
        }

        // show a new Source tab
        public Source ShowTabNewSource( int new_id, int group_number ) {
            // insanity check
            Source new_source = new SourceEmpty();

            // The Source is created before the try, so the method returns it even when populating
            // or opening fails. The id comes from the caller, and the item goes into
            // ItemsStore.sources before its tab opens, so it is already in the store when the
            // panel binds to it.
            try {
                DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowTabNewSource" );
                // populate the new Source item
                new_source.name = "";
                new_source.enabled = true;
                new_source.group_number = group_number;
                new_source.id = new_id;
                ItemsStore.sources.Add( new_source );

                // show the edit tab
                ShowTabEditSource( new_source );
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable to create source tab. Message: { exep.Message }" );
            }
            return new_source;
        }

        public void ShowTabEditSource( Source email_source_to_edit ) {
            // Tabs are keyed by item id alone, whatever the item's kind. An id that is already
            // mapped just selects its tab, which also fires the selection handlers that scroll to
            // it and underline it in the left panel.
            try {
                DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowTabEditSource" );

                // if a tab mapping to the item already exists
                if ( tab_ep_ids_mapping.ContainsKey( email_source_to_edit.id ) ) {
                    tab_control.SelectedItem = tab_ep_ids_mapping[ email_source_to_edit.id ];
                } else {

                    // create new tab panel and header
                    var tab_header = new TabHeader(
                                            HandleTabCloseButtonClick,
                                            HandleTabCloseAllButtonClick,
                                            HandleTabCloseAllButThisButtonClick
                                        );
                    // The header's DataContext is the item itself; the Replace handler, the
                    // selection handler and CreateNewTab's deferred underline all read it back
                    // from there.
                    tab_header.DataContext = email_source_to_edit;
                    PanelSource panelSource = new PanelSource();

                    // CreateNewTab sets the panel's DataContext to the same item, appends and
                    // selects the tab, and records it in the mapping under the item's id.
                    CreateNewTab(
                        panelSource,
                        tab_header,
                        email_source_to_edit
                    );
                }
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable to create source tab. Message: { exep.Message }" );
            }
        }

        // show a new Filter tab
        public ApiClient.Model.Filters.Filter ShowTabNewFilter( int new_id, Source parent_email_source, int group_number ) {
            // insanity check
            var new_filter = new ApiClient.Model.Filters.Filter();

            // Both collections start empty rather than null, and the filter takes the parent's id.
            // group_number is set from the parent and then from the argument, so the argument's
            // value is what the filter keeps. A null parent throws at the first assignment, and
            // the still blank filter is returned without having entered the store.
            try {
                // populate the new filter item
                new_filter.filters_email_from_the_email_source_id = parent_email_source.id;
                new_filter.name = "";
                new_filter.group_number = parent_email_source.group_number;
                new_filter.enabled = true;
                new_filter.ids_of_additional_filters = new System.Collections.ObjectModel.ObservableCollection<int>();
                new_filter.script_cs_referenced_assemblies = new System.Collections.ObjectModel.ObservableCollection<string>();

                new_filter.id = new_id;
                new_filter.group_number = group_number;
                ItemsStore.filters.Add( new_filter );

                // show the edit tab
                ShowTabEditFilter( parent_email_source, new_filter );
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable to create source tab. Message: { exep.Message }" );
            }
            return new_filter;
        }

        public void ShowTabEditFilter( Source parent_email_source, ApiClient.Model.Filters.Filter email_filter_to_edit ) {
            // Same open or select pattern as ShowTabEditSource, with a PanelFilter as content;
            // parent_email_source is accepted but not read here.
            try {
                DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowTabEditFilter" );
                // if a tab mapping to the item already exists
                if ( tab_ep_ids_mapping.ContainsKey( email_filter_to_edit.id ) ) {
                    tab_control.SelectedItem = tab_ep_ids_mapping[ email_filter_to_edit.id ];
                } else {
                    // create new tab panel and header
                    var tab_header = new TabHeader(
                                            HandleTabCloseButtonClick,
                                            HandleTabCloseAllButtonClick,
                                            HandleTabCloseAllButThisButtonClick
                                        );
                    tab_header.DataContext = email_filter_to_edit;
                    PanelFilter panelfilter = new PanelFilter();

                    CreateNewTab(
                        panelfilter,
                        tab_header,
                        email_filter_to_edit
                    );
                }
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable to create filter tab. Message: { exep.Message }" );
            }
        }

        // show a Source tab for a specified Email uid
        public void ShowEmail( int email_source_id, string email_uid, string field_name = null ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowEmail" );

            // The id is resolved to a Source first; an unknown id returns quietly without opening
            // or selecting any tab.
            try {
                // infer the Source item
                var email_source_item_to_show = ItemsStore.sources.FirstOrDefault( i => i.id == email_source_id );

                // After this check, ShowTabEditSource opens or selects the source's tab, so the
                // mapping lookup that follows finds it under the same id. The PanelSource then
                // shows the email by uid, with field_name passed through, null by default.
                if ( email_source_item_to_show == null ) {
                    return;
                }

                // make sure the tab is open
                ShowTabEditSource( email_source_item_to_show );

                // show the email ins the Source tab panel
                ( tab_ep_ids_mapping[email_source_id].Content as PanelSource ).ShowEmail( email_uid, field_name );
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable open email tab. { exep.Message }" );
            }
        }

        // show a new Parser tab
        public Parser ShowTabNewParser( int new_id, int group_number ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowTabNewParser" );

            var new_parser = new Parser();
            try {
                // populate the new Parser item
                new_parser = new Parser();
                new_parser.name = "";
                new_parser.enabled = true;
                new_parser.group_number = group_number;
                new ObservableCollection<int>( tab_ep_ids_mapping.Select( e => e.Key ) );

                new_parser.id = new_id;
                // generate a link to be applied either to
                // the last email source, or
                // the last email filter in the same group
                var email_sources_in_the_group = ItemsStore.sources.Where( e => e.group_number == group_number );
                // Links the parser to upstream output in its group: the last source in store
                // order, or that source's last filter when it has any. Example: group 2 holds
                // sources 5 and 9, and filters 11 and 14 belong to 9, so the link is 14; with no
                // filters for 9 it would be 9. A group with no sources leaves the link unset.
                if ( email_sources_in_the_group.Count() > 0 ) {
                    // apply to the last Filter in the same group
                    var last_email_source = email_sources_in_the_group.Last();
                    var filters_in_the_group = ItemsStore.filters.Where( f => f.filters_email_from_the_email_source_id == last_email_source.id ).ToList();
                    if ( filters_in_the_group.Count > 0 ) {
                        new_parser.applied_to_emails_from_emailsource_or_filter_id = filters_in_the_group.Last().id;
                    }
                    // or last Source in the same group
                    else {
                        new_parser.applied_to_emails_from_emailsource_or_filter_id = last_email_source.id;
                    }
                }

                // Added to the store only after the link is set, so the stored parser already
                // carries it.
                ItemsStore.parsers.Add( new_parser );

                // show the edit tab
                ShowTabEditParser( new_parser );

                return new_parser;
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable to parser tab. Message: { exep.Message }" );
                // Returns null on failure, while the new source and new filter methods return
                // their object either way, so callers must handle both shapes.
                return null;
            }
        }

        public void ShowTabEditParser( Parser email_parser_to_edit ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowTabEditParser" );
            // Same open or select pattern, with a PanelParser as content.
            try {
                // if a tab mapping to the item already exists
                if ( tab_ep_ids_mapping.ContainsKey( email_parser_to_edit.id ) ) {
                    tab_control.SelectedItem = tab_ep_ids_mapping[ email_parser_to_edit.id ];
                } else {
                    // create new tab panel and header
                    var tab_header = new TabHeader(
                                            HandleTabCloseButtonClick,
                                            HandleTabCloseAllButtonClick,
                                            HandleTabCloseAllButThisButtonClick
                                        );
                    tab_header.DataContext = email_parser_to_edit;
                    PanelParser panel_parser = new PanelParser();

                    CreateNewTab(
                        panel_parser,
                        tab_header,
                        email_parser_to_edit
                    );
                }
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable to create parser tab. Message: { exep.Message }" );
            }
        }

        // show a new Field tab
        public Field ShowTabNewField( int new_id, Parser parent_email_parser, int group_number ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowTabNewField" );

            // insanity check
            Field new_field = new FieldEmpty();

            // Defaults: the value comes from the plain-text body, matching ignores case and yields a single
            // value. A null parent throws at the parser id assignment, so the field is never added
            // to the store and null is returned.
            try {
                // populate the new field item
                new_field.id = new_id;
                new_field.belongs_to_the_parser_id = parent_email_parser.id;
                new_field.name = "";
                new_field.get_field_from = Fields.Constants.FIELD_BODY_PLAIN_TEXT;
                new_field.ignore_case = true;
                new_field.has_multiple_values = false;
                new_field.test_input_text = "";
                new_field.enabled = true;
                new_field.group_number = group_number;
                ItemsStore.fields.Add( new_field );

                // show the edit tab
                ShowTabEditField( parent_email_parser, new_field );

                return new_field;
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable to create field tab. Message: { exep.Message }" );
                return null;
            }
        }

        public void ShowTabEditField( Parser parent_email_parser, Field field_to_edit ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowTabEditField" );

            // parent_email_parser is accepted but not read; the tab is found or built from the
            // field alone.
            try {
                // if a tab mapping to the item already exists
                if ( tab_ep_ids_mapping.ContainsKey( field_to_edit.id ) ) {
                    tab_control.SelectedItem = tab_ep_ids_mapping[ field_to_edit.id ];
                } else {

                    // create new tab panel and header
                    var tab_header = new TabHeader(
                            HandleTabCloseButtonClick,
                            HandleTabCloseAllButtonClick,
                            HandleTabCloseAllButThisButtonClick
                        );
                    tab_header.DataContext = field_to_edit;
                    PanelField panelField = new PanelField();

                    CreateNewTab(
                        panelField,
                        tab_header,
                        field_to_edit
                    );
                }
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable to create field tab. Message: { exep.Message }" );
            }
        }

        // show a new Action tab
        public ApiClient.Model.Actions.Action ShowTabNewAction( int new_id, int group_number ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowTabNewAction" );

            ApiClient.Model.Actions.Action new_action = new ActionEmpty();
            try {
                // populate the new action item
                new_action.enabled = true;
                new_action.group_number = group_number;

                string suggested_name = "";
                int counter = 1;
                ApiClient.Model.Actions.Action action;
                // Picks the first free default name by counting up from 1 and checking
                // ItemsStore.actions on each pass. Example: with New Action 1 and New Action 2
                // taken, the loop tries 1, 2, then 3, and stops on New Action 3; counter is 4 by
                // then and is not read again.
                do {
                    suggested_name = "New Action " + counter.ToString();
                    counter++;
                } while (
                    (action = ItemsStore.actions.FirstOrDefault( a => a.name == suggested_name )) != null
                    );
                new_action.name = suggested_name;

                new_action.id = new_id;
                // generate a link to be applied either to
                // the last action, the last parser,
                // the last email filter or the last email source in the same group
                if ( ItemsStore.actions.Count( a => a.group_number == group_number ) > 0 ) {
                    var last_action = ItemsStore.actions.Last( a => a.group_number == group_number );
                    new_action.apply_to_output_from_id = last_action.id;
                    if ( last_action is ActionBifurcator ) {
                        new_action.run_condition = ApiClient.Model.RunCondition.AfterActionConditionMet;
                    } else {
                        new_action.run_condition = ApiClient.Model.RunCondition.AfterAction;
                    }
                } else if (ItemsStore.parsers.Count( p => p.group_number == group_number ) > 0) {
                    var last_parser = ItemsStore.parsers.Last( p => p.group_number == group_number );
                    new_action.apply_to_output_from_id = last_parser.id;
                    new_action.run_condition = ApiClient.Model.RunCondition.AfterParser;
                }
                else if ( ItemsStore.sources.Count( es => es.group_number == group_number ) > 0 ) {
                    var last_email_source = ItemsStore.sources.Last( es => es.group_number == group_number );
                    var filters_in_the_same_group = ItemsStore.filters.Where( f => f.filters_email_from_the_email_source_id == last_email_source.id ).ToList();
                    if ( filters_in_the_same_group.Count > 0 ) {
                        new_action.apply_to_output_from_id = filters_in_the_same_group[ filters_in_the_same_group.Count - 1 ].id;
                        new_action.run_condition = ApiClient.Model.RunCondition.AfterSource;
                    } else {
                        new_action.apply_to_output_from_id = last_email_source.id;
                        new_action.run_condition = ApiClient.Model.RunCondition.AfterSource;
                    }
                }

                ItemsStore.actions.Add( new_action );

                // show the edit tab
                ShowTabEditAction( new_action );

                return new_action;
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable to create action tab. Message: { exep.Message }" );
                return null;
            }
        }

        public void ShowTabEditAction( ApiClient.Model.Actions.Action action_to_edit ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs ShowTabEditAction" );

            // Same open or select pattern, with a PanelAction as content.
            try {
                // if a tab mapping to the item already exists
                if ( tab_ep_ids_mapping.ContainsKey( action_to_edit.id ) ) {
                    tab_control.SelectedItem = tab_ep_ids_mapping[ action_to_edit.id ];
                } else {

                    // create new tab panel and header
                    var tab_header = new TabHeader(
                            HandleTabCloseButtonClick,
                            HandleTabCloseAllButtonClick,
                            HandleTabCloseAllButThisButtonClick
                        );
                    tab_header.DataContext = action_to_edit;
                    PanelAction panelAction = new PanelAction();

                    CreateNewTab(
                        panelAction,
                        tab_header,
                        action_to_edit
                    );
                }
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable to create action tab. Message: { exep.Message }" );
            }
        }

        public void ChangeUIState( MainWindow.UIState new_ui_state ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs ChangeUIState" );
            // All three handled states show the output grid and stop the pulse animation; any
            // other state value changes nothing here.
            switch ( new_ui_state ) {
                case MainWindow.UIState.Loading: {
                        grid_output_panel.Visibility = Visibility.Visible;
                        SetRunningAnimation( false );
                        break;
                }
                case MainWindow.UIState.LoadingError: {
                        grid_output_panel.Visibility = Visibility.Visible;
                        SetRunningAnimation( false );
                        break;
                }
                case MainWindow.UIState.Loaded: {
                        grid_output_panel.Visibility = Visibility.Visible;
                        SetRunningAnimation( false );
                        break;
                }
            }
        }

        //
        // Tab header button event callbacks
        // tab management
        //

        private void CreateNewTab(
            EpItemPanel panel,
            TabHeader tab_header,
            EmailParserUI.ApiClient.Model.Item ep_item
        ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs CreateNewTab" );

            // The ShowTabEdit methods check the mapping before calling this, since Dictionary.Add
            // throws on an id that is already present.
            try {
                panel.DataContext = ep_item;
                var tab_item = new TabItem {
                    Content = panel,
                    Header = tab_header,
                };
                // Add it to the tab control
                var tab_index = tab_control.Items.Add( tab_item );

                // Selecting before the mapping entry is added means the synchronous
                // SelectionChanged handler does not yet find this tab, so it clears the left panel
                // underline; the deferred call at the end of this method restores it.
                tab_control.SelectedItem = tab_item;

                // assign a tag to identify the new tab
                tab_ep_ids_mapping.Add( ep_item.id, tab_item );

                // show the tabbing bar
                UpdateTabHeaderVisibilityAndRaiseTabNumberChangedEvent();

                // Queued at ApplicationIdle so it runs after the selection handlers have finished,
                // underlining the item held in the header's DataContext.
                this.Dispatcher.InvokeAsync(() => {
                    try {
                        main_window.left_panel.ep_items_list.UnderlineItem( tab_header.DataContext as EmailParserUI.ApiClient.Model.Item );
                    } catch { }
                }, DispatcherPriority.ApplicationIdle);
            } catch ( Exception exep ) {
                output_panel.ShowDebugMessageFromClient( $"(GUI) unable to create new tab item. Message: { exep.Message }" );
            }
        }

        // 
        // close individual tabs
        // helper functions
        //

        public void CloseTab( TabItem tab_to_be_closed ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs CloseTab ( 1 )" );

            try {
                // Clearing the Template drops the header and content visuals before removal. The
                // mapping entry is then found by reverse lookup on the value, since only the
                // TabItem is known; the panel's Closing runs after removal, and the header update
                // last.
                if ( tab_to_be_closed != null ) {

                    // remove the tab contents explicitly,
                    // to prevent a bug of the Avalon edit controls
                    // not being garbage collected when used with this tabbing interface
                    tab_to_be_closed.Template = null;

                    // remove the tab from the tabcontrol
                    // and lose the reference to it to allow for garbage collection
                    tab_control.Items.Remove( tab_to_be_closed );

                    // identify the old item id in the mapping
                    var pair = tab_ep_ids_mapping.FirstOrDefault( e => e.Value == tab_to_be_closed );
                    // FirstOrDefault on a dictionary returns a default pair with a null Value when
                    // nothing matches, as for a tab that was never mapped.
                    if ( pair.Value != null ) {
                        // remove the mapping
                        bool dictRemoved = tab_ep_ids_mapping.Remove( pair.Key );
                    }

                }

                ( tab_to_be_closed.Content as EpItemPanel ).Closing();

                // hide the tabbing bar
                UpdateTabHeaderVisibilityAndRaiseTabNumberChangedEvent();
            }
            catch { }
        }

        public void CloseTab( EmailParserUI.ApiClient.Model.Item item ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs CloseTab ( 2 )" );

            // Goes through the id mapping, so an item without an open tab is ignored.
            try {
                // if the item has a tab
                if ( tab_ep_ids_mapping.ContainsKey( item.id ) ) {
                    // close it
                    CloseTab( tab_ep_ids_mapping[ item.id ] );
                }
            }
            catch { }
        }

        public void CloseAllButThisTab( TabItem tab_to_be_kept ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs CloseAllButThisTab" );

            // Runs on the dispatcher, so the tabs go after this call returns. The list is a
            // snapshot taken with ToList because entries are removed from the dictionary inside
            // the loop. The output tab is not in the mapping, so it stays along with the kept tab;
            // passing null keeps only the output tab.
            var dispatcherOperation = this.Dispatcher.InvokeAsync(() => {
                    try {
                        var tabs_to_close = tab_ep_ids_mapping.Where(t => t.Value != tab_to_be_kept).ToList();
                        foreach ( var tab in tabs_to_close ) {
                            ( tab.Value.Content as EpItemPanel ).Closing();

                            // Each panel's Closing runs before its template is cleared, then the
                            // mapping entry and the tab itself are removed.
                            tab.Value.Template = null;
                            tab_ep_ids_mapping.Remove( tab.Key );
                            tab_control.Items.Remove( tab.Value );
                        }

                    // hide the tabbing bar
                    UpdateTabHeaderVisibilityAndRaiseTabNumberChangedEvent();
                    } catch { }
            });
        }

        public void CloseAllTabs() {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs CloseAllTabs" );

            // Queued on the dispatcher like CloseAllButThisTab. The loop leaves the dictionary
            // untouched while enumerating and clears it once afterwards. Only mapped tabs are
            // removed, so the output tab remains and the header update collapses the strip.
            var dispatcherOperation = this.Dispatcher.InvokeAsync(() => {
                try {
                    foreach ( var tab in tab_ep_ids_mapping ) {
                        ( tab.Value.Content as EpItemPanel ).Closing();
                        tab.Value.Template = null;
                        tab_control.Items.Remove( tab.Value );
                    }
                    tab_ep_ids_mapping.Clear();

                    // hide the tabbing bar
                    UpdateTabHeaderVisibilityAndRaiseTabNumberChangedEvent();
                } catch { }
            });
        }

        public void HandleTabCloseButtonClick(
            object sender,
            EventArgs args
        ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs HandleTabCloseButtonClick" );

            try {
                TabItem tab_to_be_closed;
                // A Button sender is the close button inside the header, traced up its logical
                // parents Grid, Grid and TabHeader to the TabItem. A MenuItem sender comes from
                // the header's context menu, whose PlacementTarget is the TabHeader. Any other
                // sender is ignored.
                if ( sender is Button button ) {
                    tab_to_be_closed = ( ( (button.Parent as Grid).Parent as Grid ).Parent as TabHeader ).Parent as TabItem;
                } else if (sender is MenuItem menuItem) {
                    tab_to_be_closed = ( ( menuItem.Parent as ContextMenu ).PlacementTarget as TabHeader ).Parent as TabItem;
                } else {
                    return;
                }

                // close the tab
                CloseTab( tab_to_be_closed );
            }
            catch { }
        }

        public void HandleTabCloseAllButtonClick(
            object sender,
            EventArgs args
        ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs HandleTabCloseAllButtonClick" );
            // Ignores which tab sent the click; every mapped tab closes and the output tab stays.
            this.CloseAllTabs();
        }


        public void HandleTabCloseAllButThisButtonClick(
            object sender,
            EventArgs args
        ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs HandleTabCloseAllButThisButtonClick" );

            try {
                TabItem tab_to_be_kept;
                // Here the button is taken to sit in a single Grid directly under the TabHeader;
                // the menu path is the same as in the close handler.
                if ( sender is Button button ) {
                    tab_to_be_kept = ( (button.Parent as Grid).Parent as TabHeader).Parent as TabItem;
                } else if (sender is MenuItem menuItem) {
                    tab_to_be_kept = ( ( menuItem.Parent as ContextMenu ).PlacementTarget as TabHeader ).Parent as TabItem;
                } else {
                    return;
                }

                // close all other tabs but this
                CloseAllButThisTab( tab_to_be_kept );
            } catch { }
        }

        //
        // tab bar visibility
        //
        private void UpdateTabHeaderVisibilityAndRaiseTabNumberChangedEvent() {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs UpdateTabHeaderVisibility" );

            try {
                // A count of one means only the output tab remains: its header is collapsed,
                // border and margin go to zero, and the output panel shows its own overlay menu
                // button in place of the strip's menu button. With edit tabs open the output
                // header returns and the panel is inset, 45 units at the top, to clear the strip.
                if ( tab_control.Items.Count == 1 ) {
                    ( tab_control.Items[0] as TabItem).Visibility = Visibility.Collapsed;
                    tab_control.BorderThickness = new Thickness( 0 );
                    output_panel.Margin = new Thickness( 0 );
                    output_panel.ShowOverlayMenuButton();
                    // button_tabs_menu is null until Loaded, which is the case when the
                    // constructor calls this.
                    if ( button_tabs_menu != null ) {
                        button_tabs_menu.Visibility = Visibility.Collapsed;
                    }
                }
                else {
                    ( tab_control.Items[0] as TabItem).Visibility = Visibility.Visible;
                    tab_control.BorderThickness = new Thickness( 1 );
                    output_panel.Margin = new Thickness( 2, 45, 2, 2 );
                    output_panel.HideOverlayMenuButton();
                    if ( button_tabs_menu != null ) {
                        button_tabs_menu.Visibility = Visibility.Visible;
                    }
                }
            } catch { }

            try {
                // if tabbing is now shown
                if ( number_of_tabs_changed != null ) {
                    // ...or hidden
                    // notify the main window (so that it may adjust
                    // the position of the top "show the log" button)
                    number_of_tabs_changed( this, tab_control.Items.Count );
                }
            }
            catch { }
        }

        //
        // set the title bar animation
        //
        public void SetRunningAnimation( bool is_running ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs SetRunningAnimation" );
            try {
                // The storyboard pulses the output icon's opacity from 1 down to 0.3 over 0.6
                // seconds, reversing forever. Stop ends it and the icon falls back to its
                // unanimated opacity.
                if ( is_running ) {
                    (this.FindResource( "ib_opacity_animated" ) as Storyboard).Begin();
                } else {
                    (this.FindResource( "ib_opacity_animated" ) as Storyboard).Stop();
                }
            }
            catch { }
        }

        //
        // event listener - useful for finding out
        // tab change events
        // tab_control.TabItem.header.DataContext
        // = an ep_item
        //
        private void tab_control_SelectionChanged( object sender, SelectionChangedEventArgs e ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs tab_control_SelectionChanged" );

            // SelectionChanged is a routed event, so selections in lists or combo boxes inside a
            // tab's panel bubble up here too; the checks keep only changes whose first added item
            // is a TabItem.
            try {
                // return if it has no associated content
                if ( e.AddedItems.Count == 0 )
                    return;

                // return if it is not a tab item
                if ( e.AddedItems.Count > 0 &&
                     !( e.AddedItems[ 0 ] is TabItem )
                    )
                    return;

                // if the window has been loaded
                if ( main_window != null ) {

                    // if a tab item was added
                    if ( e.AddedItems.Count > 0 ) {
                        // underline mapped item in left panel
                        if ( e.AddedItems[ 0 ] is TabItem tabItem ) {
                            // return if output tab is selected
                            if ( tab_ep_ids_mapping.ContainsValue( tabItem ) == false ) {
                                // The output tab is not in the mapping, so selecting it clears the
                                // left panel underline and ends the handler.
                                main_window.left_panel.ep_items_list.UnderlineItem( null );
                                return;
                            }
                        }
                    }
                }

                // underline the left panel item
                // in reaction to the tab change
                this.Dispatcher.InvokeAsync(() => {
                    // Deferred to ApplicationIdle and reading the captured event args later.
                    // Before Loaded, main_window is null and the call ends in the catch.
                    try {
                        if ( e.AddedItems.Count > 0 ) {
                            // underline mapped item 
                            if ( e.AddedItems[ 0 ] is TabItem tabItem ) {
                                if ( tabItem.Header is TabHeader tabHeader ) {
                                    main_window.left_panel.ep_items_list.UnderlineItem( tabHeader.DataContext as ApiClient.Model.Item );
                                }
                            }
                        }
                    } catch { }
                }, DispatcherPriority.ApplicationIdle);
            }
            catch { }
        }

        //
        // OUTPUT tab controls
        //

        private void button_stick_output_to_bottom_Checked( object sender, RoutedEventArgs e ) {
            // The IsLoaded check keeps check changes raised while the control is still loading
            // from reaching the output panel's menu item.
            if ( this.IsLoaded ) {
                output_panel.menu_item_automatic_scrolling.IsChecked = true;
            }
        }

        private void button_stick_output_to_bottom_Unchecked( object sender, RoutedEventArgs e ) {
            // Mirror of the Checked handler, with the same loading guard.
            if ( this.IsLoaded ) {
                output_panel.menu_item_automatic_scrolling.IsChecked = false;
            }
        }

        private void menuitem_close_all_but_this_Click( object sender, RoutedEventArgs e ) {
            DebugModeHelper.ShowDebugMessage( "TabManager.cs menuitem_close_all_but_this_Click" );

            this.CloseAllTabs();
        }

        private void Menuitem_clear_output_Click( object sender, RoutedEventArgs e ) {
            // Clears the output from the output tab header's own context menu; the strip menu has
            // a separate handler with the same effect.
            this.output_panel.Clear();
        }

        private void button_close_settings_Click( object sender, RoutedEventArgs e ) {
        }


        //
        // Custom tabs menu
        //
        private void UpdateScrollButtonsAvailability(double? horizontalOffset = null) {
            // When every tab fits, ScrollableWidth is 0 and both arrows collapse. Otherwise left
            // is enabled once the strip is scrolled past 0, and right while the offset is below
            // the maximum. Example: ScrollableWidth 120 at offset 120 shows both arrows, enables
            // left and disables right. Negative values are clamped to 0 first, and an explicit
            // offset argument replaces the viewer's current one.
            try {
                double currentHorizontalOffset = horizontalOffset ?? scroll_viewer_tabs.HorizontalOffset;
                currentHorizontalOffset = Math.Max(currentHorizontalOffset, 0);

                var maxHorizontalOffset = scroll_viewer_tabs.ScrollableWidth;
                maxHorizontalOffset = Math.Max(maxHorizontalOffset, 0);

                button_scroll_left.Visibility = maxHorizontalOffset == 0 ? Visibility.Collapsed : Visibility.Visible;
                button_scroll_left.IsEnabled = currentHorizontalOffset > 0;

                button_scroll_right.Visibility = maxHorizontalOffset == 0 ? Visibility.Collapsed : Visibility.Visible;
                button_scroll_right.IsEnabled = currentHorizontalOffset < maxHorizontalOffset;
            } catch { }
        }

        private void Button_scroll_left_Click( object sender, RoutedEventArgs e ) {
            // Takes the point at the viewport's left edge, less the panel's left margin and
            // clamped at 0, finds the tab covering it and brings that tab's start into view.
            // Example: widths 100, 80 and 120 at offset 150 give 148 and the second tab, ending at
            // 180; its start, 100, lies left of 150, so the strip scrolls to about 100.
            var itemOffset = Math.Max(scroll_viewer_tabs.HorizontalOffset - tab_panel.Margin.Left, 0);
            var itemIndex = GetItemByOffset(itemOffset);
            ScrollToItem( itemIndex );
        }

        private void Button_scroll_right_Click( object sender, RoutedEventArgs e ) {
            // Takes the point just past the viewport's right edge, capped at the content width,
            // and scrolls the tab covering it fully into view. Example: offset 0, viewport 200 and
            // widths 100, 80 and 120 give 202 and the third tab; its right edge, 300, exceeds 200,
            // so with the first tab selected the new offset is 300 minus 200 minus 3, which is 97.
            var itemOffset = Math.Min(scroll_viewer_tabs.HorizontalOffset + scroll_viewer_tabs.ViewportWidth + tab_panel.Margin.Left,
                                      scroll_viewer_tabs.ExtentWidth);
            var index = GetItemByOffset(itemOffset);
            ScrollToItem( index );
        }

        private TabItem GetItemByOffset( double offset ) {
            // Walks the tab containers left to right, adding each ActualWidth to totalItemHeight,
            // and returns the first tab whose right edge reaches offset. Past the last edge it
            // returns the last tab.
            var items = tab_control.Items.Cast<object>().Select( item => tab_control.ItemContainerGenerator.ContainerFromItem(item) as TabItem ).ToList();
            double totalItemHeight = 0;
            foreach ( var item in items ) {
                if ( totalItemHeight + item.ActualWidth >= offset ) {
                    return item;
                }
                totalItemHeight += item.ActualWidth;
            }
            return items.LastOrDefault();
        }

        private void ScrollToItem( TabItem si ) {
            // visibleItems holds every generated container before si, so the sum of their widths
            // estimates where si starts in the strip.
            var visibleItems = tab_control.Items.Cast<object>().Select( item => tab_control.ItemContainerGenerator.ContainerFromItem(item) as TabItem )
                .Where(ti => ti != null).TakeWhile(ti => ti != si).ToList();

            var estimatedOffsetToItem = visibleItems.Sum(ti => ti.ActualWidth);
            // scroll right
            if (estimatedOffsetToItem + si.ActualWidth > scroll_viewer_tabs.HorizontalOffset + scroll_viewer_tabs.ViewportWidth) {
                // Right edge past the viewport: aligns si's right edge with the viewport's right
                // side. The panel's left and right margins are added unless si or a tab before it
                // is selected, then the offset backs off by 3 and is clamped at 0.
                var newOffsetPosition = estimatedOffsetToItem + si.ActualWidth - scroll_viewer_tabs.ViewportWidth + ( visibleItems.Any( ti => ti.IsSelected ) || si.IsSelected ? 0 : tab_panel.Margin.Left + tab_panel.Margin.Right );
                newOffsetPosition -= 3;
                if ( newOffsetPosition < 0 ) newOffsetPosition = 0;
                scroll_viewer_tabs.ScrollToHorizontalOffset( newOffsetPosition );
            }
            // scroll left
            else if (estimatedOffsetToItem < scroll_viewer_tabs.HorizontalOffset) {
                // Start left of the viewport: scrolls to si's estimated start, less the scroll
                // viewer's own horizontal margins when a tab before si is selected. A tab already
                // fully visible causes no scroll.
                var newOffsetPosition = estimatedOffsetToItem - (visibleItems.Any(ti=>ti.IsSelected) ? scroll_viewer_tabs.Margin.Left + scroll_viewer_tabs.Margin.Right : 0);
                scroll_viewer_tabs.ScrollToHorizontalOffset(newOffsetPosition);
            }
        }

        private void ScrollToSelectedItem() {
            var selectedItem = tab_control.SelectedItem;
            var selectedItemElement = tab_control.ItemContainerGenerator.ContainerFromItem(selectedItem) as TabItem;

            // Nothing to do before the template parts are found, or when the selection has no
            // generated container yet.
            if ( selectedItemElement is null || scroll_viewer_tabs is null ) return;

            // A tab not yet laid out has width 0, so the scroll waits for its Loaded event and
            // runs again then.
            if (selectedItemElement.ActualWidth == 0 && !selectedItemElement.IsLoaded) {
                selectedItemElement.Loaded += (s, e) => {
                    ScrollToSelectedItem();
                };
                return;
            }

            ScrollToItem( selectedItemElement );
        }

        private void button_tabs_menu_Click( object sender, RoutedEventArgs e ) {
            // A ContextMenu opens on right click by default, so a left click opens it here in
            // code, placed under the button.
            button_tabs_menu.ContextMenu.PlacementTarget = button_tabs_menu;
            button_tabs_menu.ContextMenu.Placement = PlacementMode.Bottom;
            button_tabs_menu.ContextMenu.IsOpen = true;
            // Copies the output panel's flag into the checkable item each time the menu opens; the
            // Checked or Unchecked handler this may raise writes the same value back.
            menu_item_automatic_scrolling.IsChecked = output_panel.is_automatic_scrolling_active;
        }

        private void menu_item_clear_output_Click( object sender, RoutedEventArgs e ) {
            output_panel.Clear();
        }

        private void menu_item_close_all_tabs_Click( object sender, RoutedEventArgs e ) {
            // Same bulk close as the header menus: every mapped tab goes and the output tab stays.
            CloseAllTabs();
        }

        /// <summary>
        /// The strip menu and the output panel share one flag, is_automatic_scrolling_active; these
        /// two handlers are the only writers here.
        /// </summary>
        private void menu_item_automatic_scrolling_Checked( object sender, RoutedEventArgs e ) {
            output_panel.is_automatic_scrolling_active = true;
        }

        private void menu_item_automatic_scrolling_Unchecked( object sender, RoutedEventArgs e ) {
            output_panel.is_automatic_scrolling_active = false;
        }

        private void menu_item_show_full_log_file_Click( object sender, RoutedEventArgs e ) {
            // Opens the log dialog modally, owned by the main window so it stays above it;
            // ShowDialog blocks until the dialog closes.
            var dialog = new DialogDownloadLogFile {
                Owner = main_window
            };
            
            var res = dialog.ShowDialog();
        }
    }
}
