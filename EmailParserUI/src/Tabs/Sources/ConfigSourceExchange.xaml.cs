/*
 * Edits a SourceExchange item held as the data context. The XAML binds the service URL and user
 * name both ways and the inbox folder one way. The password is copied by hand, because WPF's
 * PasswordBox.Password is not a dependency property: it is loaded from the item when the data
 * context changes and written back on each edit. The preset menu items fill in a fixed cloud
 * service URL and, when the user name is empty, reuse the item's name as the login. The folder
 * browser gets the current item and folder and writes its selection to both the text and the item.
 */
using EmailParserUI.ApiClient;
using EmailParserUI.ApiClient.Model.Sources;
using System;
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.Tabs.Sources
{
    /// <summary>
    /// Interaction logic for ConfigSourceExchange.xaml
    /// </summary>
    public partial class ConfigSourceExchange : EpItemSubPanel
    {
        public ConfigSourceExchange()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The check is on the exact type, so a null value, any other item type or a subclass
            // of SourceExchange leaves the password box unchanged.
            if (e.NewValue == null || (e.NewValue.GetType() != typeof(SourceExchange)))
            {
                return;
            }

            SourceExchange newly_assigned = e.NewValue as SourceExchange;
            // Setting Password raises PasswordChanged; once the panel is loaded, that handler
            // writes the same value straight back to the item.
            this.passwordbox_password.Password = newly_assigned.password;
        }

        private void passwordbox_password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!this.IsLoaded)
            {
                // A UserControl may not have been loaded immediately.
                return;
            }

            // When the data context is null or not a SourceExchange, the cast gives null and the
            // exception is caught, so the password stays only in the box.
            try
            {
                (this.DataContext as SourceExchange).password = this.passwordbox_password.Password;
            }
            catch { }
        }

        private void button_browse_folders_Click(object sender, RoutedEventArgs e)
        {
            BrowseExchangeFoldersDialog add_filter_dialog = new BrowseExchangeFoldersDialog(this.DataContext as SourceExchange, this.textblock_inbox_folder.Text);
            add_filter_dialog.Owner = Window.GetWindow(this);
            bool? dialog_result = add_filter_dialog.ShowDialog();

            // Any non-empty selection is applied, whatever the dialog returned; an empty string
            // leaves the folder as it was.
            if (add_filter_dialog.currently_selected_folder.Length > 0)
            {
                // The TextBlock binding is OneWay, so the item's inbox_folder has to be set
                // separately for the choice to reach the item.
                this.textblock_inbox_folder.Text = add_filter_dialog.currently_selected_folder;
                (this.DataContext as SourceExchange).inbox_folder = add_filter_dialog.currently_selected_folder;
            }
        }

        private void Hyperlink_help_finding_ews_url_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://technet.microsoft.com/en-us/library/bb288853(v=exchg.141).aspx");
        }

        private void Menu_item_i_am_using_outlook_com_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SourceExchange item = this.DataContext as SourceExchange;
                this.textbox_ews_url.Text = "https://outlook.office365.com/EWS/Exchange.asmx";
                item.exchange_web_service_url = this.textbox_ews_url.Text;

                // Only when the user name box is blank and the item has a name does that name
                // become the login. Default credentials are then turned off and focus moves to the
                // password box.
                if (String.IsNullOrWhiteSpace(this.textbox_user_name.Text))
                {
                    if (!String.IsNullOrWhiteSpace(item.name))
                    {
                        this.textbox_user_name.Text = item.name;
                        item.user_name = item.name;
                        item.use_default_credentials = false;
                        this.passwordbox_password.Focus();
                    }
                }
            }
            catch { }
        }

        private void hyperlink_help_email_filter_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://www.exchangepedia.com/2007/11/using-search-filters-to-retrieve-email-messages-with-ews-in-exchange-server.html");
        }

        /// <summary>
        /// Runs the same steps as the Outlook.com preset, with the same service URL.
        /// </summary>
        private void Menu_item_i_am_using_office_365_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SourceExchange item = this.DataContext as SourceExchange;
                this.textbox_ews_url.Text = "https://outlook.office365.com/EWS/Exchange.asmx";
                item.exchange_web_service_url = this.textbox_ews_url.Text;

                if (String.IsNullOrWhiteSpace(this.textbox_user_name.Text))
                {
                    if (!String.IsNullOrWhiteSpace(item.name))
                    {
                        this.textbox_user_name.Text = item.name;
                        item.user_name = item.name;
                        item.use_default_credentials = false;
                        this.passwordbox_password.Focus();
                    }
                }
            }
            catch { }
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
