/*
 * Shows one processed email of a source: its HTML body (with a page script that reports the
 * clicked element, from which a new HTML-tag field can be made in a parser), the backend's
 * processing log for it, its field values and its attachments (opened or saved through
 * DialogSaveAttachment). The email, its attachment sizes and its log are read from the backend on
 * a background worker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Linq;
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Fields;
using EmailParserUI.ApiClient.Model.Parsers;
using EmailParserUI.LeftPanelMainArrows;
using HtmlAgilityPack;
using Microsoft.Win32;
using mshtml;
using static EmailParserUI.ApiClient.Proxy;


namespace EmailParserUI.Tabs
{
    public partial class PanelEmailViewer : UserControl
    {
        /// <summary>
        /// Holds the full email last returned by the worker. The completion handler sets it first,
        /// so field selection, "show HTML" and "create field" all read the same email through
        /// GetValue. ClearShownEmail replaces it with an empty Email rather than null.
        /// </summary>
        static readonly DependencyProperty ShownFullEmailProperty = DependencyProperty.Register(A.BJ.U(22069), typeof(Email), typeof(PanelEmailViewer), new UIPropertyMetadata(null));
        /// <summary>
        /// Holds the cleaned body HTML that is given to the body browser. XPath lookups do not use
        /// this value: they parse the raw body again through GetBodyHtml.
        /// </summary>
        static readonly DependencyProperty ShownEmailHTMLProperty = DependencyProperty.Register(A.BJ.U(22098), typeof(string), typeof(PanelEmailViewer), new UIPropertyMetadata(null));

        /// <summary>
        /// Runs GetEmail, GetAttachmentList and the log calls off the UI thread.
        /// BackgroundWorker.RunWorkerAsync throws while a run is still going, so callers can check
        /// IsBusy before calling UpdateShownEmail.
        /// </summary>
        private BackgroundWorker background_worker_get_full_email;
        /// <summary>
        /// Starts in the constructor and loops for the control's lifetime. It sleeps on
        /// event_selected_html until that event is set, and panel_email_viewer_Unloaded is what
        /// stops it.
        /// </summary>
        private BackgroundWorker background_worker_wait_until_html_area_is_selected;
        /// <summary>
        /// One-shot fallback for script injection. UpdateShownEmail restarts it, and two seconds
        /// later the tick calls AttachCustomJsToWebBrowser, which returns at once if the script is
        /// already in place.
        /// </summary>
        private DispatcherTimer timer_load_completed_timeout = new DispatcherTimer();

        private void Timer_load_completed_timeout_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire once per UpdateShownEmail. The null event args
            // are fine because AttachCustomJsToWebBrowser never reads them.
            timer_load_completed_timeout.Stop();
            AttachCustomJsToWebBrowser(sender, null);
        }


        public PanelEmailViewer()
        {
            this.InitializeComponent();

            // Stays hidden until the first completed load or the "only uid" message makes it
            // visible.
            grid_main.Visibility = Visibility.Hidden;
            textblock_email_is_only_uid.Visibility = Visibility.Collapsed;

            //background worker que traera los emails en el momento que se cambien los filtros
            background_worker_get_full_email = new BackgroundWorker();
            background_worker_get_full_email.DoWork += new DoWorkEventHandler(Background_worker_get_full_email_DoWork);
            background_worker_get_full_email.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Background_worker_get_full_email_RunWorkerCompleted);

            //background worker que espera a que se seleccione un area en una pagina html
            background_worker_wait_until_html_area_is_selected = new BackgroundWorker();
            background_worker_wait_until_html_area_is_selected.DoWork += new DoWorkEventHandler(Background_worker_wait_until_html_area_is_selected_DoWork);
            // Cancellation is enabled so panel_email_viewer_Unloaded can break the wait loop with
            // CancelAsync followed by a Set.
            background_worker_wait_until_html_area_is_selected.WorkerSupportsCancellation = true;
            background_worker_wait_until_html_area_is_selected.RunWorkerAsync();

            // Rebuilds the body context menu whenever parsers are added or removed, so it always
            // offers one "create field" entry per parser.
            ItemsStore.parsers.CollectionChanged += Email_parsers_CollectionChanged;


            // Two seconds is the longest the panel waits for a load event before injecting the
            // script anyway.
            timer_load_completed_timeout.Interval = new TimeSpan(0, 0, 2);
            timer_load_completed_timeout.Tick += new EventHandler(Timer_load_completed_timeout_Tick);


            //actualizamos la colleccion de menu items
            CreateHTMLActionsContextMenuItems();
        }

        private void Email_parsers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            CreateHTMLActionsContextMenuItems();
        }

        /// <summary>
        /// Keeps context-menu item 0 and rebuilds the rest from ItemsStore.parsers. With 4 items,
        /// RemoveAt(1) runs three times, leaving only item 0. One item per parser is then appended.
        /// Any exception, such as a missing ContextMenu, is swallowed, leaving the menu half
        /// rebuilt.
        /// </summary>
        private void CreateHTMLActionsContextMenuItems()
        {
            try
            {
                //eliminamos todos los ítems excepto el primero
                int number_of_items = grid_email_body.ContextMenu.Items.Count;
                if (number_of_items > 1)
                {
                    for (int i = 1; i < number_of_items; i++)
                    {
                        grid_email_body.ContextMenu.Items.RemoveAt(1);
                    }
                }

                //recorremos todos los emailparsers
                foreach (Parser current_ep in ItemsStore.parsers)
                {
                    MenuItem menuitem_create_new_field = new MenuItem();
                    // The header is two fixed strings wrapped around the parser's display name.
                    // The parser itself travels in CommandParameter, which
                    // menuitem_create_new_field_Click reads back.
                    menuitem_create_new_field.Header = A.BJ.U(18913) + ItemsStore.GetItemName(current_ep) + A.BJ.U(18958);
                    menuitem_create_new_field.Click += menuitem_create_new_field_Click;
                    menuitem_create_new_field.CommandParameter = current_ep;

                    int index = this.grid_email_body.ContextMenu.Items.Add(menuitem_create_new_field);
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Puts the panel into a loading state and starts the worker. The loading animation shows,
        /// the main grid collapses, and the injection flag resets so the new document gets the
        /// script again. Stop then Start makes the two-second fallback count from now. A non-null
        /// field_name makes the completion handler switch tabs and select that field.
        /// </summary>
        public void UpdateShownEmail(int emailsource_id, string email_uid, string field_name = null)
        {
            DebugModeHelper.ShowDebugMessage(A.BJ.U(19011));
            loading_animation.Visibility = Visibility.Visible;
            grid_main.Visibility = Visibility.Collapsed;
            succesfully_attached_custom_js = false;
            timer_load_completed_timeout.Stop();
            timer_load_completed_timeout.Start();

            BackgroundWorkerGetFullEmailArgs background_worker_args = new BackgroundWorkerGetFullEmailArgs();
            background_worker_args.emailsource_id = emailsource_id;
            background_worker_args.email_uid = email_uid;
            background_worker_args.field_name = field_name;
            background_worker_get_full_email.RunWorkerAsync(background_worker_args);
        }
        public bool IsBusy()
        {
            return background_worker_get_full_email.IsBusy;
        }
        /// <summary>
        /// Blanks the panel without touching the browsers. The empty Email makes IsOnlyUid true and
        /// GetValues return null for every field.
        /// </summary>
        public void ClearShownEmail()
        {
            DebugModeHelper.ShowDebugMessage(A.BJ.U(19084));
            grid_main.Visibility = Visibility.Collapsed;

            SetValue(ShownFullEmailProperty, new Email());

            listview_attachments.ItemsSource = new List<string>();
        }


        /// <summary>
        /// Carries the request from the UI thread into DoWork; field_name is passed through
        /// untouched to the completion args.
        /// </summary>
        private class BackgroundWorkerGetFullEmailArgs
        {
            public int emailsource_id;
            public string email_uid;
            public string field_name;
        }
        /// <summary>
        /// Runs on a pool thread and makes blocking backend calls. If any call throws, the message
        /// is logged and e.Result stays null, so the completion handler returns early and grid_main
        /// stays collapsed.
        /// </summary>
        private void Background_worker_get_full_email_DoWork(object sender, DoWorkEventArgs e)
        {
            DebugModeHelper.ShowDebugMessage(A.BJ.U(19155));
            try
            {
                BackgroundWorkerGetFullEmailArgs bw_args = e.Argument as BackgroundWorkerGetFullEmailArgs;

                // Blocks until the backend task ends, through BackendTask.WaitFor.
                Email full_email = GetEmail(bw_args.emailsource_id, bw_args.email_uid);

                //si se trata de uno de los emails con solo el uid (que sucede cuando no hay ningun Email Parser para ese sender)
                //entonces solo devolvemos el email
                if (IsOnlyUid(full_email))
                {
                    e.Result = new BackgroundWorkerGetFullEmailCompletedArgs()
                    {
                        email = full_email,
                        attachment_list = null,
                        field_name = bw_args.field_name
                    };
                }
                else
                {

                    // Attachments and the log are fetched only for emails that have fields. The
                    // log costs two calls: one to check IsEmailProcessed, then GetEmailLog only if
                    // it is true; otherwise the log is null.
                    ObservableCollection<Tuple<string, long>> attachment_list = GetAttachmentList(full_email, bw_args.emailsource_id, bw_args.email_uid);

                    e.Result = new BackgroundWorkerGetFullEmailCompletedArgs()
                    {
                        email = full_email,
                        attachment_list = attachment_list,
                        field_name = bw_args.field_name,
                        processing_log = client.IsEmailProcessed(bw_args.emailsource_id, bw_args.email_uid) ? client.GetEmailLog(bw_args.emailsource_id, bw_args.email_uid) : null
                    };
                }

            }
            catch (Exception exc)
            {
                DebugModeHelper.ShowDebugMessage(A.BJ.U(19274) + exc.Message);
            }

        }

        /// <summary>
        /// Asks the backend for the email and polls the task until it ends.
        /// </summary>
        private static Email GetEmail(int emailsource_id, string email_uid)
        {
            // The result's status and error_message selectors let WaitFor tell when the task is
            // done and why it failed.
            return BackendTask.WaitFor(client.BeginTaskGetEmail(emailsource_id, email_uid), client.GetTaskResultGetEmail, r => r.status, r => r.error_message).result;
        }

        /// <summary>
        /// An email of which only the identifier was kept has no fields.
        /// </summary>
        private static bool IsOnlyUid(Email email)
        {
            // A null fields object, a null dictionary and an empty dictionary all count as "only
            // uid". The null-conditional keeps a null fields object from throwing.
            return email.fields?.internal_dict == null || email.fields.internal_dict.Count == 0;
        }

        /// <summary>
        /// Returns null when the email, its fields, its dictionary or the key is missing. Callers
        /// treat null and an empty collection the same way.
        /// </summary>
        private static ObservableCollection<string> GetValues(Email email, string field_name)
        {
            if (email?.fields?.internal_dict != null && email.fields.internal_dict.TryGetValue(field_name, out ObservableCollection<string> values))
            {
                return values;
            }
            return null;
        }

        private static string GetBodyHtml(Email email)
        {
            var values = GetValues(email, Fields.Constants.FIELD_BODY_HTML);
            // An email with no body field yields an empty string, so the regexes, the browser and
            // HtmlDocument all get valid input.
            return values != null && values.Count > 0 ? values[0] : "";
        }

        /// <summary>
        /// The attachments' names, from the email's attachment field, with their sizes from the
        /// backend, in the order the backend indexes them.
        /// </summary>
        private static ObservableCollection<Tuple<string, long>> GetAttachmentList(Email email, int emailsource_id, string email_uid)
        {
            // Sizes are requested only when there are names. Names and sizes are paired by
            // position. With names [a, b, c] and sizes [10, 20], the result is (a, 10), (b, 20),
            // (c, 0); extra sizes are ignored. An attachment's index here is the order later
            // passed to DialogSaveAttachment.
            var names = GetValues(email, Fields.Constants.FIELD_ATTACHMENT_ARRAY) ?? new ObservableCollection<string>();
            var sizes = names.Count > 0 ? client.GetAttachmentsSize(emailsource_id, email_uid) : new ObservableCollection<long>();
            return new ObservableCollection<Tuple<string, long>>(names.Select((name, i) => new Tuple<string, long>(name, i < sizes.Count ? sizes[i] : 0)));
        }

        /// <summary>
        /// Applies three fixed regex removals in sequence, each to the output of the one before.
        /// The result is used only for display.
        /// </summary>
        private string RemoveUnWantedThingsFromHTML(string html)
        {
            html = Regex.Replace(html, A.BJ.U(19418), "");

            //remove e-gov warning

            html = Regex.Replace(html, A.BJ.U(19443), "");
            html = Regex.Replace(html, A.BJ.U(19542), "");
            return html;
        }


        private class BackgroundWorkerGetFullEmailCompletedArgs
        {
            public Email email;
            public ObservableCollection<Tuple<string, long>> attachment_list;
            public string field_name;
            public string processing_log;
        }
        /// <summary>
        /// Runs on the UI thread. The email is stored before anything else, because SelectField and
        /// the selection handler read it back through ShownFullEmailProperty.
        /// </summary>
        private void Background_worker_get_full_email_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            DebugModeHelper.ShowDebugMessage(A.BJ.U(19579));
            try
            {
                if (e.Result == null)
                {
                    return;
                }

                BackgroundWorkerGetFullEmailCompletedArgs completed_args = e.Result as BackgroundWorkerGetFullEmailCompletedArgs;

                SetValue(ShownFullEmailProperty, completed_args.email);

                // An email with only a uid shows the explanatory text in place of the tab control.
                if (IsOnlyUid(completed_args.email))
                {

                    grid_main.Visibility = Visibility.Visible;
                    tabcontrol_main.Visibility = Visibility.Collapsed;
                    textblock_email_is_only_uid.Visibility = Visibility.Visible;
                }
                else
                {
                    grid_main.Visibility = Visibility.Visible;
                    tabcontrol_main.Visibility = Visibility.Visible;
                    textblock_email_is_only_uid.Visibility = Visibility.Collapsed;
                }


                // A requested field replaces last_field_name. Without one, the field selected for
                // the previous email is selected again when it exists.
                if (completed_args.field_name != null)
                {
                    last_field_name = completed_args.field_name;
                    // Index 2 is the same tab menuitem_show_html_Click switches to before
                    // selecting a field.
                    tabcontrol_main.SelectedIndex = 2;
                }

                SetValue(ShownEmailHTMLProperty, this.RemoveUnWantedThingsFromHTML(GetBodyHtml(completed_args.email)));
                BrowserBehavior.SetHtml(webbrowser_email_body_html, GetValue(ShownEmailHTMLProperty) as string);
                // Lists the field names for SelectField and the selection handler. It is null when
                // the email has no dictionary.
                listbox_email_fields.ItemsSource = completed_args.email.fields?.internal_dict?.Keys.ToList();

                // A null list leaves the previous ItemsSource bound, but the check below collapses
                // the list view, so stale rows are not shown.
                if (completed_args.attachment_list != null)
                {
                    listview_attachments.ItemsSource = completed_args.attachment_list;
                }
                if (completed_args.attachment_list != null && completed_args.attachment_list.Count > 0)
                {
                    listview_attachments.Visibility = Visibility.Visible;
                }
                else
                {
                    listview_attachments.Visibility = Visibility.Collapsed;
                }

                //check if email has been processed
                if (String.IsNullOrEmpty(completed_args.processing_log))
                {
                    textblock_downloaded_but_not_processed.Visibility = Visibility.Visible;
                    webbrowser_email_processing_output.Visibility = Visibility.Collapsed;
                }
                else
                {
                    textblock_downloaded_but_not_processed.Visibility = Visibility.Collapsed;
                    webbrowser_email_processing_output.Visibility = Visibility.Visible;
                    BrowserBehavior.SetHtml(webbrowser_email_processing_output, completed_args.processing_log);
                }
                // Runs after ItemsSource is set, so the remembered field can be found among the
                // new items.
                SelectField(last_field_name);
            }
            catch (Exception exc)
            {
                DebugModeHelper.ShowDebugMessage(A.BJ.U(19579) + exc.Message);
            }

        }

        /// <summary>
        /// Also called directly with null arguments from SelectField. With no selection,
        /// SelectedItem is null, the resulting exception lands in the catch, and both value panels
        /// are hidden.
        /// </summary>
        private void listbox_email_fields_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DebugModeHelper.ShowDebugMessage(A.BJ.U(19723));
            try
            {
                ObservableCollection<string> values = GetValues(GetValue(ShownFullEmailProperty) as Email, listbox_email_fields.SelectedItem.ToString());
                last_field_name = listbox_email_fields.SelectedItem.ToString();


                // Zero values hides both panels, one value goes to the text box, and two or more
                // go to the data grid.
                if (values != null && values.Count > 0)
                {

                    if (values.Count == 1)
                    {
                        //display in singgle
                        dockpanel_multiple_values.Visibility = Visibility.Collapsed;
                        dockpanel_single_value.Visibility = Visibility.Visible;

                        textbox_email_field_single_value.Text = values[0];
                    }
                    else
                    {
                        //display in datagrid
                        dockpanel_multiple_values.Visibility = Visibility.Visible;
                        dockpanel_single_value.Visibility = Visibility.Collapsed;

                        string values_string = "";
                        foreach (string current_value in values)
                        {
                            values_string += current_value + A.BJ.U(19838);
                        }

                        datagrid_multiple_results.ItemsSource = values;
                    }

                }
                else
                {
                    //hide all
                    dockpanel_multiple_values.Visibility = Visibility.Collapsed;
                    dockpanel_single_value.Visibility = Visibility.Collapsed;
                }
            }
            catch
            {
                dockpanel_multiple_values.Visibility = Visibility.Collapsed;
                dockpanel_single_value.Visibility = Visibility.Collapsed;
            }

        }
        private void hyperlink_multiple_fields_hint_Click(object sender, RoutedEventArgs e)
        {
            // Hands a fixed target to the shell, which opens it with the default handler.
            System.Diagnostics.Process.Start(A.BJ.U(19841));
        }

        /// <summary>
        /// Opens an attachment on double-click. The row index is the backend's attachment order.
        /// The control's DataContext must be a BriefEmail supplying uid and source id. After the
        /// modal download dialog returns, the temp file is opened with the shell's default handler.
        /// Any failure is only logged.
        /// </summary>
        private void listview_attachments_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (listview_attachments.SelectedIndex < 0)
                {
                    return;
                }
                // ClearShownEmail binds a List<string>, so after a clear this cast yields null and
                // the indexer throws into the catch.
                Tuple<string, long> attachment = (listview_attachments.ItemsSource as ObservableCollection<Tuple<string, long>>)[listview_attachments.SelectedIndex];
                BriefEmail shown_email = this.DataContext as BriefEmail;
                int order = listview_attachments.SelectedIndex;
                string temp_attachment_path = GetTempAttachmentPath(attachment.Item1);
                DialogSaveAttachment dialog_save_help = new DialogSaveAttachment(shown_email.uid, shown_email.email_source_id, order, attachment.Item2, temp_attachment_path);
                dialog_save_help.Owner = Window.GetWindow(this);
                dialog_save_help.ShowDialog();
                // Runs once the modal dialog closes, without checking its result.
                Process.Start(temp_attachment_path);
            }
            catch (Exception exc)
            {
                DebugModeHelper.ShowDebugMessage(A.BJ.U(20026) + exc.Message);
            }
        }
        /// <summary>
        /// Same as the double-click path, but the attachment comes from the clicked menu item's
        /// row. Tuple equality compares name and size, so two attachments with the same name and
        /// size resolve to the first one's index.
        /// </summary>
        private void menuitem_open_attachment_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                Tuple<string, long> attachment = (sender as MenuItem).DataContext as Tuple<string, long>;
                BriefEmail shown_email = this.DataContext as BriefEmail;

                int order = (listview_attachments.ItemsSource as ObservableCollection<Tuple<string, long>>).IndexOf(attachment);
                string temp_attachment_path = GetTempAttachmentPath(attachment.Item1);
                DialogSaveAttachment dialog_save_help = new DialogSaveAttachment(shown_email.uid, shown_email.email_source_id, order, attachment.Item2, temp_attachment_path);
                dialog_save_help.Owner = Window.GetWindow(this);
                dialog_save_help.ShowDialog();
                Process.Start(temp_attachment_path);
            }
            catch (Exception exc)
            {
                DebugModeHelper.ShowDebugMessage(A.BJ.U(20166) + exc.Message);
            }
        }
        /// <summary>
        /// Lets the user pick a destination, starting on the Desktop with the attachment's name.
        /// The download runs only after the user confirms. Cancelling makes ShowDialog return
        /// false, and nothing is downloaded.
        /// </summary>
        private void menuitem_save_attachment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var shown_email = DataContext as BriefEmail;
                Tuple<string, long> attachment = (sender as MenuItem).DataContext as Tuple<string, long>;

                var dialog = new SaveFileDialog();
                dialog.CheckPathExists = false;
                dialog.FileName = attachment.Item1;
                dialog.Filter = A.BJ.U(20291);
                dialog.Title = A.BJ.U(20330);
                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                bool? showDialog = dialog.ShowDialog();
                // ShowDialog returns a nullable bool; HasValue is checked before Value so the rare
                // null case counts as cancelled.
                bool result = showDialog.HasValue && showDialog.Value;
                if (result == true)
                {
                    int order = (listview_attachments.ItemsSource as ObservableCollection<Tuple<string, long>>).IndexOf(attachment);
                    DialogSaveAttachment dialog_save_help = new DialogSaveAttachment(shown_email.uid, shown_email.email_source_id, order, attachment.Item2, dialog.FileName);
                    dialog_save_help.Owner = Window.GetWindow(this);
                    dialog_save_help.ShowDialog();
                }
            }
            catch (Exception exc)
            {
                DebugModeHelper.ShowDebugMessage(A.BJ.U(20363) + exc.Message);
            }
        }

        private static string GetTempAttachmentPath(string attachment_name)
        {
            // GetTempPath ends with a separator, and GetFileName keeps only the last part of the
            // name. An attachment named "x/y/report.pdf" is written under the temp folder as the
            // fixed prefix plus "report.pdf".
            return Path.GetTempPath() + A.BJ.U(20023) + Path.GetFileName(attachment_name);
        }

        /// <summary>
        /// Guards against injecting twice. UpdateShownEmail clears it and a successful injection
        /// sets it, so the timer and a load event can both call AttachCustomJsToWebBrowser safely.
        /// </summary>
        private bool succesfully_attached_custom_js = false;

        private void listbox_email_fields_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DebugModeHelper.ShowDebugMessage(A.BJ.U(20488));
            // Deferred to ApplicationIdle so the reselection runs after the list has refreshed for
            // the new data context.
            var operation = Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, (Action)(() =>
            {
                SelectField(last_field_name);

            }));
        }

        /// <summary>
        /// Remembered across emails so the same field stays selected while browsing. It starts
        /// empty, which matches no field, so the fixed default field is chosen.
        /// </summary>
        private string last_field_name = "";
        /// <summary>
        /// Selects field_name when present, otherwise a fixed default field name. Setting
        /// SelectedItem to the item that is already selected raises no SelectionChanged, so the
        /// handler is called explicitly to refresh the value panels. A null field_name throws into
        /// the catch when the list has items.
        /// </summary>
        private void SelectField(string field_name)
        {
            DebugModeHelper.ShowDebugMessage(A.BJ.U(20607));
            try
            {
                if (listbox_email_fields.Items != null && listbox_email_fields.Items.Count > 0)
                {
                    bool founded = false;
                    foreach (string lb_item in listbox_email_fields.Items)
                    {
                        if (field_name.Equals(lb_item))
                        {
                            listbox_email_fields.SelectedItem = lb_item;
                            founded = true;
                            break;
                        }
                    }
                    if (!founded)
                    {
                        foreach (string lb_item in listbox_email_fields.Items)
                        {
                            if (lb_item.Equals(A.BJ.U(2945)))
                            {
                                listbox_email_fields.SelectedItem = lb_item;
                                founded = true;
                                break;
                            }
                        }
                    }
                    listbox_email_fields_SelectionChanged(null, null);
                }

            }
            catch (Exception exc)
            {
                DebugModeHelper.ShowDebugMessage(A.BJ.U(20670) + exc.Message);
            }
        }

        /// <summary>
        /// Turns links in the processing log into app commands. A null URI and one fixed URI are
        /// let through. Every other navigation is cancelled and parsed on the dispatcher after this
        /// handler returns.
        /// </summary>
        private void webbrowser_email_processing_output_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            DebugModeHelper.ShowDebugMessage(A.BJ.U(20757));
            if (e.Uri == null)
            {
                return;
            }
            if (e.Uri.ToString().Equals(A.BJ.U(20889)))
            {
                return;
            }

            MainWindow main_window = Window.GetWindow(this) as MainWindow;

            var resultado = this.Dispatcher.BeginInvoke((Action)(() =>
            {
                try
                {
                    string uid = null;
                    int emailsource = 0;
                    string field_name = null;

                    // Two fixed replacements normalise the URI before any pattern runs, so every
                    // regex sees the same form.
                    string uri = e.Uri.AbsoluteUri.Replace(A.BJ.U(26976), A.BJ.U(186)).Replace(A.BJ.U(27005), A.BJ.U(186));

                    // All patterns run up front, but the if-chain below acts only on the first
                    // success, in this order: view fields, edit parser given email, edit parser,
                    // open link, email uid only.
                    Match match_is_for_view_fields = Regex.Match(uri, A.BJ.U(71386));
                    Match match_is_for_edit_parser_given_email_any_field = Regex.Match(uri, A.BJ.U(71556));
                    Match match_is_for_edit_parser = Regex.Match(uri, A.BJ.U(71665));
                    Match match_is_for_edit_parser_regex = Regex.Match(uri, A.BJ.U(71702));

                    Match match_is_for_view_email_in_unprocessed_emails = Regex.Match(uri, A.BJ.U(71817));
                    Match match_is_for_show_unhandled_error_details = Regex.Match(uri, A.BJ.U(71868));

                    Match match_is_for_open_link = Regex.Match(uri, A.BJ.U(71941));
                    Match match_is_for_email_uid_only = Regex.Match(uri, A.BJ.U(71972));

                    #region decide action
                    if (match_is_for_view_fields.Success)
                    {
                        emailsource = int.Parse(Uri.UnescapeDataString(match_is_for_view_fields.Groups[1].Value));
                        uid = Uri.UnescapeDataString(match_is_for_view_fields.Groups[2].Value);

                        //change to fields view with a given email
                        field_name = Uri.UnescapeDataString(match_is_for_view_fields.Groups[3].Value);

                    }
                    else if (match_is_for_edit_parser_given_email_any_field.Success)
                    {
                        emailsource = int.Parse(Uri.UnescapeDataString(match_is_for_edit_parser_given_email_any_field.Groups[1].Value));
                        uid = Uri.UnescapeDataString(match_is_for_edit_parser_given_email_any_field.Groups[2].Value);
                        // A fixed field name makes the three-argument ShowEmail overload run
                        // below.
                        field_name = A.BJ.U(1);
                    }
                    else if (match_is_for_edit_parser.Success)
                    {
                        //open edit parser tab
                        int parseritem_id = int.Parse(Uri.UnescapeDataString(match_is_for_edit_parser.Groups[1].Value));
                        // main_window is null when this panel is not hosted in a MainWindow, and
                        // the exception lands in the outer catch.
                        main_window.tab_manager.ShowTabEditItem(parseritem_id);
                    }
                    else if (match_is_for_open_link.Success)
                    {
                        try
                        {
                            // The URL-decoded capture goes to the shell; launch failures are
                            // ignored so one bad link does not log an error.
                            Process.Start(WebUtility.UrlDecode(match_is_for_open_link.Groups[1].Value));
                        }
                        catch
                        {
                        }
                    }
                    else if (match_is_for_email_uid_only.Success)
                    {
                        try
                        {
                            Process.Start(WebUtility.UrlDecode(e.Uri.OriginalString));
                        }
                        catch
                        {
                        }
                    }
                    #endregion
                    #region interact with main window
                    //we only fall here if the user is pressing on parser/view_fields?uid=xxxx&emailsource=123
                    if (match_is_for_edit_parser_given_email_any_field.Success || match_is_for_view_fields.Success)
                    {
                        // Reached only for the two email-opening matches. An empty captured field
                        // name opens the email without a field, and a non-empty one opens it on
                        // that field.
                        if (field_name == null || field_name.Length == 0)
                        {
                            main_window.tab_manager.ShowEmail(emailsource, uid);
                        }
                        else
                        {
                            main_window.tab_manager.ShowEmail(emailsource, uid, field_name);
                        }
                    }
                    
                    #endregion
                }
                catch (Exception exc)
                {
                    DebugModeHelper.ShowDebugMessage(A.BJ.U(71997) + exc.Message);
                }
            }));

            // Set synchronously while the queued action is still pending, so the log browser never
            // leaves its content.
            e.Cancel = true;

        }


        /// <summary>
        /// Injects the page script and stylesheet into the body browser. ObjectForScripting then
        /// exposes a ScriptManager built on this panel, which the page reaches through
        /// window.external. The loading animation is hidden before the attempt, so a failure still
        /// removes the spinner. A failure leaves the flag false, so a later call can retry.
        /// </summary>
        private void AttachCustomJsToWebBrowser(object sender, NavigationEventArgs e)
        {
            try
            {
                if (succesfully_attached_custom_js)
                {
                    return;
                }

                loading_animation.Visibility = Visibility.Collapsed;

                // A document that has not loaded makes this cast or the lookups below throw into
                // the catch.
                HTMLDocument doc = (HTMLDocument)webbrowser_email_body_html.Document;


                IHTMLElement2 head_element = doc.getElementsByTagName(A.BJ.U(20912)).item(0) as IHTMLElement2;
                //add js
                IHTMLScriptElement script_element = (IHTMLScriptElement)doc.createElement(A.BJ.U(20921));
                script_element.type = A.BJ.U(20934);
                script_element.text = A.MU.injected_javascript_panel_processed_emails;
                // The script is placed in the head using a fixed insertion position.
                IHTMLElement ihtmlelement = head_element.insertAdjacentElement(A.BJ.U(20965), script_element);

                //add css
                DispHTMLStyleSheet styleSheet = (DispHTMLStyleSheet)doc.createStyleSheet("", 0);
                styleSheet.cssText = A.MU.injected_css_panel_processed_emails;

                webbrowser_email_body_html.ObjectForScripting = new ScriptManager(this);

                succesfully_attached_custom_js = true;

            }
            catch (Exception exc)
            {
                DebugModeHelper.ShowDebugMessage(A.BJ.U(20982) + exc.Message);
            }
        }


        /// <summary>
        /// Finds the node for an XPath against a fresh parse of the raw body. It tries candidates
        /// in order: the rooted expression, three fixed regex rewrites of it (each applied to the
        /// rooted expression, not chained), then shorter and shorter cuts of the last rewrite. The
        /// first candidate that selects a node wins; null means none did.
        /// </summary>
        private HtmlNode TryGetHTMLNodeFromXPath(string xpath_expression, string html_source)
        {
            string xpath_html_root;
            HtmlNode selected_node = null;
            // An expression starting with the fixed prefix gets a fixed root prepended; any other
            // expression is used as is.
            if (xpath_expression.StartsWith(A.BJ.U(21099)))
            {
                xpath_html_root = A.BJ.U(21108) + xpath_expression;
            }
            else
            {
                xpath_html_root = xpath_expression;
            }

            HtmlDocument html_doc = new HtmlDocument();
            html_doc.LoadHtml(html_source);

            List<string> variations_to_try = new List<string>();
            variations_to_try.Add(xpath_html_root);

            string first_variation = Regex.Replace(xpath_html_root, A.BJ.U(21121), A.BJ.U(21143));
            variations_to_try.Add(first_variation);

            string second_variation = Regex.Replace(xpath_html_root, A.BJ.U(21150), A.BJ.U(21143));
            variations_to_try.Add(second_variation);

            string last_variation = Regex.Replace(xpath_html_root, A.BJ.U(21181), A.BJ.U(21143));
            variations_to_try.Add(last_variation);

            // A cut inside a predicate, such as a slash within quotes, gives an invalid
            // expression. SelectSingleNode then throws, which ends the search and reaches the
            // caller's catch.
            variations_to_try.AddRange(BuildXPathVariationsRemovingTrailingTags(last_variation));


            foreach (string current_xpath in variations_to_try)
            {

                selected_node = html_doc.DocumentNode.SelectSingleNode(current_xpath);
                if (selected_node != null)
                {
                    break;
                }
            }


            return selected_node;
        }

        /// <summary>
        /// Returns every prefix ending just before a '/', longest first, with index 0 excluded. For
        /// "/html/body/div/p", the slashes at 14, 10 and 5 give "/html/body/div", "/html/body" and
        /// "/html". No result is ever empty.
        /// </summary>
        private List<string> BuildXPathVariationsRemovingTrailingTags(string xpath_expression)
        {
            List<string> results = new List<string>();
            //I thinks this check is not necessary
            if (xpath_expression.Length <= 1)
            {
                return results;
            }
            try
            {
                for (int i = xpath_expression.Length - 1; i > 0; i--)
                {
                    if (xpath_expression[i] == '/')
                    {
                        results.Add(xpath_expression.Substring(0, i));
                    }
                }
            }
            catch
            {

            }


            return results;
        }

        /// <summary>
        /// Read by the "create field" and "show HTML" actions as the location of the element picked
        /// in the body browser.
        /// </summary>
        public string selected_html_xpath;

        /// <summary>
        /// Builds a new HTML-tag field for the chosen parser from the picked element. If no XPath
        /// candidate matches, it returns silently. The new field takes a backend id, the parser's
        /// id and group, the element's classes, id, tag name and inline styles, and the full raw
        /// body as test input. It is added to ItemsStore.fields and opened in the edit tab.
        /// </summary>
        private void menuitem_create_new_field_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var current_ep = (sender as MenuItem).CommandParameter as Parser;

                Email current_email = GetValue(ShownFullEmailProperty) as Email;
                HtmlNode matched_node = TryGetHTMLNodeFromXPath(selected_html_xpath, GetBodyHtml(current_email));
                if (matched_node == null)
                {
                    return;
                }

                FieldHTMLTag new_html_field_tag = new FieldHTMLTag();
                new_html_field_tag.id = client.GetNewId();
                new_html_field_tag.belongs_to_the_parser_id = current_ep.id;
                new_html_field_tag.group_number = current_ep.group_number;
                new_html_field_tag.html_capture_method = HTMLCaptureMethod.TagProperties;

                new_html_field_tag.name = "";
                new_html_field_tag.get_field_from = A.BJ.U(21246);
                new_html_field_tag.ignore_case = true;
                new_html_field_tag.has_multiple_values = true;
                new_html_field_tag.convert_html_to_plain_text = true;
                new_html_field_tag.test_input_text = "";
                new_html_field_tag.enabled = true;

                // This overwrites the empty test text set just above with the raw body the node
                // was found in.
                new_html_field_tag.test_input_text = GetBodyHtml(current_email);

                new_html_field_tag.css_property_name_values = new ObservableCollection<FieldHTMLTag.NameValueTuple>();

                //we inherit the class, id and tag
                new_html_field_tag.tag_class = "";
                // Each class except one fixed name is kept, each followed by a fixed separator, so
                // the list ends with one. The class filter is enabled whenever the attribute
                // exists, even if every class was skipped.
                if (matched_node.Attributes[A.BJ.U(21265)] != null)
                {
                    foreach (string current_class in matched_node.Attributes[A.BJ.U(21265)].Value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (!current_class.Equals(A.BJ.U(21276)))
                        {
                            new_html_field_tag.tag_class = new_html_field_tag.tag_class + current_class + A.BJ.U(336);
                        }
                    }
                    new_html_field_tag.is_enabled_tag_class = true;
                }
                else
                {
                    new_html_field_tag.is_enabled_tag_class = false;
                }

                if (matched_node.Id != null && matched_node.Id.Length > 0)
                {
                    new_html_field_tag.tag_id = matched_node.Id;
                    new_html_field_tag.is_enabled_tag_id = true;
                }
                else
                {
                    new_html_field_tag.tag_id = "";
                    new_html_field_tag.is_enabled_tag_id = false;
                }

                if (matched_node.Name != null && matched_node.Name.Length > 0)
                {
                    new_html_field_tag.tag_type = matched_node.Name;
                    new_html_field_tag.is_enabled_tag_type = true;
                }
                else
                {
                    new_html_field_tag.tag_type = "";
                    new_html_field_tag.is_enabled_tag_type = false;
                }

                //parse inline styles
                foreach (string style_pair in matched_node.GetAttributeValue(A.BJ.U(21297), "").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    try
                    {
                        Match match_potential_style = Regex.Match(style_pair, A.BJ.U(21308));
                        FieldHTMLTag.NameValueTuple name_value_tuple = new FieldHTMLTag.NameValueTuple();
                        name_value_tuple.name = match_potential_style.Groups[1].Value.Trim().ToLower();
                        name_value_tuple.value = match_potential_style.Groups[2].Value.Trim().ToLower();

                        //avoid commented out stuff
                        if (name_value_tuple.name.Contains(A.BJ.U(6197)) ||
                            name_value_tuple.name.Contains(A.BJ.U(21359)) ||
                            name_value_tuple.value.Contains(A.BJ.U(6197)) ||
                            name_value_tuple.value.Contains(A.BJ.U(21359)))
                        {

                        }
                        else
                        {
                            new_html_field_tag.css_property_name_values.Add(name_value_tuple);
                        }
                    }
                    catch
                    {

                    }

                }
                // The style filter is enabled only when at least one pair survived.
                if (new_html_field_tag.css_property_name_values.Count > 0)
                {
                    new_html_field_tag.is_enabled_css_property_name_values = true;
                }
                else
                {
                    new_html_field_tag.is_enabled_css_property_name_values = false;
                }

                // The field is added to the shared store before the edit tab opens, so the editor
                // receives an item that is already stored.
                ItemsStore.fields.Add(new_html_field_tag);

                MainWindow main_window = Window.GetWindow(this) as MainWindow;

                main_window.tab_manager.ShowTabEditField(current_ep, new_html_field_tag);

            }
            catch (Exception exc)
            {
                DebugModeHelper.ShowDebugMessage(A.BJ.U(21362) + exc.Message);
            }

        }

        /// <summary>
        /// Each Set releases exactly one WaitOne and then resets itself, so every set opens the
        /// context menu once. panel_email_viewer_Unloaded also sets it to wake the loop for exit.
        /// </summary>
        public AutoResetEvent event_selected_html = new AutoResetEvent(false);

        private void Background_worker_wait_until_html_area_is_selected_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                while (true)
                {
                    event_selected_html.WaitOne();

                    // Checked after waking, so the Set from Unloaded ends the loop instead of
                    // opening the menu.
                    if (background_worker_wait_until_html_area_is_selected.CancellationPending)
                    {
                        break;
                    }

                    // The context menu belongs to the UI thread, so it is opened through
                    // Dispatcher.Invoke, which blocks this worker until the menu opens.
                    this.Dispatcher.Invoke(new Action(() => { grid_email_body.ContextMenu.IsOpen = true; }));

                }
            }
            catch (Exception exc)
            {
                DebugModeHelper.ShowDebugMessage(A.BJ.U(21489) + exc.Message);
            }
        }

        /// <summary>
        /// Shows the raw HTML of the picked element. It selects the same fixed field name that new
        /// fields read from, switches to tab 2, finds the node, and highlights it in the
        /// single-value text box from the node's line, column and outer HTML length.
        /// </summary>
        private void menuitem_show_html_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectField(A.BJ.U(21246));
                tabcontrol_main.SelectedIndex = 2;


                Email shown_email = GetValue(ShownFullEmailProperty) as Email;
                HtmlNode matched_node = TryGetHTMLNodeFromXPath(selected_html_xpath, GetBodyHtml(shown_email));
                if (matched_node == null)
                {
                    return;
                }
                // Deferred to ApplicationIdle so the selection and tab switch above have filled
                // the text box before the range is selected.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, (Action)(() =>
                {

                    textbox_email_field_single_value.SelectTextRange(matched_node.Line, matched_node.LinePosition, matched_node.OuterHtml.Length);

                }));
            }
            catch (Exception exc)
            {
                DebugModeHelper.ShowDebugMessage(A.BJ.U(21669) + exc.Message);
            }
        }

        /// <summary>
        /// CancelAsync must come before Set. In the other order, the loop could wake, see no
        /// cancellation, open the menu and block again. Nothing restarts the worker if the control
        /// is loaded again.
        /// </summary>
        private void panel_email_viewer_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                background_worker_wait_until_html_area_is_selected.CancelAsync();
                event_selected_html.Set();
            }
            catch
            {

            }
        }

        private void hyperlink_see_why_emails_only_uid_click(object sender, RoutedEventArgs e)
        {
            // Hands a fixed target to the shell, which opens it with the default handler.
            Process.Start(A.BJ.U(21782));
        }
    }
}
