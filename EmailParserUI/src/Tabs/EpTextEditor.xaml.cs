/*
 * The code and body editor of the script, e-mail and filter panels: a multi-line text box with a
 * fixed-width font. Text is a dependency property, bound two-way by default.
 */
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.Tabs
{
    public partial class EpTextEditor : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(EpTextEditor),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
            {
                var editor = d as EpTextEditor;
                if (editor.textbox_code.Text != (string)e.NewValue) editor.textbox_code.Text = (string)e.NewValue ?? "";
            }));

        public EpTextEditor()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        private void textbox_code_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Text != textbox_code.Text) Text = textbox_code.Text;
        }
    }
}
