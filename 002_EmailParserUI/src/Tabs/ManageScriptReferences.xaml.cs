/*
 * Edits the assemblies that a C# script references: those of the filter, field or action that is
 * the DataContext. Each change hands the item a new list, so its property changes and the store
 * saves it.
 */
using EmailParserUI.ApiClient.Model.Actions;
using EmailParserUI.ApiClient.Model.Fields;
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
            get
            {
                switch (DataContext)
                {
                    case Filter filter: return filter.script_cs_referenced_assemblies;
                    case FieldScriptCS field_script: return field_script.referenced_assemblies;
                    case ActionScriptCS action: return action.referenced_assemblies;
                    default: return null;
                }
            }
            set
            {
                switch (DataContext)
                {
                    case Filter filter: filter.script_cs_referenced_assemblies = value; break;
                    case FieldScriptCS field_script: field_script.referenced_assemblies = value; break;
                    case ActionScriptCS action: action.referenced_assemblies = value; break;
                }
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
