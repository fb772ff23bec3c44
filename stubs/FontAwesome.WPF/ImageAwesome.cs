/*
 * Stand-in for the FontAwesome.WPF icon library, which no registry serves. It holds only the
 * types and members the UI uses, and hands the drawing to the FontAwesome5 stand-in's element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using FontAwesome5;

[assembly: XmlnsDefinition("http://schemas.fontawesome.io/icons/", "FontAwesome.WPF")]

namespace FontAwesome.WPF
{
    public enum FontAwesomeIcon
    {
        None,
        Spinner
    }

    public class ImageAwesome : Decorator
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            nameof(Icon), typeof(FontAwesomeIcon), typeof(ImageAwesome),
            new PropertyMetadata(FontAwesomeIcon.None, (d, e) => ((ImageAwesome)d).UpdateIcon()));

        public FontAwesomeIcon Icon
        {
            get { return (FontAwesomeIcon)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public ImageAwesome()
        {
            Child = new SvgAwesome();
        }

        private void UpdateIcon()
        {
            ((SvgAwesome)Child).Icon = Icon == FontAwesomeIcon.None
                ? EFontAwesomeIcon.None
                : (EFontAwesomeIcon)Enum.Parse(typeof(EFontAwesomeIcon), "Solid_" + Icon);
        }
    }
}
