/*
 * The email viewer's read-only box for one field value: shows the text and can select a range of
 * it given as line (1-based) and column (0-based), as the HTML parser reports an element's position.
 */
using System.Windows.Controls;

namespace EmailParserUI.Tabs
{
    public partial class AdvancedTextEdit : UserControl
    {
        public AdvancedTextEdit()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => TextEditor.Text;
            set => TextEditor.Text = value ?? "";
        }

        public void SelectTextRange(int line, int column, int length)
        {
            int line_start = TextEditor.GetCharacterIndexFromLineIndex(line - 1);
            if (line_start < 0) return;

            TextEditor.Focus();
            TextEditor.Select(line_start + column, length);
            TextEditor.ScrollToLine(line - 1);
        }
    }
}
