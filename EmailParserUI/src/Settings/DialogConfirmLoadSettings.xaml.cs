/*
 * Asks whether to replace the current settings with those from a file, showing the file's name and
 * creation time. The caller reads dialog_result after the dialog closes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace EmailParserUI.Settings
{
    /// <summary>
    /// Interaction logic for DialogConfirmLoadSettings.xaml
    /// </summary>
    public partial class DialogConfirmLoadSettings : Window
    {
        /// <summary>
        /// Defaults to Cancel, so closing the window without pressing either button counts as
        /// Cancel.
        /// </summary>
        public DialogConfirmLoadSettingsResult dialog_result = DialogConfirmLoadSettingsResult.Cancel;

        public enum DialogConfirmLoadSettingsResult
        {
            Replace,
            Cancel
        }

        public DialogConfirmLoadSettings()
        {
            InitializeComponent();
        }


        public DialogConfirmLoadSettings(string settings_file_path)
        {
            InitializeComponent();

            try
            {
                // A missing file leaves both text blocks empty, and any exception while reading
                // the file's details is swallowed the same way.
                if (File.Exists(settings_file_path))
                {
                    DateTime file_creation_date = File.GetCreationTime(settings_file_path);

                    textblock_filename.Text = System.IO.Path.GetFileName(settings_file_path);
                    // The date and time use the current culture's long-date and short-time
                    // formats.
                    textblock_creation_date.Text = "Created at" + file_creation_date.ToLongDateString() + "à" + file_creation_date.ToShortTimeString();
                }
            }
            catch
            { }
        }

        private void button_replace_Click(object sender, RoutedEventArgs e)
        {
            dialog_result = DialogConfirmLoadSettingsResult.Replace;
            Close();
        }

        private void button_cancel_Click(object sender, RoutedEventArgs e)
        {
            dialog_result = DialogConfirmLoadSettingsResult.Cancel;
            Close();
        }
    }
}
