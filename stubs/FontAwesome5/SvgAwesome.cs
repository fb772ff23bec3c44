/*
 * Stand-in for the FontAwesome5 WPF icon library, which no registry serves. It holds only the
 * types and members the UI uses: the icon names and an icon element that draws a plain Unicode
 * symbol for its icon, scaled to its size, and keeps turning while Spin is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.fontawesome.com/icons/", "FontAwesome5")]

namespace FontAwesome5
{
    /// <summary>
    /// This stub names only fifteen icons, while the library's enum names every Font Awesome 5
    /// icon, so other names fail to parse here.
    /// </summary>
    public enum EFontAwesomeIcon
    {
        None,
        Solid_Spinner,
        Solid_Check,
        Solid_Bars,
        Solid_ChevronRight,
        Solid_ChevronLeft,
        Solid_Circle,
        Solid_ExclamationTriangle,
        Solid_Sync,
        Solid_Paperclip,
        Solid_Filter,
        Solid_Code,
        Solid_Tags,
        Solid_Scroll,
        Solid_ExternalLinkAlt
    }

    public class SvgAwesome : FrameworkElement
    {
        private const double default_side = 16;

        private static readonly Dictionary<EFontAwesomeIcon, string> symbols = new Dictionary<EFontAwesomeIcon, string>
        {
            { EFontAwesomeIcon.None, "" },
            { EFontAwesomeIcon.Solid_Spinner, "\u25CC" },
            { EFontAwesomeIcon.Solid_Check, "\u2713" },
            { EFontAwesomeIcon.Solid_Bars, "\u2630" },
            { EFontAwesomeIcon.Solid_ChevronRight, "\u203A" },
            { EFontAwesomeIcon.Solid_ChevronLeft, "\u2039" },
            { EFontAwesomeIcon.Solid_Circle, "\u25CF" },
            { EFontAwesomeIcon.Solid_ExclamationTriangle, "\u26A0" },
            { EFontAwesomeIcon.Solid_Sync, "\u21BB" },
            { EFontAwesomeIcon.Solid_Paperclip, "\u2398" },
            { EFontAwesomeIcon.Solid_Filter, "\u29E9" },
            { EFontAwesomeIcon.Solid_Code, "</>" },
            { EFontAwesomeIcon.Solid_Tags, "\u2302" },
            { EFontAwesomeIcon.Solid_Scroll, "\u2261" },
            { EFontAwesomeIcon.Solid_ExternalLinkAlt, "\u2197" }
        };

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
            nameof(Icon), typeof(EFontAwesomeIcon), typeof(SvgAwesome),
            new FrameworkPropertyMetadata(EFontAwesomeIcon.None, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty SpinProperty = DependencyProperty.Register(
            nameof(Spin), typeof(bool), typeof(SvgAwesome),
            new PropertyMetadata(false, (d, e) => ((SvgAwesome)d).UpdateSpin()));

        public EFontAwesomeIcon Icon
        {
            get { return (EFontAwesomeIcon)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public bool Spin
        {
            get { return (bool)GetValue(SpinProperty); }
            set { SetValue(SpinProperty, value); }
        }

        public SvgAwesome()
        {
            RenderTransformOrigin = new Point(0.5, 0.5);
        }

        private void UpdateSpin()
        {
            var rotation = new RotateTransform();
            RenderTransform = rotation;
            if (Spin)
            {
                var turn = new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever };
                rotation.BeginAnimation(RotateTransform.AngleProperty, turn);
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            double side = Math.Min(availableSize.Width, availableSize.Height);
            if (double.IsInfinity(side))
            {
                side = default_side;
            }
            return new Size(side, side);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double side = Math.Min(RenderSize.Width, RenderSize.Height);
            if (side <= 0)
            {
                return;
            }
            // Draws a Unicode character from Segoe UI Symbol at 0.8 of the side, where the library
            // draws the icon's own vector shape.
            var text = new FormattedText(symbols[Icon], CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI Symbol"), side * 0.8, SystemColors.ControlTextBrush,
                VisualTreeHelper.GetDpi(this).PixelsPerDip);
            drawingContext.DrawText(text, new Point((RenderSize.Width - text.Width) / 2, (RenderSize.Height - text.Height) / 2));
        }
    }
}
