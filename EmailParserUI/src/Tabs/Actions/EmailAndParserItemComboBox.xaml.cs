/*
 * User control with an empty grid and only the generated initialization; it adds no behaviour
 * beyond a plain UserControl.
 */
using System.Windows.Controls;

namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for EmailAndParserItemComboBox.xaml
    /// </summary>
    public partial class EmailAndParserItemComboBox : UserControl
    {
        public EmailAndParserItemComboBox()
        {
            InitializeComponent();
        }
    }
}
