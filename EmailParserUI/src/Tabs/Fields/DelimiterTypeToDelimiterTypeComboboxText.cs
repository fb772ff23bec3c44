/*
 * Maps a delimiter type to the Tag of its entry in the "starts after" and "continues until" combo
 * boxes (the type's name) and back.
 */
using EmailParserUI.ApiClient.Model.Fields;
using System;
using System.Globalization;
using System.Windows.Data;

namespace EmailParserUI.Tabs.Fields
{
    public class DelimiterTypeToDelimiterTypeComboboxText : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Enum.Parse(typeof(FieldStartsWithContinuesUntil.DelimiterType), value as string);
        }
    }
}
