/*
 * Lets the user set the program path of the ActionRunExternalProgram in DataContext, either typed
 * into the text box or chosen with a file dialog, and its parameters, and opens a help page.
 */
using EmailParserUI.ApiClient.Model.Actions;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows;


namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionRunExternalProgramPanel.xaml
    /// </summary>
    public partial class ActionRunExternalProgramPanel : EpItemSubPanel
    {
        public ActionRunExternalProgramPanel()
        {
            InitializeComponent();
        }

        private void button_browse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            // A path to a file that does not exist is still accepted; on cancel both the text box
            // and program_path are left unchanged.
            openFileDialog.CheckFileExists = false;
            openFileDialog.Title = "Select executable, select 'cancel' if no selection should be selected";

            if (openFileDialog.ShowDialog() == true)
            {
                // Both the visible text and the model property are written, so they agree right
                // after browsing.
                textbox_program_path.Text = openFileDialog.FileName;

                (DataContext as ActionRunExternalProgram).program_path = openFileDialog.FileName;
            }
        }

        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            var appLocation = Process.Start("https://bridatix.ee/en/enduserguide/Rakendused/Email/5.3.Actions/3.5.Käivitage_väline_programm");
        }
    }
}
