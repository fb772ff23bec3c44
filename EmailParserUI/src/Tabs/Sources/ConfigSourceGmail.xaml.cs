/*
 * Configures a SourceGmail item through an embedded OAuthPanel. Each data-context change builds
 * that panel's parameters: the Gmail icon, the item id and two callbacks into this class.
 * GetAccountEmailAddress reads the item name through the Dispatcher, so it can be called from a
 * worker thread. OnAuthorized checks the item's status on the thread pool. If the status is not
 * OK, it resets the source and signals the main window to refresh. The label browser puts a
 * confirmed choice into the label text box.
 */
using EmailParserUI.ApiClient;
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Sources;
using FontAwesome5;
using HtmlAgilityPack;
using Microsoft.Win32;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Web;

namespace EmailParserUI.Tabs.Sources
{
    /// <summary>
    /// Interaction logic for ConfigSourceGmail.xaml
    /// </summary>
    public partial class ConfigSourceGmail : EpItemSubPanel
    {
        public ConfigSourceGmail()
        {
            InitializeComponent();
        }

        private void EpItemSubPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // A new icon is built on every data-context change. UriSource is set between
                // BeginInit and EndInit, so the image is created only after the source is known.
                System.Windows.Media.Imaging.BitmapImage gmail_icon = new System.Windows.Media.Imaging.BitmapImage();
                gmail_icon.BeginInit();
                gmail_icon.UriSource = new Uri("pack://application:,,,/EmailParserUI;component/Resources/Services/Gmail-xlarge.png", UriKind.Absolute);
                gmail_icon.EndInit();
                // If the new value is null or not an Item, reading id throws, and the catch leaves
                // the earlier parameters in place.
                this.panel_oauth.control_parameters = new OAuthPanel.OAuthPanelParameters()
                {
                    service_name = "Gmail",
                    image_source_of_service_icon = gmail_icon,
                    url_remove_auth = "https://myaccount.google.com/permissions",
                    item_id = (e.NewValue as Item).id,
                    service_type = OAuthServiceType.GMail,
                    GetAccountEmailAddress = this.GetAccountEmailAddress,
                    OnAuthorized = this.OnAuthorized
                };
            }
            catch { }
        }

        public void OnAuthorized()
        {
            // The id is read here, on the UI thread, because DataContext cannot be read from
            // inside the pool task below.
            var id = (this.DataContext as SourceGmail).id;

            var task = Task.Run(() =>
            {
                try
                {
                    var new_status = Proxy.client.GetItemStatus(id);
                    // Any status starting with "OK" counts as healthy. Anything else, including an
                    // empty string, leads to ResetSource; a null status throws and is caught.
                    if (!new_status.StartsWith("OK"))
                    {
                        Proxy.client.ResetSource(id);

                        // Window.GetWindow needs the UI thread, so this part is sent back through
                        // the Dispatcher before force_output_and_event_refresh is signalled.
                        this.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                var main_window = Window.GetWindow(this) as MainWindow;

                                if (main_window != null)
                                {
                                    main_window.force_output_and_event_refresh.Set();
                                }
                            }
                            catch { }
                        });
                    }
                }
                catch { }
            });
        }

        public string GetAccountEmailAddress()
        {
            // Stays empty if the data context is not a SourceGmail, because the exception is
            // caught inside the delegate.
            string returned = "";
            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    var item = this.DataContext as SourceGmail;
                    returned = item.name;
                }
                catch { }
            });
            return returned;
        }

        private void button_browse_label_Click(object sender, RoutedEventArgs e)
        {
            BrowseGmailLabelsDialog browse_dialog = new BrowseGmailLabelsDialog(this.DataContext as SourceGmail, this.textbox_gmail_label.Text);
            browse_dialog.Owner = Window.GetWindow(this);
            bool? dialog_result = browse_dialog.ShowDialog();

            // Only a true result, meaning the dialog was confirmed, updates the label box; a false
            // result leaves it as it was.
            if (browse_dialog.DialogResult.HasValue)
            {
                if (browse_dialog.DialogResult.Value == true)
                {
                    this.textbox_gmail_label.Text = browse_dialog.currently_selected_label;
                }
            }
        }

        /// <summary>
        /// The base panel's Closing runs before the status indicator's own Closing.
        /// </summary>
        public override void Closing()
        {
            base.Closing();
            this.panel_email_source_status_indicator.Closing();
        }
    }
}
