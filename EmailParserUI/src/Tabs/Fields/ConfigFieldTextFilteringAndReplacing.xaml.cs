/*
 * Code-behind for the text filtering and replacing panel, whose controls live entirely in the
 * markup; the code here only answers hyperlink clicks by handing values from EmailParserUISettings
 * to the shell.
 */
using static EmailParserUI.ApiClient.Proxy;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.Tabs.Fields
{
   /// <summary>
   /// Interaction logic for ConfigFieldTextFilteringAndReplacing.xaml
   /// </summary>
   public partial class ConfigFieldTextFilteringAndReplacing : EpItemSubPanel
   {
      public ConfigFieldTextFilteringAndReplacing()
      {
         InitializeComponent();
      }

      /// <summary>
      /// On .NET Framework, Process.Start with a single string uses shell execution, so a link or
      /// document opens in its default handler.
      /// </summary>
      private void hyperlink_more_information_Click(object sender, System.Windows.RoutedEventArgs e)
      {
         Process.Start(EmailParserUISettings.MoreInformationAboutTextFilteringAndReplacing);
      }

      private void hyperlink_professional_services_Click(object sender, System.Windows.RoutedEventArgs e)
      {
         Process.Start(EmailParserUISettings.GoToUiPathEmailParserFormPage);
      }

      private void hyperlink_what_is_a_regular_expression_Click(object sender, System.Windows.RoutedEventArgs e)
      {
      }
   }
}
