/*
 * Hands a script's pick to the panel by writing the XPath into the panel's shared field, then
 * setting the panel's event.
 */
using Microsoft.Win32;
using System;

namespace EmailParserUI.Tabs.Sources {
  /// <summary>
  /// ComVisible exposes this class's public methods to COM, which script hosts use to call them.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public class ScriptManager {
    private PanelEmailViewer the_panel;

    public ScriptManager (PanelEmailViewer the_panel) {
      this.the_panel = the_panel;
    }

    public void SelectedHTMLElement (string html_tag_xpath) {
      try {
        // The XPath is stored before Set so that whatever the event wakes reads the new value.
        the_panel.selected_html_xpath = html_tag_xpath;
        bool set_return = the_panel.event_selected_html.Set ();
      }
      catch (Exception exception) {
        System.Windows.MessageBoxResult r = System.Windows.MessageBox.Show (exception.Message);
        return;
      }
    }
  }
}
