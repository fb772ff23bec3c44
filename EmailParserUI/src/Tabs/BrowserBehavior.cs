/*
 * Attached Html property that loads its string into a WebBrowser with NavigateToString whenever
 * the value changes, so HTML can be bound from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.Tabs
{
    public class BrowserBehavior
    {
        public static readonly DependencyProperty HtmlProperty =
            DependencyProperty.RegisterAttached(
                "Html",
                typeof(string),
                typeof(BrowserBehavior),
                new FrameworkPropertyMetadata(OnHtmlChanged));

        /// <summary>
        /// Limits designer listing of the property to WebBrowser elements.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetHtml(WebBrowser d)
        {
            return (string)d.GetValue(HtmlProperty);
        }

        public static void SetHtml(WebBrowser d, string value)
        {
            d.SetValue(HtmlProperty, value);
        }

        private static void OnHtmlChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser wb = dependencyObject as WebBrowser;
            try
            {
                if (wb != null)
                {
                    wb.NavigateToString(e.NewValue as string);
                }
            }
            catch { }
        }
    }
}
