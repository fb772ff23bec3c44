/*
 * Builds the settings panel for a regular-expression field and gives the embedded quick-examples
 * control its list of samples at construction. When the user clicks a sample, the click handler
 * first checks that both the panel's bound item and the sample are FieldRegExp objects. It then
 * stores one clone of the bound field with the control, so the pre-sample state can be restored.
 * Finally it copies the sample's pattern, optional name, flags and test text onto the bound field
 * in place. The three hyperlink handlers open help pages through the shell.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace EmailParserUI.Tabs.Fields
{
    /// <summary>
    /// Interaction logic for ConfigFieldRegularExpressionMatch.xaml
    /// </summary>
    public partial class ConfigFieldRegularExpressionMatch : EpItemSubPanel
    {
        /// <summary>
        /// Each entry pairs a name and description shown to the user with a FieldRegExp whose
        /// settings get copied onto the bound field. Entries that leave a property unset still
        /// carry its default value, and that default is what gets copied.
        /// </summary>
        public List<QuickExamples.ExampleInfo> examples = new List<QuickExamples.ExampleInfo>()
        {
            new QuickExamples.ExampleInfo()
            {
                // The test text holds a dotted address in a header line as well as in the body, so
                // this pattern has more than one place to match.
                name = "IP Address",
                description = "Find any occurance of an IP address inside of the email",
                item = new ApiClient.Model.Fields.FieldRegExp()
                {
                    expression = @"[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}",
                    test_input_text = "To:Tech <help@support.example>\nFrom: EpTestAccount Admin <ep_test_account.admin@testtenant.example>\nSubject: Email Parser test email for RegEx\nDate: Tue, 27 Nov 2018 11:32:35 -0500\nMessage-ID: <49dbd321-a40d-ade7-a6a1-0f32f01d980b@testtenant.example>\nMessage-ID-Ex: 5L01JLR86U67F.1IRWU6F66GCI7@203.0.113.8\nContent-Type: text/plain;delsp=yes;format=flowed charset=utf-8\nContent-Transfer-Encoding: 7bit\n\nThis is the test email for the regular expression module testing.\nIP Address: 203.0.113.155"
                }                
            },
            new QuickExamples.ExampleInfo()
            {
                name = "IP Address (capture name)",
                description = "Find any occurance of an IP address inside of the email and place the found IP address inside of the 'FindIPAddress' result field.",
                item = new ApiClient.Model.Fields.FieldRegExp()
                {
                    name = "FindIPAddress",
                    expression = @"(?<FindIPAddress>[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3})",
                    test_input_text = "To:Tech <help@support.example>\nFrom: EpTestAccount Admin <ep_test_account.admin@testtenant.example>\nSubject: Email Parser test email for RegEx\nDate: Tue, 27 Nov 2018 11:32:35 -0500\nMessage-ID: <49dbd321-a40d-ade7-a6a1-0f32f01d980b@testtenant.example>\nMessage-ID-Ex: 5L01JLR86U67F.1IRWU6F66GCI7@203.0.113.8\nContent-Type: text/plain;delsp=yes;format=flowed charset=utf-8\nContent-Transfer-Encoding: 7bit\n\nThis is the test email for the regular expression module testing.\nIP Address: 203.0.113.155"
                }                
            },
            new QuickExamples.ExampleInfo()
            {
                name = "Multiple finds of data",
                description = "[MULTIPLE] When a regular expression is hooked up to a field with multiple result and the regular expression is met in more places than the result has room to capture. It will iterate those results and capture all to one result. [MULTIPLE]",
                item = new ApiClient.Model.Fields.FieldRegExp()
                {
                    expression = @"(.*)Level ([a-zA-Z0-9]*)(.*)$",
                    test_input_text = "Jun  2 11:02:52 sm99.logs.example RSBAC pass [notice]: ResourceID=PF_INET+19232, RequestedAccessType=download, RequestingUser=guest, RequestingProcess=winscp---1500, Decision=Permit, Level -1\nJun  2 11:02:52 sm99.logs.example RSBAC pass [notice]: ResourceID=PF_INET+19232, RequestedAccessType=send, RequestingUser=guest, RequestingProcess=winscp---1500, Decision=Permit, Level 3"
                }
            },
            new QuickExamples.ExampleInfo()
            {
                name = "Multiple value find",
                description = "[MULTIPLE] Finds all occurences (on each line) of the regular expression. Ignore multiple matches has to be turned on for this to work [MULTIPLE]",
                item = new ApiClient.Model.Fields.FieldRegExp()
                {
                    name = "all_ips",
                    expression = @"(\d+\.\d+\.\d+\.\d+)+",
                    test_input_text = @"Subject: Top news
From: Newzy <newz@news.example>
To: <reader@mail.example>
Date: Fri, 8 May 2009 14:45:26 +0200
Message-ID: <SDF2314RSDF@mail.example>
MIME-Version: 1.0
Content-Type: text/plain; charset=""ISO-8859-1""
Content-Transfer-Encoding: quoted-printable

News, news at 203.0.113.4 for you.
Can I interest you in achieving 3000 OTP in c++ by next week?
Don't delay, carpe diem at 203.0.113.8.",
                    has_multiple_values = true
                }
            }
        };
        /// <summary>
        /// InitializeComponent has to run first, because quick_examples_control is created from the
        /// markup and is null until then.
        /// </summary>
        public ConfigFieldRegularExpressionMatch()
        {
            InitializeComponent();
            // The control binds its list to this collection and reports the chosen entry back
            // through its ExampleClicked event, which the handler below receives.
            quick_examples_control.DataContext = examples;
        }

        private void hyperlink_more_information_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start with a web address hands it to the shell, which opens it in the
            // default browser. The other two hyperlink handlers work the same way.
            System.Diagnostics.Process.Start("https://www.codeproject.com/Articles/9525/An-Introduction-to-Regular-Expressions");
        }

        private void hyperlink_professional_services_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor.example");
        }

        private void hyperlink_field_multiple_times_Click(object sender, RoutedEventArgs e)
        {
            var x = System.Diagnostics.Process.Start("https://admin.vendor.example/documentation/email_parser/#configuring-email-parser");
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only example_clicked is used here; associated_items is ignored.
        /// </summary>
        private void quick_examples_control_ExampleClicked(ApiClient.Model.Item example_clicked, List<ApiClient.Model.Item> associated_items)
        {
            // Returns silently when either object is not a FieldRegExp, for example while the
            // panel's DataContext is still null. The snapshot below is saved only while
            // GetOriginalSettings returns null, so repeated clicks keep the state from before the
            // first sample was applied.
            if (!(this.DataContext is ApiClient.Model.Fields.FieldRegExp) || !(example_clicked is ApiClient.Model.Fields.FieldRegExp)) return;

            // Save the original settings so the user can get back to the original settings on discard.
            if(quick_examples_control.GetOriginalSettings() == null)
                quick_examples_control.SaveOriginalSettings(LeftPanelMainArrows.ObjectCloner.CloneItem(this.DataContext as ApiClient.Model.Fields.FieldRegExp), null);

            // Now that we have the original settings, override their settings.
            var field_reg_exp_to_modify = this.DataContext as ApiClient.Model.Fields.FieldRegExp;
            // This cast cannot give null, because the guard above has already proved the type.
            var example_field_reg_exp = (example_clicked as ApiClient.Model.Fields.FieldRegExp);

            // Overwrite all settings.
            field_reg_exp_to_modify.expression = example_field_reg_exp.expression;
            // The name is copied only when the sample has a non-blank one. For example, "IP
            // Address" leaves the field's own name unchanged, while "IP Address (capture name)"
            // renames it to FindIPAddress, matching its named group.
            if (!string.IsNullOrWhiteSpace(example_field_reg_exp.name))
                field_reg_exp_to_modify.name = example_field_reg_exp.name;

            // These flags are copied without any condition. A sample that never sets one therefore
            // resets that flag on the field to the sample's default value, for example
            // has_multiple_values for the first three samples.
            field_reg_exp_to_modify.remove_empty_lines = example_field_reg_exp.remove_empty_lines;
            field_reg_exp_to_modify.remove_line_breaks_from_input = example_field_reg_exp.remove_line_breaks_from_input;
            field_reg_exp_to_modify.has_multiple_values = example_field_reg_exp.has_multiple_values;
            field_reg_exp_to_modify.ignore_case = example_field_reg_exp.ignore_case;
            // Replacing the test text lets the user run the applied pattern straight away against
            // the sample message it was written for.
            field_reg_exp_to_modify.test_input_text = example_field_reg_exp.test_input_text;
        }
    }
}
