/*
 * Stores the element path reported by page script on the panel, then signals the panel's event,
 * and shows any exception in a message box instead of passing it back to the script.
 */
using System;
using System.Windows;

namespace EmailParserUI.Tabs
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ScriptManager
    {
        PanelEmailViewer the_panel;

        public ScriptManager(PanelEmailViewer the_panel)
        {
            this.the_panel = the_panel;
        }

        public void SelectedHTMLElement(string html_tag_xpath)
        {
            try
            {
                // The path is assigned before Set so that code woken by the event reads the new
                // value.
                the_panel.selected_html_xpath = html_tag_xpath;
                var result = the_panel.event_selected_html.Set();
            }
            catch (Exception e)
            {
                MessageBoxResult r = MessageBox.Show(e.Message);
            }
            return;
        }
    }
}
