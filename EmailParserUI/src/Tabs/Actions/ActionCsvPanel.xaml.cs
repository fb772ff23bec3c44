/*
 * Edits an ActionCSV: the file, the separator and the columns of the row it appends.
 */
using EmailParserUI.ApiClient.Model.Actions;
using Microsoft.Win32;
using System.Windows;

namespace EmailParserUI.Tabs.Actions
{
    public partial class ActionCsvPanel : EpItemSubPanel
    {
        public ActionCsvPanel()
        {
            InitializeComponent();
        }

        private void button_browse_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*", CheckFileExists = false, OverwritePrompt = false };
            if (dialog.ShowDialog() == true)
            {
                (DataContext as ActionCSV).csv_file_path = dialog.FileName;
            }
        }
    }
}
