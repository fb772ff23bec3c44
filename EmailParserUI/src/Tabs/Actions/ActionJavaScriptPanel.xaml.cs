/*
 * Two panels for script-running actions, each holding only a "More information" link. Clicking the
 * link passes a help-page address to Process.Start, which on .NET Framework opens it with the
 * default handler, normally the browser. The constructors only load the XAML layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using HWND = System.IntPtr;
using WPF = System.Windows.Controls;
using PROC = System.Diagnostics.Process;
using System.Diagnostics;
using EA = EmailParserUI.ApiClient.Model.Actions;
using EmailParserUI.Tabs.Fields;
using EmailParserUI.ApiClient.Model.Fields;
using EmailParserUI.Utils;
using ET = System.Exception;
using D = System.Drawing;
using System.CodeDom.Compiler;
using E = EmailParserUI.ApiClient.Model.Actions;
using F = EmailParserUI.ApiClient.Model.Fields;

namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionJavaScript.xaml
    /// </summary>
    public partial class ActionJavaScriptPanel : EpItemSubPanel
    {
        public ActionJavaScriptPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the help page in the default handler; the returned process is not used.
        /// </summary>
        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            PROC.Start(WEBSITE_LINKS.API_REFERENCE_EXAMPLE_RUN_JAVASCRIPT);
        }

    }

    /// <summary>
    /// Interaction logic for ActionPowerShell.xaml
    /// </summary>
    public partial class ActionPowerShellPanel : EpItemSubPanel
    {
        public ActionPowerShellPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Uses the same link constant as the JavaScript panel.
        /// </summary>
        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            PROC.Start(WEBSITE_LINKS.API_REFERENCE_EXAMPLE_RUN_JAVASCRIPT);
        }
    }
}
