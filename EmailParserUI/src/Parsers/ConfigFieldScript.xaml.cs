/*
 * Keeps an AvalonEdit editor and a FieldScript data context in step both ways. When the data
 * context arrives, the editor is filled from the object's script, or from a bundled sample when
 * that script is empty. Every later edit in the editor is written back to the script and reported
 * through FieldChangedHandler. A button opens a modal dialog over the object's referenced
 * assemblies, and hyperlinks open help, SDK and pricing pages.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using EmailParserUI.Backend;

namespace EmailParserUI.Parsers
{
    /// <summary>
    /// Interaction logic for ConfigFieldScript.xaml
    /// </summary>
    public partial class ConfigFieldScript : CommonControls.EpItemSubPanel
    {
        public ConfigFieldScript()
        {
            InitializeComponent();
        }

        private void avalonedit_script_code_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                if (this.DataContext is EmailParserUI.Backend.FieldScript)
                {
                    FieldScript t = this.DataContext as FieldScript;

                    // load sample text if no script loaded
                    if (t.script == null || t.script.Trim().Length == 0)
                    {
                        // A null, empty or whitespace-only script such as "  " gets the sample.
                        // Setting Text raises TextChanged, so the sample is also saved into
                        // t.script and reported as a change.
                        avalonedit_script_code.Text = EmailParserUI.Properties.Resources.SampleScriptParser;
                    }
                    else
                    {
                        avalonedit_script_code.Text = t.script;
                    }
                    
                }
            }
        }

        

        private void hyperlink_professional_services_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://productsite.example/pricing.aspx");
        }

        private void hyperlink_more_information_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://help.productsite.example/123-what-values-and-methods-are-available-to-c-parser-scripts");
        }

        private void hyperlink_sdk_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://productsite.example/sdk.aspx");
        }

        private void button_manage_script_references_Click(object sender, RoutedEventArgs e)
        {
            EmailParserUI.Dialogs.ManageScriptReferences wd
                = new Dialogs.ManageScriptReferences();

            // Owning window keeps the modal dialog in front of the window that holds this panel.
            wd.Owner = Window.GetWindow(this);

            wd.DataContext = (this.DataContext as FieldScript).referenced_assemblies;

            wd.ShowDialog();

            // ShowDialog blocks until the dialog closes, so the change is reported only
            // afterwards, whether or not the user altered anything.
            this.FieldChangedHandler(sender, e);
        }

        private void avalonedit_script_code_TextChanged(object sender, EventArgs e)
        {
            if (this.DataContext != null)
            {
                if (this.DataContext is EmailParserUI.Backend.FieldScript)
                {
                    // save the script back on their datacontext
                    (this.DataContext as FieldScript).script = ((ICSharpCode.AvalonEdit.TextEditor) sender).Text;
                }
            }

            this.FieldChangedHandler(sender, e);
        }

    }
}
