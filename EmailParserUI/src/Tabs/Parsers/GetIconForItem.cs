/*
 * The icon of a source in the parser's source list. The project ships no source icons, so every
 * source gets none; only the filter rows show an image, the shipped filter icon.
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
