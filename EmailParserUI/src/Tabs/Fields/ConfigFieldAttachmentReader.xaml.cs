/*
 * Code-behind for the attachment reader settings panel: the markup holds the filename filter, PDF
 * and Excel range controls, and the only code here opens the configured multiple-step parsing
 * target.
 */
using static EmailParserUI.ApiClient.Proxy;
using System.Diagnostics;
using System.Windows;

namespace EmailParserUI.Tabs.Fields
{
   /// <summary>
   /// Interaction logic for ConfigFieldAttachmentReader.xaml
   /// </summary>
   public partial class ConfigFieldAttachmentReader : EpItemSubPanel
   {
      public ConfigFieldAttachmentReader()
      {
         InitializeComponent();
      }

      private void hyperlink_open_multiple_step_parsing_Click(object sender, RoutedEventArgs e)
      {
         Process.Start(EmailParserUISettings.RunMultipleStepParsing);
      }
   }
}
