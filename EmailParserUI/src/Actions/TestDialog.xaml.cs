/*
 * Runs a two-step dialog for testing an action: the first panel edits a sample email, the second
 * edits a grid of field names and values. The constructor fills the grid with the fields the
 * action expects and reuses values stored in the paired TestingFieldsNames and TestingFieldsValues
 * settings, which match by index. Next saves the email text to settings, and Back returns to the
 * email panel. Start test writes the grid back into the settings and closes with a true result,
 * after which testing_email and testing_fields hold what was tested.
 */
using EmailParserUI.Backend;
using EmailParserUI.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace EmailParserUI.Actions
{
	public partial class TestDialog : Window
	{
		/// <summary>
		/// One grid row. The properties raise no change notifications, so edits flow only from the
		/// grid into the item, on every keystroke because of the column bindings.
		/// </summary>
		public class DataGridItem
		{
			private string fieldName;

			private string fieldValue;

			public string field_name
			{
				get
				{
					return this.fieldName;
				}
				set
				{
					this.fieldName = value;
				}
			}

			public string field_value
			{
				get
				{
					return this.fieldValue;
				}
				set
				{
					this.fieldValue = value;
				}
			}

			public DataGridItem(string field_name, string field_value)
			{
				this.field_name = field_name;
				this.field_value = field_value;
			}
		}

		public Email testing_email;

		private ObservableCollection<DataGridItem> fieldItems;

		/// <summary>
		/// Builds a new list on each read, in the grid's current order, so it reflects moves,
		/// deletions and edits made up to that moment.
		/// </summary>
		public FieldValueList testing_fields
		{
			get
			{
				FieldValueList fieldValueList = new FieldValueList();
				using (IEnumerator<DataGridItem> enumerator = this.fieldItems.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						DataGridItem current = enumerator.Current;
						fieldValueList.AddValue(current.field_name, current.field_value);
					}
				}
				return fieldValueList;
			}
		}

		public TestDialog(ActionBase action_to_test)
		{
			this.InitializeComponent();
			// The title is a fixed prefix followed by the action's name.
			base.Title = global::A.BJ.U(70845) + action_to_test.name;
			this.run_action_name_email.Text = action_to_test.name;
			this.run_action_name_fields.Text = action_to_test.name;
			// The editor starts from the email text saved by the last Next click.
			this.email_editor.DataContext = new Email(Settings.Default.TestingEmail);
			this.fieldItems = new ObservableCollection<DataGridItem>();
			// The id is passed as its absolute value, so -5 and 5 query the same action.
			using (IEnumerator<StateFieldNameList> enumerator = Wrapper.GetFieldNamesThatAnActionExpects(Math.Abs(action_to_test.apply_to_output_from_id)).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					StateFieldNameList current = enumerator.Current;
					using (IEnumerator<string> enumerator2 = current.field_list.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							string text = enumerator2.Current;
							// Names matching any of this fixed set are never offered in the grid.
							if (text.Equals(global::A.BJ.U(35443)) || text.Equals(global::A.BJ.U(35452)) || text.Equals(global::A.BJ.U(35457)) || text.Equals(global::A.BJ.U(35462)) || text.Equals(global::A.BJ.U(2954)) || text.Equals(global::A.BJ.U(2945)) || text.Equals(global::A.BJ.U(21246)) || text.Equals(global::A.BJ.U(35469)) || text.Equals(global::A.BJ.U(35494)))
							{
								continue;
							}
							// If reading the saved settings throws for one name, only that field
							// is left out.
							try
							{
								if (Settings.Default.TestingFieldsNames == null)
								{
									Settings.Default.TestingFieldsNames = new System.Collections.Specialized.StringCollection();
								}
								if (Settings.Default.TestingFieldsValues == null)
								{
									Settings.Default.TestingFieldsValues = new System.Collections.Specialized.StringCollection();
								}
								// Names and values pair by index: a name at position 3 takes its
								// value from position 3 of the values list.
								if (Settings.Default.TestingFieldsNames.Contains(text))
								{
									int index = Settings.Default.TestingFieldsNames.IndexOf(text);
									this.fieldItems.Add(new DataGridItem(text, Settings.Default.TestingFieldsValues[index]));
								}
								else
								{
									this.fieldItems.Add(new DataGridItem(text, ""));
								}
							}
							catch
							{
							}
						}
					}
				}
			}
			// The collection is bound after filling, and later adds, removals and inserts update
			// the grid.
			this.datagrid_fields.ItemsSource = this.fieldItems;
		}

		private void button_next_step_Click(object sender, EventArgs e)
		{
			try
			{
				// The panels switch first, so the fields panel still appears if saving the email
				// throws and the empty catch handles it.
				this.grid_step_email.Visibility = Visibility.Hidden;
				this.grid_step_fields.Visibility = Visibility.Visible;
				this.testing_email = (this.email_editor.DataContext as Email);
				Settings.Default.TestingEmail = this.testing_email.ToString();
				Settings.Default.Save();
			}
			catch
			{
			}
		}

		private void button_back_Click(object sender, EventArgs e)
		{
			this.grid_step_email.Visibility = Visibility.Visible;
			this.grid_step_fields.Visibility = Visibility.Hidden;
		}

		private void button_start_test_Click(object sender, EventArgs e)
		{
			if (Settings.Default.TestingFieldsNames == null)
			{
				Settings.Default.TestingFieldsNames = new System.Collections.Specialized.StringCollection();
			}
			if (Settings.Default.TestingFieldsValues == null)
			{
				Settings.Default.TestingFieldsValues = new System.Collections.Specialized.StringCollection();
			}
			// Clearing both lists when their counts differ restores the index pairing that the
			// lookups below depend on.
			if (Settings.Default.TestingFieldsNames.Count != Settings.Default.TestingFieldsValues.Count)
			{
				Settings.Default.TestingFieldsNames.Clear();
				Settings.Default.TestingFieldsValues.Clear();
			}
			using (IEnumerator<DataGridItem> enumerator = this.fieldItems.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					DataGridItem current = enumerator.Current;
					// Saved names not in the grid stay in the settings, so their values still come
					// back in later tests.
					if (Settings.Default.TestingFieldsNames.Contains(current.field_name))
					{
						int index = Settings.Default.TestingFieldsNames.IndexOf(current.field_name);
						Settings.Default.TestingFieldsNames[index] = current.field_name;
						Settings.Default.TestingFieldsValues[index] = current.field_value;
					}
					else
					{
						int num = Settings.Default.TestingFieldsNames.Add(current.field_name);
						int num2 = Settings.Default.TestingFieldsValues.Add(current.field_value);
					}
				}
			}
			// This is the only place that sets a true result, so closing any other way leaves it
			// unset.
			base.DialogResult = true;
			this.Close();
		}

		private void button_add_field_Click(object sender, RoutedEventArgs e)
		{
			this.fieldItems.Add(new DataGridItem("", ""));
		}

		private void button_up_field_Click(object sender, RoutedEventArgs e)
		{
			int selectedIndex = this.datagrid_fields.SelectedIndex;
			// Index 0 cannot move up, and -1 means nothing is selected. Selecting row 2 moves it
			// to row 1, and the selection follows it.
			if (selectedIndex > 0)
			{
				DataGridItem item = this.fieldItems[selectedIndex];
				this.fieldItems.RemoveAt(selectedIndex);
				this.fieldItems.Insert(selectedIndex - 1, item);
				this.datagrid_fields.SelectedIndex = selectedIndex - 1;
			}
		}

		private void button_down_field_Click(object sender, RoutedEventArgs e)
		{
			int selectedIndex = this.datagrid_fields.SelectedIndex;
			// The last row cannot move down. Index -1 (no selection) is excluded.
			if (selectedIndex >= 0 && selectedIndex + 1 < this.datagrid_fields.Items.Count)
			{
				DataGridItem item = this.fieldItems[selectedIndex];
				this.fieldItems.RemoveAt(selectedIndex);
				this.fieldItems.Insert(selectedIndex + 1, item);
				this.datagrid_fields.SelectedIndex = selectedIndex + 1;
			}
		}

		private void button_delete_field_Click(object sender, RoutedEventArgs e)
		{
			// The selected items are copied first because removing rows changes SelectedItems
			// while it is being enumerated.
			List<DataGridItem> list = new List<DataGridItem>();
			IEnumerator enumerator = this.datagrid_fields.SelectedItems.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DataGridItem item = (DataGridItem)enumerator.Current;
					list.Add(item);
				}
			}
			finally
			{
				(enumerator as IDisposable)?.Dispose();
			}
			foreach (DataGridItem item2 in list)
			{
				this.fieldItems.Remove(item2);
			}
		}
	}
}
