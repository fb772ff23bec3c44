/*
 * The output tab's content: the backend's output, HTML gathered in order and shown in a browser
 * control, with the UI's own debug messages between them while UI debug mode is on. Messages may
 * come from any thread. A welcome grid covers the panel until the first message arrives or the tab
 * manager hides it, and an overlay menu button stands in for the tab strip's menu while no other
 * tab is open. A click on an email's link (targetid and email_uid) opens that email in its
 * source's tab; other links open outside.
 */
using EmailParserUI.Settings;
using System;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;

namespace EmailParserUI.Tabs
{
    public partial class OutputPanel : UserControl
    {
        private const int MAX_OUTPUT_LENGTH = 1000000;

        private readonly StringBuilder output_html = new StringBuilder();

        public bool is_automatic_scrolling_active = true;

        public OutputPanel()
        {
            InitializeComponent();
            menu_item_automatic_scrolling.IsChecked = is_automatic_scrolling_active;
        }

        /// <summary>
        /// Shown only while UI debug mode is on; the text is encoded, not taken as HTML.
        /// </summary>
        public void ShowDebugMessageFromClient(string message)
        {
            if (!Properties.Settings.Default.IsUIDebugModeEnabled) return;

            ShowHTMLMessage("<div style=\"color:gray\">" + WebUtility.HtmlEncode(message) + "</div>");
        }

        public void ShowHTMLMessage(string html)
        {
            Dispatcher.InvokeAsync(() =>
            {
                grid_welcome.Visibility = Visibility.Collapsed;
                output_html.Append(html);
                if (output_html.Length > MAX_OUTPUT_LENGTH)
                {
                    output_html.Remove(0, output_html.Length - MAX_OUTPUT_LENGTH);
                }
                Refresh();
            });
        }

        public void Clear()
        {
            Dispatcher.InvokeAsync(() =>
            {
                output_html.Clear();
                Refresh();
            });
        }

        private void Refresh()
        {
            string scroll = is_automatic_scrolling_active ? "<script>window.onload=function(){window.scrollTo(0,document.body.scrollHeight);};</script>" : "";
            try
            {
                webbrowser_output.NavigateToString("<!DOCTYPE html><html><head><meta charset=\"utf-8\">" + scroll + "</head><body style=\"font-family:Consolas,monospace;font-size:12px\">" + output_html + "</body></html>");
            }
            catch { }
        }

        private void webbrowser_output_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // NavigateToString shows the output itself with no address.
            if (e.Uri == null) return;
            e.Cancel = true;

            string link = WebUtility.HtmlDecode(e.Uri.OriginalString);
            Match email_link = Regex.Match(link, @"targetid=(\d+)&email_uid=([^&]*)");
            try
            {
                if (email_link.Success)
                {
                    (Window.GetWindow(this) as MainWindow)?.tab_manager.ShowEmail(int.Parse(email_link.Groups[1].Value), Uri.UnescapeDataString(email_link.Groups[2].Value));
                }
                else
                {
                    Process.Start(Uri.UnescapeDataString(e.Uri.IsAbsoluteUri && e.Uri.IsFile ? e.Uri.LocalPath : link));
                }
            }
            catch (Exception ex)
            {
                ShowDebugMessageFromClient(ex.Message);
            }
        }

        public void ShowOverlayMenuButton()
        {
            button_overlay_menu.Visibility = Visibility.Visible;
        }

        public void HideOverlayMenuButton()
        {
            button_overlay_menu.Visibility = Visibility.Collapsed;
        }

        private void button_overlay_menu_Click(object sender, RoutedEventArgs e)
        {
            button_overlay_menu.ContextMenu.PlacementTarget = button_overlay_menu;
            button_overlay_menu.ContextMenu.Placement = PlacementMode.Bottom;
            button_overlay_menu.ContextMenu.IsOpen = true;
        }

        private void menu_item_clear_output_Click(object sender, RoutedEventArgs e)
        {
            Clear();
        }

        private void menu_item_show_full_log_file_Click(object sender, RoutedEventArgs e)
        {
            new DialogDownloadLogFile { Owner = Window.GetWindow(this) }.ShowDialog();
        }

        private void menu_item_automatic_scrolling_Checked(object sender, RoutedEventArgs e)
        {
            is_automatic_scrolling_active = true;
        }

        private void menu_item_automatic_scrolling_Unchecked(object sender, RoutedEventArgs e)
        {
            is_automatic_scrolling_active = false;
        }
    }
}
