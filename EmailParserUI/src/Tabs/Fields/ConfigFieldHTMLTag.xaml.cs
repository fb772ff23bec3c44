/*
 * Edits a FieldHTMLTag: how the tag is found (CSS selector, XPath or tag properties) and what of it
 * is captured. An edited row of CSS properties hands the field a new list, so the field's property
 * changes and the store saves it.
 */
using EmailParserUI.ApiClient.Model.Fields;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace EmailParserUI.Tabs.Fields
{
    public partial class ConfigFieldHTMLTag : EpItemSubPanel
    {
        public ConfigFieldHTMLTag()
        {
            InitializeComponent();
        }

        private void datagrid_css_properties_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            Dispatcher.InvokeAsync(() =>
            {
                if (DataContext is FieldHTMLTag field && field.css_property_name_values != null)
                {
                    field.css_property_name_values = new ObservableCollection<FieldHTMLTag.NameValueTuple>(field.css_property_name_values);
                }
            });
        }
    }
}
