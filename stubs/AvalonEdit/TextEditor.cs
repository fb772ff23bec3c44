/*
 * Stand-in for the AvalonEdit text editor, which no registry serves. It holds only what the UI
 * uses: a plain code editor for script text, built on the WPF text box, that takes several lines
 * and tabs, shows a fixed-width font and scrolls. It colours no syntax.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ICSharpCode.AvalonEdit
{
    public class TextEditor : TextBox
    {
        public TextEditor()
        {
            AcceptsReturn = true;
            AcceptsTab = true;
            TextWrapping = TextWrapping.NoWrap;
            FontFamily = new FontFamily("Consolas, Courier New, monospace");
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
    }
}
