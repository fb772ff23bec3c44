/*
 * Drives a registration dialog that either checks a licence key or saves online-account
 * credentials, depending on the configured run mode. On load it picks the licence tab or the
 * account tab by run mode and, outside cloud mode, shows the day count returned by the licence
 * wrapper. The OK handler branches on whether a key was typed. A typed key is validated and leads
 * to a message, a follow-up dialog or closing, while an empty key leads to saving changed
 * credentials. Other handlers open web pages or close the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Management;
using System.Windows.Threading;
using Microsoft.Win32;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using System.Xaml;
using Exception = System.Exception;
using EmailParserUI.Backend;

namespace EmailParserUI.Dialogs
{
    /// <summary>
    /// Interaction logic for RegisterDialog.xaml
    /// </summary>
    public partial class RegisterDialog : Window
    {
        #region code-behind

        public RegisterDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Any exception inside the try is caught and dropped, so the dialog still opens with
        /// whatever tab and text were set before the exception.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Properties.Settings.Default.RunMode != (int)MainWindow.run_modes.RunMode.cloud)// not cloud mode
                {
                    tabControl.SelectedIndex = 0; // license tab

                    var li = Wrapper.GetLicenseStatus();
                    var license_status = li.Item1;
                    var dunno = li.Item3;
                    var str_status = li.Item2;

                    // The third tuple item is the figure shown as days; for example, a value of 12
                    // gives "Your license status: 12 days remaining.".
                    textblock_license_status.Text = "Your license status: " + dunno + " days remaining.";

                }
                else
                {
                    tabControl.SelectedIndex = 1;// online account tab
                }
            }
            catch
            {
            }
        }

        #region ok/cancel buttons

        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A key made only of spaces trims to length zero, so it takes the account branch
                // rather than being validated.
                if (license_key_textbox.Text.Trim().Length > 0)
                {
                    // In cloud mode a typed key is never validated; the user only gets a message
                    // and the dialog stays open.
                    if (Properties.Settings.Default.RunMode == (int)MainWindow.run_modes.RunMode.cloud)
                    {
                        MessageBox.Show("Purchasing a new license key is only allowed in Local Only mode.\r\nPlease change your RunMode in the Settings, if you want to buy a new license key.");
                    }
                    else
                    {
                        var val = Wrapper.ValidateLicenseKey(license_key_textbox.Text);

                        var r = val.Item1;
                        var from = val.Item2;
                        var to = val.Item3;

                        switch (r)
                        {
                            case LicenseLicenseCodeValidationResult.valid:
                                {
                                    MessageBox.Show("Registration was successful, thank you very much!" + Environment.NewLine + "You can restart the evaluation period at any time.");

                                    Close();
                                }
                                break;
                            // The dialog is closed before the follow-up dialog is shown, so the
                            // new dialog takes this dialog's owner as its own owner instead of the
                            // closing window.
                            case LicenseLicenseCodeValidationResult.valid_but_expired:
                                {
                                    var d = new LicenseUpdateInfoDialog(to, from);
                                    Close();
                                    d.Owner = this.Owner;
                                    d.ShowDialog();
                                }
                                break;
                            // An invalid key only shows a message and leaves the dialog open, so
                            // the user can correct the text; results not matched by any case do
                            // nothing.
                            case LicenseLicenseCodeValidationResult.invalid:
                                {
                                    MessageBox.Show("The license key is invalid.");
                                }
                                break;
                        }
                    }
                }
                else// online account mode
                {
                    // Settings are written only when the panel reports a change; otherwise the
                    // dialog just closes and the stored credentials stay as they were.
                    if (panel_online_account.has_the_user_changed_the_username_or_password == true)
                    {
                        Properties.Settings.Default.CloudUser = panel_online_account.email_or_username.Text;
                        Properties.Settings.Default.CloudPass = panel_online_account.password.Password;
                        // Save persists the new user name and password so they survive a restart,
                        // and it runs before any reconnection is requested.
                        Properties.Settings.Default.Save();

                        // trigger connection to server after username/password has been changed
                        if (Properties.Settings.Default.RunMode == (int)MainWindow.run_modes.RunMode.cloud)
                        {
                            Application.Current.Windows.OfType<MainWindow>().First().force_backend_reconnection.Set();
                        }

                        this.Close();
                    }
                    else
                    {
                        this.Close();
                    }
                }
            }
            catch
            {
            }
        }

        private void button_buy_license_key_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start given a web address opens it with the system's default handler for web
            // links.
            Process.Start("http://emailparser.velvirix.org/store/");
        }

        private void hyperlink_click_purchasing_frequently_asked_questions_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("http://emailparser.velvirix.org/purchasing-faq/");
        }

        private void button_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        #endregion


        #region trivial controls code
        private void license_key_textbox_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void hyperlink_click_what_is_email_parser_online_Click(object sender, RoutedEventArgs e)
        {
            Process b = Process.Start("http://emailparser.velvirix.org/email-parser-online-or-cloud/");
        }
        #endregion

        #endregion
    }
}
