/*
 * Edits the assemblies that a filter's C# script references; the filter is the DataContext. Each
 * change hands the filter a new list, so its property changes and the store saves it.
 */
using EmailParserUI.ApiClient.Model.Filters;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace EmailParserUI.Tabs
{
    public partial class ManageScriptReferences : Window
    {
        public ManageScriptReferences()
        {
            InitializeComponent();
        }

        private ObservableCollection<string> References
        {
            get => (DataContext as Filter)?.script_cs_referenced_assemblies;
            set
            {
                (DataContext as Filter).script_cs_referenced_assemblies = value;
                listbox_references.ItemsSource = value;
            }
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            listbox_references.ItemsSource = References;
        }

        private void button_add_Click(object sender, RoutedEventArgs e)
        {
            string reference = textbox_new_reference.Text.Trim();
            if (reference.Length == 0) return;

            References = new ObservableCollection<string>((References ?? new ObservableCollection<string>()).Concat(new[] { reference }));
            textbox_new_reference.Clear();
        }

        private void button_remove_Click(object sender, RoutedEventArgs e)
        {
            if (!(listbox_references.SelectedItem is string reference) || References == null) return;

            References = new ObservableCollection<string>(References.Where(r => r != reference));
        }
    }
}
