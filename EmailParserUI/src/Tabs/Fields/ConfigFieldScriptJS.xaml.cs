/*
 * Code-behind for a sub-panel holding a script editor control; the constructor only loads the
 * markup, which connects the editor field.
 */
using static EmailParserUI.ApiClient.Proxy;
using System.Windows;

namespace EmailParserUI.Tabs.Fields
{
   public partial class ConfigFieldScriptJS : EpItemSubPanel
   {
      public ConfigFieldScriptJS()
      {
         InitializeComponent();
      }


      private void Script_referenced_assemblies_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
      {
      }
   }
}
