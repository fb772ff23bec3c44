/*
 * The icon of an item in the parser's source list. The project ships no icon images, so every
 * item gets none and the list shows the names alone.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace EmailParserUI.Tabs.Parsers
{
    public class GetIconForItem : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }
}
