/*
 * Sets up the sign-in panel for the bound mailbox source each time the data context changes,
 * handing it callbacks that read the account name and react to authorization. After authorization,
 * a background task checks the source's status and, unless it is running, resets the source and
 * signals the main window to refresh. A dialog lets the user pick the inbox folder, which is
 * written back to the bound source. Closing passes shutdown on to the status indicator after the
 * base class.
 */
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Sources;
using System.Threading.Tasks;
using System.Windows;

namespace EmailParserUI.Tabs.Sources
{
    public partial class ConfigSourceOffice365 : EpItemSubPanel
    {
        // --- --- --- --- --- --- --- --- CONSTRUCTOR --- --- --- --- --- --- --- ---
        public ConfigSourceOffice365() => InitializeComponent();



        #region --- --- --- EVENT HANDLERS --- --- ---

        /// <summary>
        /// Rebuilds the panel parameters on every context change so item_id follows the newly bound
        /// item; any exception, such as a new value that is not an Item, leaves the panel as it
        /// was.
        /// </summary>
        private void EpItemSubPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                var image_source = new System.Windows.Media.Imaging.BitmapImage();
                // BeginInit and EndInit bracket the UriSource assignment so the image loads with
                // the relative path already set.
                image_source.BeginInit();
                image_source.UriSource = new System.Uri("/Resources/icons/logos/microsoft-azure-5.png", System.UriKind.Relative);
                image_source.EndInit();

                panel_oauth.control_parameters = new OAuthPanel.OAuthPanelParameters()
                {
                    service_name = "Microsoft Azure",
                    image_source_of_service_icon = image_source,
                    url_remove_auth = "https://myaccount.google.com/security",
                    item_id = (e.NewValue as Item).id,
                    service_type = OAuthServiceType.MicrosoftGraph,
                    GetAccountEmailAddress = GetAccountEmailAddress,
                    OnAuthorized = OnAuthorized
                };
            }
            catch { }
        }

        #endregion



        #region --- --- --- SUPPORT METHODS --- --- ---
        /// <summary>
        /// Can be called from a non-UI thread; Dispatcher.Invoke runs the read on the UI thread and
        /// blocks, so returned is assigned before the return, or keeps its initial value if the
        /// cast fails.
        /// </summary>
        public string GetAccountEmailAddress()
        {
            var returned = "";
            Dispatcher.Invoke(delegate
            {
                try
                {
                    var source = this.DataContext as SourceOffice365;
                    returned = source.name;
                }
                catch { }
            });

            return returned;
        }

        public void OnAuthorized()
        {
            // The id is read here on the calling thread, because the background task cannot touch
            // DataContext.
            var id = (this.DataContext as SourceOffice365).id;
            var t = Task.Run(delegate
            {
                try
                {
                    #region --- fetch status ---
                    var o_status = ApiClient.Proxy.client.GetItemStatus(id);
                    // Any status not starting with this prefix triggers the reset.
                    if (!o_status.StartsWith("Running/"))
                    {
                        ApiClient.Proxy.client.ResetSource(id);
                        // Window lookup needs the UI thread.
                        Dispatcher.Invoke(delegate
                        {
                            try
                            {
                                var main_window = Window.GetWindow(this) as MainWindow;
                                if (main_window != null)
                                {
                                    var b = main_window.force_output_and_event_refresh.Set();
                                }
                            }
                            catch { }
                        });
                    }
                    #endregion
                }
                catch { }
            });
        }
        #endregion

        private void button_browse_folders_Click(object sender, RoutedEventArgs e)
        {
            var source = (this.DataContext as SourceOffice365);
            // The source's current folder is passed in as the starting selection.
            var window = new BrowseOffice365FoldersDialog(
                source,
                new Office365FolderInfo()
                {
                    display_name = source.inbox_folder_display_name,
                    entity_id =  source.inbox_folder_entity_id
                }
            );

            window.Owner = Window.GetWindow(this);
            window.ShowDialog();
            // DialogResult is null when the dialog closes without a result, and only an explicit
            // true applies the chosen folder.
            if( !(window.DialogResult is null) )
            {
                if(((bool)window.DialogResult) == true)
                {
                    source.inbox_folder_entity_id = window.currently_selected_folder.entity_id;
                    source.inbox_folder_display_name = window.currently_selected_folder.display_name;

                    // update the TextBox:
                    textbox_office365_folder.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty).UpdateTarget();
                }
            }
        }



        
        
        public override void Closing()
        {
            base.Closing();
            // The base class runs first, then the status indicator gets its own shutdown.
            panel_email_source_status_indicator.Closing();
        }

        
    }
}
