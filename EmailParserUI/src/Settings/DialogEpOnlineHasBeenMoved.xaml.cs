/*
 * Notice window with a link to the product website, which opens in the browser, and an OK button
 * that closes it.
 */
using System.Diagnostics;
using System.Windows;

namespace EmailParserUI.Settings
{
    /// <summary>
    /// Interaction logic for DialogEpOnlineHasBeenMoved.xaml
    /// </summary>
    public partial class DialogEpOnlineHasBeenMoved : Window
    {
        public DialogEpOnlineHasBeenMoved()
        {
            InitializeComponent();
        }

        private void button_ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void web_link_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start hands the URL to the shell, which opens it in the default browser.
            var p = Process.Start("https://www.product.example");
        }
    }
}
