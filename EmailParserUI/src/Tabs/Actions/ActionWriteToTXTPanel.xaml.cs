/*
 * Lets the user choose the text file an ActionTXT writes to, and keeps that path in two places:
 * the bound ActionTXT's TXT_file_path and the path text box. Both are set only after the dialog is
 * confirmed. The panel also opens a help page and accepts copy or move drops on its text box.
 */
using EmailParserUI.ApiClient.Model.Actions;
using Microsoft.Win32;
using System.Diagnostics;
using System.Web;
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionWriteToTXTPanel.xaml
    /// </summary>
    public partial class ActionWriteToTXTPanel : EpItemSubPanel
    {
        public ActionWriteToTXTPanel()
        {
            InitializeComponent();
        }

        private void button_browse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog saveFileDialog = new OpenFileDialog();
            saveFileDialog.Filter = "TXT files (*.txt)|*.txt|All files (*.*)|*.*";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;
            // With CheckFileExists off, the open dialog accepts a name that does not exist yet, so
            // a new file can be named here and not only an existing one picked.
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.Title = "Select or Create TXT File";
            // ShowDialog returns a nullable bool, so only a confirmed dialog updates the model and
            // the box; cancelling changes nothing.
            if ((bool)saveFileDialog.ShowDialog())
            {
                (DataContext as ActionTXT).TXT_file_path = saveFileDialog.FileName;
                this.textbox_txt_file_path.Text = saveFileDialog.FileName;
            }
        }

        private void hyperlink_more_information_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://vendor.example/DownloadConnectionStrings.htm");
        }

        private void textbox_text_DragEnter(object sender, DragEventArgs e)
        {
            
        }

        private void textbox_text_DragOver(object sender, DragEventArgs e)
        {
            // Setting Effects on every DragOver is what tells WPF that the text box accepts both
            // copy and move drops.
            e.Effects = DragDropEffects.Copy | DragDropEffects.Move;
        }

        private void button_insert_place_holder_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
