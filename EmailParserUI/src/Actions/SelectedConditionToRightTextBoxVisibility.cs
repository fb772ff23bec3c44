/*
 * Maps a bifurcator condition to a text box's visibility: only ContainsAnything hides it, while
 * null, other conditions or other types leave it visible.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace EmailParserUI.Actions
{
    public class SelectedConditionToRightTextBoxVisibility : System.Windows.Data.IValueConverter
    {
        public System.Object Convert(System.Object value, System.Type targetType, System.Object parameter,
                                     System.Globalization.CultureInfo culture)
        {
            // Any exception while testing the value also yields Visible.
            try
            {
                if(value != null)
                    if (value is EmailParserUI.Backend.ActionBifurcator.BifurcatorCondition &&
                        (EmailParserUI.Backend.ActionBifurcator.BifurcatorCondition)value == Backend.ActionBifurcator.BifurcatorCondition.ContainsAnything)
                        return Visibility.Collapsed;

                return Visibility.Visible;
            }
            catch { return Visibility.Visible; }
        }

        public System.Object ConvertBack(System.Object value, System.Type targetType, System.Object parameter,
                                         System.Globalization.CultureInfo culture)
        {
            // Converting back is unsupported, so this suits one-way bindings only.
            throw new System.NotSupportedException();
        }
    }
}
