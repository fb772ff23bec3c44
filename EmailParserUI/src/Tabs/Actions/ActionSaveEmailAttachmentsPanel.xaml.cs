/*
 * Edits an ActionAttachmentSaver: the folder, which attachments, the file name and what to do when the file exists.
 */
using EmailParserUI.ApiClient.Model.Actions;
using System.Windows;

namespace EmailParserUI.Tabs.Actions
{
    public partial class ActionSaveEmailAttachmentsPanel : EpItemSubPanel
    {
        public ActionSaveEmailAttachmentsPanel()
        {
            InitializeComponent();
        }

        private void button_browse_folder_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                (DataContext as ActionAttachmentSaver).save_email_attachments_to = dialog.SelectedPath;
            }
        }
    }
}
