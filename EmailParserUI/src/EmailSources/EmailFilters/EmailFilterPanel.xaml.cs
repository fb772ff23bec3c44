/*
 * Edits one EmailFilter held as the DataContext and keeps it in step with the other filters of the
 * same mail source. When the DataContext becomes a filter, the panel finds its source in
 * Wrapper.email_sources, fills the combination list with every other filter of that source, and
 * subscribes to that source's filter collection so the list stays current. Closing the tab removes
 * the subscription. Each edit handler ends with FieldChangedHandler. The combination handlers
 * first rebuild the summary text from ids_of_additional_filters and additional_filters_condition.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EmailParserUI.Backend;
using EmailParserUI.CommonControls;
using System.Diagnostics;
using EmailParserUI.CommonDialogs;

namespace EmailParserUI.EmailSources.EmailFilters
{
    /// <summary>
    /// Interaction logic for EmailFilterPanel.xaml
    /// </summary>
    public partial class PanelEmailFilter : EpItemPanel
    {
        public PanelEmailFilter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every DataContext change. The filter's source id must match an entry in
        /// Wrapper.email_sources, because both the list fill and the subscription below use that
        /// source.
        /// </summary>
        private void EpItemPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any DataContext that is not an EmailFilter, including null, leaves the panel exactly
            // as it was.
            if (!(DataContext is EmailFilter)) { return; }
            var email_filter_being_edited = (DataContext as EmailFilter);
            var email_source = Wrapper.email_sources.FirstOrDefault(es => es.id == email_filter_being_edited.filters_email_from_the_email_source_id);
            PopulatedFilterListView();
            // The advanced group starts open when regular expressions or the script filter are
            // already on, so those settings are not hidden behind the "Show advanced settings"
            // link.
            if ((DataContext as EmailFilter).evaluate_conditions_as_regexp || (DataContext as EmailFilter).apply_script_filter)
            {
                group_box_advanced.Visibility = Visibility.Visible;
                description_textblock.Visibility = Visibility.Collapsed;
            }
            else
            {
                group_box_advanced.Visibility = Visibility.Collapsed;
                description_textblock.Visibility = Visibility.Visible;
            }
            // Keeps the sibling list current when filters are added to or removed from the source.
            // EpItemPanel_TabClosing removes this handler again.
            var previous_email_filter = e.OldValue as EmailFilter;
            if (previous_email_filter != null)
            {
                var previous_email_source = Wrapper.email_sources.FirstOrDefault(es => es.id == previous_email_filter.filters_email_from_the_email_source_id);
                if (previous_email_source != null) { previous_email_source.email_filters.CollectionChanged -= Email_filters_CollectionChanged; }
            }
            email_source.email_filters.CollectionChanged -= Email_filters_CollectionChanged;
            email_source.email_filters.CollectionChanged += Email_filters_CollectionChanged;
        }

        /// <summary>
        /// Looks the source up again from the current DataContext, so it detaches from the source
        /// of the filter now shown. A missing source or a non-filter DataContext throws inside the
        /// try and is ignored.
        /// </summary>
        private void EpItemPanel_TabClosing(object sender, EventArgs e)
        {
            try
            {
                //Remove the damn connection so that we can get GC'd
                var email_source = Wrapper.email_sources.FirstOrDefault(es => es.id == (DataContext as EmailFilter).filters_email_from_the_email_source_id);
                email_source.email_filters.CollectionChanged -= Email_filters_CollectionChanged;
            }
            catch { }
        }

        private void Email_filters_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Changes that arrive before the panel is loaded are skipped. The fill done in
            // EpItemPanel_DataContextChanged already covers that period.
            if (!IsLoaded) { return; }
            PopulatedFilterListView();
        }

        private void PopulatedFilterListView()
        {
            // Takes every filter of the edited filter's source except the edited filter itself,
            // compared by id, so a filter is never offered for combining with itself. For example,
            // a source with filters 1, 2 and 3 while filter 2 is edited gives [1, 3]. ToList takes
            // a snapshot, so later collection changes need another call.
            var filter_combination_list = Wrapper.email_sources.FirstOrDefault(email_source => email_source.id == (DataContext as EmailFilter).filters_email_from_the_email_source_id).email_filters.Where(email_filter => email_filter.id != (DataContext as EmailFilter).id).ToList();
            items_control_filter_combination_list.ItemsSource = filter_combination_list;
        }

        private void link_what_is_regular_exp_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start with a web address opens it in the system's default web browser.
            Process.Start("https://www.codeproject.com/Articles/9099/The-Undocumented-Guide-to-Regular-Expressions");
        }

        private void link_more_information_script_filter_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://nlog-project.org/documentation/v4.0.2/html/T_NLog_Config_JavascriptLayoutRenderer.htm");
        }

        private void hyperlink_email_filter_help_Click(object sender, RoutedEventArgs e)
        {
            // Opens the same page as link_what_is_regular_exp_Click.
            Process.Start("https://www.codeproject.com/Articles/9099/The-Undocumented-Guide-to-Regular-Expressions");
        }

        private void hyperlink_filter_combination_more_info_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://www.codeproject.com/Articles/9099/The-Undocumented-Guide-to-Regular-Expressions");
        }

        private void hyperlink_show_advanced_settings_Click(object sender, RoutedEventArgs e)
        {
            // Reveals the advanced group on demand. Only a later DataContext change, to a filter
            // with neither option on, collapses it again.
            group_box_advanced.Visibility = Visibility.Visible;
            description_textblock.Visibility = Visibility.Collapsed;
        }

        private void checkbox_filter_combination_enable_Checked(object sender, RoutedEventArgs e)
        {
            // The summary is rebuilt before FieldChangedHandler runs, so the text is current when
            // the change is reported.
            filter_combination_description_textblock.Text = BuildCombinationDescription();
            FieldChangedHandler(sender, e);
        }

        private void checkbox_filter_combination_enable_Unchecked(object sender, RoutedEventArgs e)
        {
            filter_combination_description_textblock.Text = BuildCombinationDescription();
            FieldChangedHandler(sender, e);
        }

        private void combobox_filter_combination_rule_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Switching the rule changes both the verb phrase and the closing phrase that
            // BuildCombinationDescription uses, so the whole text is rebuilt.
            filter_combination_description_textblock.Text = BuildCombinationDescription();
            FieldChangedHandler(sender, e);
        }

        private void checkbox_other_filter_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender is a CheckBox made by the item template, and its DataContext is one
                // sibling filter from items_control_filter_combination_list.
                var id_of_added_filter = ((sender as CheckBox).DataContext as EmailFilter).id;
                var email_filter_being_edited = (DataContext as EmailFilter);
                // Adds the id only when it is absent, so repeated Checked events never create
                // duplicates. For example, with [4], checking filter 4 leaves [4], and checking
                // filter 7 gives [4, 7].
                if (email_filter_being_edited.ids_of_additional_filters.Where(id => id == id_of_added_filter).Count() == 0) { email_filter_being_edited.ids_of_additional_filters.Add(id_of_added_filter); }
                filter_combination_description_textblock.Text = BuildCombinationDescription();
                FieldChangedHandler(sender, e);
            }
            catch { }
        }

        private void checkbox_other_filter_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                var id_of_added_filter = ((sender as CheckBox).DataContext as EmailFilter).id;
                var email_filter_being_edited = (DataContext as EmailFilter);
                // ToList copies the matching ids before removing them, so the removal does not
                // alter the sequence being enumerated. Every copy of the id goes: [4, 7, 4] with
                // filter 4 unchecked becomes [7].
                foreach (var id_of_filter_to_remove in email_filter_being_edited.ids_of_additional_filters.Where(id => id == id_of_added_filter).ToList())
                {
                    email_filter_being_edited.ids_of_additional_filters.Remove(id_of_filter_to_remove);
                }
                filter_combination_description_textblock.Text = BuildCombinationDescription();
                FieldChangedHandler(sender, e);
            }
            catch { }
        }

        private void button_edit_script_Click(object sender, RoutedEventArgs e)
        {
            // The dialog shares this panel's EmailFilter object as its DataContext. Because
            // ShowDialog is modal, FieldChangedHandler runs once the dialog closes, however it was
            // closed.
            var edit_dialog = new ScriptEmailFilterDialog() { Owner = Window.GetWindow(this), DataContext = this.DataContext };
            var result = edit_dialog.ShowDialog();
            FieldChangedHandler(sender, e);
        }

        #region Generate tool tips

        /// <summary>
        /// Builds a one-sentence summary by appending a comma-ended clause for each enabled
        /// condition and then trimming the trailing punctuation. It returns an empty string when
        /// the DataContext is not a filter, when apply_additional_filters is off, when the source
        /// is missing, or when anything throws. Example with combining on and no filters chosen:
        /// apply_to with "a@b" and apply_subject with "Invoice" gives: This filter will be applied
        /// to emails addressed to "a@b", with a subject "Invoice".
        /// </summary>
        public string BuildEmailFilterDescription()
        {
            try
            {
                //Sanity Checks
                if (DataContext == null) { return ""; }
                if (!(DataContext is EmailFilter)) { return ""; }

                var current_email_filter = (DataContext as EmailFilter);

                var email_source = Wrapper.email_sources.FirstOrDefault(es => es.id == (DataContext as EmailFilter).filters_email_from_the_email_source_id);

                if (email_source == null) { return ""; }

                // The general sentence is chosen only when every condition flag is off and no
                // other filter id is chosen.
                if (current_email_filter.apply_to == false &&
                    current_email_filter.apply_from == false &&
                    current_email_filter.apply_subject == false &&
                    current_email_filter.apply_body == false &&
                    current_email_filter.apply_received_after == false &&
                    current_email_filter.apply_received_before == false &&
                    current_email_filter.apply_script_filter == false &&
                    (current_email_filter.apply_additional_filters == false || current_email_filter.ids_of_additional_filters.Count == 0))
                {
                    return "This filter will be applied to any email sent to or forwarded by an SOLVINEX email server.";
                }

                string description = "This filter will be applied to emails";

                if (current_email_filter.apply_to)
                {
                    description += " addressed to \"" + current_email_filter.to + "\",";
                }

                if (current_email_filter.apply_from)
                {
                    description += " from the user \"" + current_email_filter.from + "\",";
                }

                if (current_email_filter.apply_subject)
                {
                    description += " with a subject \"" + current_email_filter.subject + "\",";
                }

                if (current_email_filter.apply_body)
                {
                    description += " with a body containing \"" + current_email_filter.body + "\",";
                }

                if (current_email_filter.apply_received_before)
                {
                    description += " with a received date before \"" + current_email_filter.received_before.ToShortDateString() + "\",";
                }

                if (current_email_filter.apply_received_after)
                {
                    description += " with a received date after \"" + current_email_filter.received_after.ToShortDateString() + "\",";
                }

                if (current_email_filter.apply_script_filter)
                {
                    description += " that match the expected value of a complex script filter,";
                }

                if (current_email_filter.apply_additional_filters)
                {
                    if (current_email_filter.ids_of_additional_filters.Count > 0)
                    {
                        // The rule picks one lead-in clause, and the names of the chosen filters
                        // follow it, each with a trailing comma.
                        switch (current_email_filter.additional_filters_condition)
                        {
                            case EmailFilter.AdditionalFilterCondition.Must_pass_any_of_the_following_filters:
                                description += " that pass any one of the following filters,";
                                break;
                            case EmailFilter.AdditionalFilterCondition.Must_pass_all_of_the_following_filters:
                                description += " that pass all of the following filters,";
                                break;
                            case EmailFilter.AdditionalFilterCondition.Must_be_blocked_by_any_of_the_following_filters:
                                description += " that are can be the matched by any one of the following filters,";
                                break;
                            case EmailFilter.AdditionalFilterCondition.Must_be_blocked_by_all_of_the_following_filters:
                                description += " that are can be the matched by all of the following filters filters,";
                                break;
                        }
                        foreach (var id in current_email_filter.ids_of_additional_filters)
                        {
                            // Ids with no matching filter in the source are skipped, so a filter
                            // that was removed simply drops out of the summary.
                            var additional_filter_that_cant_or_must_be_matched = email_source.email_filters.FirstOrDefault(email_filter => email_filter.id == id);
                            if (additional_filter_that_cant_or_must_be_matched != null) { description += additional_filter_that_cant_or_must_be_matched.name + ","; }
                        }
                    }
                }

                // Strips any run of trailing commas and spaces. For example, ..."a@b", becomes
                // ..."a@b".
                description = description.TrimEnd(new char[] { ',', ' ' });

                return description;
            }
            catch { return ""; }
        }

        /// <summary>
        /// Builds the text shown under the combination list. A single chosen filter gives one
        /// phrase, and several give one indented line per filter. It returns an empty string when
        /// combining is off, when the source is missing, when no ids are chosen, or when anything
        /// throws.
        /// </summary>
        public string BuildCombinationDescription()
        {
            try
            {
                //Sanity Checks
                if (DataContext == null) { return ""; }
                if (!(DataContext is EmailFilter)) { return ""; }

                var current_email_filter = (DataContext as EmailFilter);

                var email_source = Wrapper.email_sources.FirstOrDefault(es => es.id == (DataContext as EmailFilter).filters_email_from_the_email_source_id);

                if (!current_email_filter.apply_additional_filters || email_source == null) { return ""; }

                //Find out how may filters we are combining
                string description = "";
                if (current_email_filter.ids_of_additional_filters.Count == 0) { description = ""; }
                else if (current_email_filter.ids_of_additional_filters.Count == 1) { description = "Emails that match "; }
                else { description = "Any emails that must "; }

                if (current_email_filter.apply_additional_filters)
                {
                    if (current_email_filter.ids_of_additional_filters.Count > 0)
                    {
                        string condition_text = "";
                        string end_of_filter_combination_description = "";

                        // condition_text goes before each filter name.
                        // end_of_filter_combination_description is the closing phrase, which the
                        // multi-filter form appends after every name and then trims from the very
                        // end.
                        switch (current_email_filter.additional_filters_condition)
                        {
                            case EmailFilter.AdditionalFilterCondition.Must_pass_any_of_the_following_filters:
                                condition_text = "be matched by";
                                end_of_filter_combination_description = " one of them are allowed through.";
                                break;
                            case EmailFilter.AdditionalFilterCondition.Must_pass_all_of_the_following_filters:
                                condition_text = "be matched by";
                                end_of_filter_combination_description = " all of them are allowed through.";
                                break;
                            case EmailFilter.AdditionalFilterCondition.Must_be_blocked_by_any_of_the_following_filters:
                                condition_text = "matched by";
                                end_of_filter_combination_description = " one of them are blocked.";
                                break;
                            case EmailFilter.AdditionalFilterCondition.Must_be_blocked_by_all_of_the_following_filters:
                                condition_text = "matched by";
                                end_of_filter_combination_description = " all of them are blocked.";
                                break;
                            default:
                                condition_text = "";
                                end_of_filter_combination_description = "";
                                break;
                        }

                        foreach (var id in current_email_filter.ids_of_additional_filters)
                        {
                            var additional_filter_that_cant_or_must_be_matched = email_source.email_filters.FirstOrDefault(email_filter => email_filter.id == id);
                            if (additional_filter_that_cant_or_must_be_matched != null)
                            {
                                {
                                    // With one filter, only the verb phrase and the quoted name
                                    // are added. With several, each name gets its own
                                    // indented line, ending in a comma followed by the closing
                                    // phrase.
                                    if (current_email_filter.ids_of_additional_filters.Count == 1) { description += " " + condition_text + " \"" + additional_filter_that_cant_or_must_be_matched.name + "\""; }
                                    else { description += "\n" + "           " + condition_text + " \"" + additional_filter_that_cant_or_must_be_matched.name + "\"," + end_of_filter_combination_description; }
                                }
                            }
                        }

                        // Removes the closing phrase once, from the end only, ignoring case.
                        // Example with filters A and B under
                        // Must_pass_any_of_the_following_filters: the text ends ..."B", one of
                        // them are allowed through. and becomes ..."B", while the phrase after "A"
                        // stays. The single-filter text never ends with the phrase, so it comes
                        // back unchanged.
                        description = TrimEnd(description, end_of_filter_combination_description, StringComparison.OrdinalIgnoreCase);
                    }
                }

                return description;
            }
            catch { return ""; }
        }

        /// <summary>
        /// Removes suffixToRemove from the end of input once, and only when input ends with it
        /// under comparisonType. If either argument is null, input is returned as is. For example,
        /// TrimEnd("report.TXT", ".txt", StringComparison.OrdinalIgnoreCase) returns "report".
        /// </summary>
        public string TrimEnd(string input, string suffixToRemove, System.StringComparison comparisonType)
        {

            if (input != null && suffixToRemove != null
                              && input.EndsWith(suffixToRemove, comparisonType))
            {
                return input.Substring(0, input.Length - suffixToRemove.Length);
            }
            else return input;
        }
        #endregion
    }
}
