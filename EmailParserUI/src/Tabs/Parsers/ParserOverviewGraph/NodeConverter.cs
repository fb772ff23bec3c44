/*
 * Reads a graph node for its XAML: its name (parameter "name"), or whether it is shown as a
 * field of the parser (parameter "normal") or as a default email field (parameter "default").
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace EmailParserUI.Tabs.Parsers.ParserOverviewGraph
{
    public class NodeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Node node)) return null;

            switch (parameter as string)
            {
                case "name":
                    return node.GetNodeName();
                case "normal":
                    return node.node_type == NodeType.NormalField ? Visibility.Visible : Visibility.Collapsed;
                default:
                    return node.node_type == NodeType.DefaultEmailField ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }
}
