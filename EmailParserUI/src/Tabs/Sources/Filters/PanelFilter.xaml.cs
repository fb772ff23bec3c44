/*
 * Edits one email filter, whose object is the panel's DataContext. When the DataContext becomes a
 * filter, the panel lists the other filters of the same email source so they can be ticked for
 * combination. It also follows the shared filter store, rebuilding that list when the store
 * changes. Ticking or unticking entries, the enable box or the rule drop-down edits the filter's
 * additional-filter ids and rewrites the combination text. Clicking a blank condition field ticks
 * its checkbox, and the first switch to a script filter fills in sample code.
 */
using EmailParserUI.ApiClient.Model.Sources;
using EmailParserUI.LeftPanelMainArrows;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.Specialized;

namespace EmailParserUI.Tabs.Sources.Filters
{
    /// <summary>
    /// Interaction logic for PanelFilter.xaml
    /// </summary>
    public partial class PanelFilter : EpItemPanel
    {
        public PanelFilter()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Runs when the bound object changes. Non-filter contexts such as null are ignored, so the
        /// list and the store subscription are only set up once a filter is bound.
        /// </summary>
        private void EpItemPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(DataContext is ApiClient.Model.Filters.Filter))
                return;

            ApiClient.Model.Filters.Filter filter = DataContext as ApiClient.Model.Filters.Filter;
            Source es = ItemsStore.sources.FirstOrDefault(t => t.id == filter.filters_email_from_the_email_source_id);
            FillOtherFiltersCombinationList();
            // Hooks the shared filter collection, so filters added or removed elsewhere show up in
            // this panel's combination list.
            ItemsStore.filters.CollectionChanged -= Email_filters_CollectionChanged;
            ItemsStore.filters.CollectionChanged += Email_filters_CollectionChanged;
        }

        /// <summary>
        /// Detaches from the shared filter collection after the base closing logic runs.
        /// </summary>
        public override void Closing()
        {
            base.Closing();
            ItemsStore.filters.CollectionChanged -= Email_filters_CollectionChanged;
        }

        void Email_filters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Rebuilds only while the panel is in the visual tree, so a panel that is not shown
            // does no work.
            if (!IsLoaded)
                return;

            FillOtherFiltersCombinationList();
        }


        /// <summary>
        /// Requires the DataContext to be a filter, because both casts are dereferenced without a
        /// check. Only filters with the same email source id are kept, and this filter's own id is
        /// dropped so it cannot be combined with itself.
        /// </summary>
        private void FillOtherFiltersCombinationList()
        {
            int this_filter_id = (DataContext as ApiClient.Model.Filters.Filter).id;
            int parent_email_source_id = (DataContext as ApiClient.Model.Filters.Filter).filters_email_from_the_email_source_id;
            
            //build list of other filters
            List<ApiClient.Model.Filters.Filter> other_filters = ItemsStore.filters.Where(f => f.filters_email_from_the_email_source_id == parent_email_source_id && f.id != this_filter_id).ToList();
            
            // The items source is a plain List copy that raises no change events, which is why the
            // store's CollectionChanged handler calls this method again instead of relying on
            // binding.
            itemscontrol_other_filter_list.ItemsSource = other_filters;
        }

        /// <summary>
        /// On .NET Framework, Process.Start with an address goes through the shell and opens the
        /// default browser. No exception is caught here.
        /// </summary>
        private void link_what_is_regular_exp_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://en.wikipedia.org/wiki/Regular_expression");
        }

        private void link_more_information_script_filter_Click(object sender, RoutedEventArgs e)
        {
            Process p = System.Diagnostics.Process.Start("https://docs.example/help/user/61");
        }

        private void hyperlink_email_filter_help_Click(object sender, RoutedEventArgs e)
        {
            Process p = System.Diagnostics.Process.Start("https://docs.example/help/user/57");
        }

        private void hyperlink_filter_combination_more_info_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://docs.example/help/user/68");
        }

        /// <summary>
        /// This handler, the Unchecked one and the selection handler below all recompute the
        /// combination text whenever any input to it changes.
        /// </summary>
        private void checkbox_filter_combination_enable_Checked(object sender, RoutedEventArgs e)
        {
            textblock_combination_description.Text = BuildCombinationDescription();
        }

        private void checkbox_filter_combination_enable_Unchecked(object sender, RoutedEventArgs e)
        {
            textblock_combination_description.Text = BuildCombinationDescription();
        }

        private void combobox_filter_combination_rule_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { 
            textblock_combination_description.Text = BuildCombinationDescription();
        }

        /// <summary>
        /// The sender is the template checkbox, whose DataContext is the other filter it stands
        /// for. Any failure, such as a non-filter context, is swallowed and leaves the text
        /// unchanged.
        /// </summary>
        private void checkbox_other_filter_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                int associated_checkbox_filter_id = ((sender as CheckBox).DataContext as ApiClient.Model.Filters.Filter).id;
                ApiClient.Model.Filters.Filter filter = ((ApiClient.Model.Filters.Filter)DataContext);
                // Adds the id only if it is absent, so the list never holds duplicates. This lets
                // the single Remove in the Unchecked handler clear the id fully.
                if (filter.ids_of_additional_filters.Where(i => i == associated_checkbox_filter_id).Count() == 0)
                    filter.ids_of_additional_filters.Add(associated_checkbox_filter_id);

                textblock_combination_description.Text = BuildCombinationDescription();
            }
            catch (Exception) { }
        }

        private void checkbox_other_filter_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                int associated_checkbox_filter_id = ((sender as CheckBox).DataContext as ApiClient.Model.Filters.Filter).id;
                (DataContext as ApiClient.Model.Filters.Filter).ids_of_additional_filters.Remove(associated_checkbox_filter_id);
                textblock_combination_description.Text = BuildCombinationDescription();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Builds a one-line summary of the filter's conditions. It returns empty when the
        /// DataContext is not a filter, when no source matches the filter's source id, or on any
        /// exception.
        /// </summary>
        public string BuildFilterDescription()
        {
            try
            {
                if (DataContext == null || !(DataContext is ApiClient.Model.Filters.Filter))
                    return "";
                
                ApiClient.Model.Filters.Filter email_filter = DataContext as ApiClient.Model.Filters.Filter;
                Source es = ItemsStore.sources.FirstOrDefault(s => s.id == email_filter.filters_email_from_the_email_source_id);

                if (es == null)
                    return "";

                //no filters
                if (!email_filter.apply_to && !email_filter.apply_from && !email_filter.apply_subject && 
                    !email_filter.apply_body && !email_filter.apply_script_filter_cs && 
                    !(email_filter.apply_additional_filters && email_filter.ids_of_additional_filters.Count > 0))
                    return "Process email messages from the email source";

                // Each active condition appends its text plus ", and ". Example: from = x,
                // combining enabled with ids [7] where filter 7 is named Spam, rule any. The
                // result is "Filter email messages from the email source from x, and must pass any
                // of the following filters Spam, ", and the final trim removes the trailing ", ".
                string description = "Filter email messages from the email source ";

                if(email_filter.apply_to)
                    description = (description +  "to " + email_filter.to + ", and ");

                if (email_filter.apply_from)
                    description =(description + "from " + email_filter.from + ", and ");

                if (email_filter.apply_subject)
                    description = (description +  "subject " + email_filter.subject + ", and ");

                if (email_filter.apply_body)
                    description = ( description +  "body " + email_filter.body + ", and ");

                if (email_filter.apply_script_filter_cs)
                    description += ("that match filter that is evaluated at processing time that evaluates to true or false for each email message.");

                //any or all filters
                if (email_filter.apply_additional_filters && email_filter.ids_of_additional_filters.Count > 0)
                {
                    // A condition value outside the four cases adds no rule phrase, but the filter
                    // names are still appended.
                    switch (email_filter.additional_filters_condition)
                    {
                        case ApiClient.Model.Filters.Filter.AdditionalFilterCondition.Must_pass_any_of_the_following_filters:
                            description += "must pass any of the following filters ";
                            break;

                        case ApiClient.Model.Filters.Filter.AdditionalFilterCondition.Must_pass_all_of_the_following_filters:
                            description += "must pass all of the following filters ";
                            break;

                        case ApiClient.Model.Filters.Filter.AdditionalFilterCondition.Must_be_blocked_by_any_of_the_following_filters:
                            description += "must be blocked by any of the following filters ";
                            break;

                        case ApiClient.Model.Filters.Filter.AdditionalFilterCondition.Must_be_blocked_by_all_of_the_following_filters:
                            description += "must be blocked by all of the following filters ";
                            break;
                    }                    

                    // Ids with no matching filter in the store are skipped silently, so stale ids
                    // don't break the text.
                    foreach (int id_of_additional_filter in email_filter.ids_of_additional_filters)
                    {
                        ApiClient.Model.Filters.Filter f = ItemsStore.filters.FirstOrDefault(x => x.id == id_of_additional_filter);
                        
                        if (f != null) 
                            description += f.name + ", ";
                    }                        
                }

                // Strips every trailing comma and space, which removes the separator left by the
                // last appended item.
                description = description.TrimEnd(new char[] { ',', ' ' });                
                return description;
            }
            catch(Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Builds the sentence shown under the combination list. It returns empty when combination
        /// is off, when no source matches, or on any exception.
        /// </summary>
        public string BuildCombinationDescription()
        {
            try
            {
                if (DataContext == null || !(DataContext is ApiClient.Model.Filters.Filter))
                    return "";

                ApiClient.Model.Filters.Filter email_filter = DataContext as ApiClient.Model.Filters.Filter;
                Source es = ItemsStore.sources.FirstOrDefault(s => s.id == email_filter.filters_email_from_the_email_source_id);

                if (!email_filter.apply_additional_filters || es == null)
                    return "";
                                
                string filter_command;

                // The lead-in depends only on how many ids are stored. Zero ids gives an empty
                // result, because the loop below is skipped.
                if (email_filter.ids_of_additional_filters.Count == 0)
                {
                    filter_command = "";
                }
                else if (email_filter.ids_of_additional_filters.Count == 1)
                {
                    filter_command = "...and also make sure ";
                }
                else
                {
                    filter_command = "...and also make sure ALL OR ANY of the following filters apply. For example: ";
                }

                string filter_text, last_filter_word;

                if (email_filter.apply_additional_filters)
                {
                    if (email_filter.ids_of_additional_filters.Count > 0)
                    {
                        // PASSES or BLOCKS comes from the pass or block half of the rule, and "or"
                        // or "and" comes from the any or all half. Any other value makes both
                        // words empty.
                        switch (email_filter.additional_filters_condition)
                        {
                            case ApiClient.Model.Filters.Filter.AdditionalFilterCondition.Must_pass_any_of_the_following_filters:
                                filter_text = "PASSES";
                                last_filter_word = "or";
                                break;

                            case ApiClient.Model.Filters.Filter.AdditionalFilterCondition.Must_pass_all_of_the_following_filters:
                                filter_text = "PASSES";
                                last_filter_word = "and";
                                break;

                            case ApiClient.Model.Filters.Filter.AdditionalFilterCondition.Must_be_blocked_by_any_of_the_following_filters:
                                filter_text = "BLOCKS";
                                last_filter_word = "or";
                                break;

                            case ApiClient.Model.Filters.Filter.AdditionalFilterCondition.Must_be_blocked_by_all_of_the_following_filters:
                                filter_text = "BLOCKS";
                                last_filter_word = "and";
                                break;

                            default:
                                filter_text = "";
                                last_filter_word = "";
                                break;
                        }

                        foreach (int id_of_additional_filter in email_filter.ids_of_additional_filters)
                        {
                            ApiClient.Model.Filters.Filter f = ItemsStore.filters.FirstOrDefault(x => x.id == id_of_additional_filter);

                            if(f != null)
                            {
                                // With one id, a single clause follows the lead-in and no joining
                                // word is added. With several ids, every clause begins with ", "
                                // and ends with the joining word, so the last clause carries a
                                // spare one.
                                if (email_filter.ids_of_additional_filters.Count == 1)
                                {
                                    filter_command += (filter_text + " the filter \"" + f.name + "\"");
                                }
                                else // > 1
                                {
                                    filter_command += (", " + filter_text + " the filter \"" + f.name + "\" " + last_filter_word);
                                }                                
                            }
                        }

                        // Example: ids [3, 5] named A and B with the pass-all rule build ", PASSES
                        // the filter "A" and, PASSES the filter "B" and". Trimming "and" drops
                        // only that final word, which leaves a trailing space.
                        filter_command = TrimEnd(filter_command, last_filter_word, StringComparison.OrdinalIgnoreCase);
                    }
                }

                return filter_command;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Case handling follows comparisonType. Only one occurrence of the suffix is removed. Null
        /// input or a null suffix returns the input unchanged.
        /// </summary>
        public string TrimEnd(string input, string suffixToRemove, StringComparison comparisonType)
        {
            if (input != null && suffixToRemove != null && input.EndsWith(suffixToRemove, comparisonType))
            {
                return input.Substring(0, input.Length - suffixToRemove.Length);
            }
            return input;
        }

        /// <summary>
        /// Each overlay canvas sits on top of its textbox, and its style collapses it once the
        /// checkbox is ticked. A click on the disabled field therefore lands here, and ticking the
        /// box enables the textbox and hides the canvas.
        /// </summary>
        private void canvas_textbox_from_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            checkbox_from_must_contain.IsChecked = true;
        }

        private void canvas_textbox_to_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            checkbox_to_must_contain.IsChecked = true;
        }

        private void canvas_textbox_cc_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            checkbox_cc_must_contain.IsChecked = true;
        }

        private void canvas_textbox_subject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            checkbox_subject_must_contain.IsChecked = true;
        }

        private void canvas_textbox_body_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            checkbox_body_must_contain.IsChecked = true;
        }

        /// <summary>
        /// The dialog is owned by the hosting window and shares this panel's filter object as its
        /// DataContext, so edits made in it apply to the same filter.
        /// </summary>
        private void button_manage_script_references_Click(object sender, RoutedEventArgs e)
        {
            ManageScriptReferences imdc = new ManageScriptReferences() { Owner = Window.GetWindow(this),
                DataContext = this.DataContext };
            bool? dr = imdc.ShowDialog();
        }

        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://docs.example/help/user/61");
        }

        /// <summary>
        /// Opens the download address through the shell, in the same way as the help links.
        /// </summary>
        private void hyperlink_sdk_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://docs.example/downloads/EmailParser.SDK.zip");
        }
               
        /// <summary>
        /// Runs only when the box becomes ticked. It fills in the sample script only when the
        /// script is null, empty or whitespace, so existing code is never overwritten.
        /// </summary>
        private void checkbox_use_script_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!(DataContext is ApiClient.Model.Filters.Filter))
                return;

            ApiClient.Model.Filters.Filter filter = DataContext as ApiClient.Model.Filters.Filter;
            if (string.IsNullOrWhiteSpace(filter.script_filter_cs))
            {
                filter.script_filter_cs = EmailParserUI.Properties.Resources.SampleScriptFilter;
            }
        }
    }
}
