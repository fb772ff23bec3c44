/*
 * Edits an ActionExcel: its spreadsheet path, sheet name and column list. Browsing with a save
 * dialog sets the path in both the model and the path box. Setting the box fires TextChanged,
 * which shows the Open button only when the file already exists on disk. After a browse, an empty
 * sheet name is filled with Sheet1, and each new ActionExcel context gets an empty columns
 * collection if it has none.
 */
using EmailParserUI.ApiClient.Model.Actions;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionExcelInsertPanel.xaml
    /// </summary>
    public partial class ActionExcelInsertPanel : EpItemSubPanel
    {
        public ActionExcelInsertPanel()
        {
            InitializeComponent();
        }

        private void textbox_excel_file_path_TextChanged(object sender, TextChangedEventArgs e)
        {
            // File.Exists returns false rather than throwing for empty or malformed paths and for
            // folders, so a file that was only named in the save dialog keeps the Open button
            // hidden.
            if(System.IO.File.Exists(textbox_excel_file_path.Text))
            {
                button_open_excel_file.Visibility = Visibility.Visible;
            }
            else
            {
                button_open_excel_file.Visibility = Visibility.Collapsed;
            }
        }

        private void button_browse_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "xls files (*.xls)|*.xls|All files (*.*)|*.*";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.CheckFileExists = false;
            // With CheckFileExists and OverwritePrompt both off, the dialog accepts either a new
            // name or an existing file without any warning.
            saveFileDialog.OverwritePrompt = false;
            saveFileDialog.Title = "Select or Create Excel File";
            if (saveFileDialog.ShowDialog() == true)
            {
                (DataContext as ActionExcel).excel_file_path = saveFileDialog.FileName; 
                this.textbox_excel_file_path.Text = saveFileDialog.FileName;
                // The default sheet is filled in only when the box is empty, so a sheet name the
                // user already typed survives picking another file.
                if(textbox_sheet_name.Text.Length == 0)
                {
                    (DataContext as ActionExcel).excel_sheet_name = "Sheet1";
                    this.textbox_sheet_name.Text = "Sheet1";
                }
            }
        }
        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://vendor.example/help/ExcelInsert");
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null)
            {
                if (DataContext is ActionExcel)
                {
                    ActionExcel action_excel = DataContext as ActionExcel;
                    // Only a null columns is replaced; an existing list and its entries are kept
                    // as they are.
                    if (action_excel.columns == null)
                    {
                        action_excel.columns = new ObservableCollection<string>();
                    }
                }
            }
        }

        private void button_open_excel_file_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Process.Start with a file path opens the file in the program registered for its
                // type; any failure, such as no associated program, is ignored.
                Process.Start(textbox_excel_file_path.Text);
            }
            catch { }
        }
    }
}
