/*
 * Lets the user pick a local folder of saved messages for a file system folder source, and keeps
 * the bound source object in step with it. The browse button writes the chosen path into the text
 * box and into the source's folder path. Each change to the text box then renames the source after
 * the last folder in the path. Two links open help pages in the default browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using EmailParserUI.ApiClient;
using EmailParserUI.ApiClient.Model;
using EmailParserUI.ApiClient.Model.Sources;
namespace EmailParserUI.Tabs.Sources {
    /// <summary>
    /// Used to configure source folder to extract email messages from
    /// </summary>
    public partial class ConfigSourceFolder : EpItemSubPanel {

        #region Constructor

        public ConfigSourceFolder() {
            InitializeComponent();
        }

        #endregion

        #region Closing events

        /// <summary>
        /// This lifecycle event occurs right before the containing VIEW is chosen to be CLOSED.
        /// Define close/unload behavior for all owned resources and controls to allow for graceful termination.
        /// </summary>
        public override void Closing() {
            // Base closing runs first, and then the embedded status indicator panel is closed as
            // well.
            base.Closing();
            this.panel_email_source_status_indicator.Closing();
        }

        #endregion
        
        #region Events

        private void button_browse_folder_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            var result = dialog.ShowDialog();
            
            // Only an OK result changes anything, so a cancelled dialog leaves the path and the
            // source as they were. Setting Text also raises textbox_path_TextChanged, which
            // renames the source.
            if (result == System.Windows.Forms.DialogResult.OK) {
                textbox_path.Text = dialog.SelectedPath;
                // Moves the caret to just after the last character of the new path.
                textbox_path.SelectionStart = textbox_path.Text.Length;
                (this.DataContext as EmailParserUI.ApiClient.Model.Sources.SourceFileSystemFolder).folder_path = dialog.SelectedPath;
            }
            
        }

        private void hyperlink_how_to_copy_emails_to_folder_click(object sender, System.Windows.RoutedEventArgs e) {
            var process_result = System.Diagnostics.Process.Start("https://www.emailparser.com/forgot-name-and-email-address");
        }

        private void textbox_path_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            // Ignores text changes raised before the panel is loaded, so text set while it is
            // being built does not rename the source.
            if (this.IsLoaded == false) {
                return;
            }

            // Names the source after the last folder in the path. For example, "C:\Mail\Invoices\"
            // is trimmed to "C:\Mail\Invoices", and GetFileName gives "Invoices". If anything
            // throws, such as GetFileName on characters not allowed in a path, the name stays
            // unchanged.
            try {
                (this.DataContext as EmailParserUI.ApiClient.Model.Sources.Source).name = System.IO.Path.GetFileName(textbox_path.Text.Trim('\\'));
            }
            catch {

            }

        }

        private void Hyperlink_how_to_parse_attached_files_Click(object sender, RoutedEventArgs e) {
            var process_result = System.Diagnostics.Process.Start("https://www.emailparser.com/parsing-attached-files");
        }

        #endregion
    }
}
