/*
 * An entry of the "capture text from" list of the field tab: the name shown, the field name the
 * field stores, and the group it is listed under.
 */
namespace EmailParserUI.Tabs.Fields
{
    public class ComboboxGetFieldsFromItem
    {
        public string displayed_name { get; set; }
        public string actual_field_name { get; set; }
        public string category { get; set; }
    }
}
