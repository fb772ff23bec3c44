/*
 * Declares a user control whose constructor only loads its XAML layout, which holds nothing but an
 * empty Grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace EmailParserUI.EmailSources.EmailFilters
{
    /// <summary>
    /// Interaction logic for AdditionalFilterConditionComboBox.xaml
    /// </summary>
    public partial class AdditionalFilterConditionComboBox : UserControl
    {
        public AdditionalFilterConditionComboBox()
        {
            InitializeComponent();
        }
    }
}
