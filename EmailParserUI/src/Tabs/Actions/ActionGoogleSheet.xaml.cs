/*
 * Edits an ActionInsertToGoogleSheet: the Google account, the spreadsheet picked from the account's Drive and the sheet, and the columns of the row it appends.
 */
using EmailParserUI.ApiClient.Model.Actions;
using System.Windows;

namespace EmailParserUI.Tabs.Actions
{
    public partial class ActionGoogleSheet : EpItemSubPanel
    {
        public ActionGoogleSheet()
        {
            InitializeComponent();
        }

        private void button_browse_spreadsheet_Click(object sender, RoutedEventArgs e)
        {
            var action = DataContext as ActionInsertToGoogleSheet;
            var dialog = new DialogBrowseGoogleDriveFiles(action) { Owner = Window.GetWindow(this) };
            if (dialog.ShowDialog() == true)
            {
                action.google_drive_file_id = dialog.currently_selected_google_drive_file_id;
                action.google_drive_file_name = dialog.currently_selected_google_drive_file_name;
            }
        }
    }
}
