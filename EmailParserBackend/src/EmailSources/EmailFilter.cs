/*
 * Decides whether the email currently held by the email processor passes a user-configured filter,
 * and records the outcome in email_has_passed_the_filter for other filters to read. Run guards
 * against repeated runs and first runs any enabled additional filters that have not run yet. It
 * then calls CheckIfTheEmailBeingProcessedMatchesTheFilter, which tests each enabled condition and
 * combines them with AND: sender, recipient, cc and subject text, body text, received dates, a
 * compiled C# script, and the pass flags of other filters. The has_been_run and pass flags are
 * per-email state that ClearStateBetweenEmails must reset before the next email. The compiled
 * script assembly is cached until ClearCachedProperties.
 */
using Microsoft.CSharp;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Net.Mime;
using System.Reflection;
using System.Text.RegularExpressions;
using EmailParserBackend.ScriptingInterface;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace EmailParserBackend.EmailSources {
    [Serializable]
    [DataContract(Name = "Filter", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Filters")]
    public class EmailFilter : Item {
        /// <summary>
        /// Selects how the pass flags of the filters listed in ids_of_additional_filters are
        /// combined. With filter A passed and filter B failed, the four values give true, false,
        /// true and false, in the order they are declared.
        /// </summary>
        [Serializable]
        public enum AdditionalFilterCondition {
            Must_pass_any_of_the_following_filters, Must_pass_all_of_the_following_filters,
            Must_be_blocked_by_any_of_the_following_filters, Must_be_blocked_by_all_of_the_following_filters
        }

        /// <summary>
        /// Text condition on the sender field. An empty value matches every email, because IndexOf
        /// of an empty string returns 0 and an empty regular expression matches anywhere.
        /// </summary>
        [DataMember]
        public string from {
            get; set;
        } = "";

        [DataMember]
        public string to {
            get; set;
        } = "";

        [DataMember]
        public string cc {
            get; set;
        } = "";

        [DataMember]
        public string subject {
            get; set;
        } = "";

        [DataMember]
        public string body {
            get; set;
        } = "";

        /// <summary>
        /// C# source that RunScript compiles on first use through LoadCompiledScriptFromSource; it
        /// is only used when apply_script_filter is set.
        /// </summary>
        [DataMember]
        public string script_filter {
            get; set;
        } = "";

        /// <summary>
        /// Ids of other filters whose results feed the additional-filters condition. Run also runs
        /// these filters first, whether or not apply_additional_filters is set.
        /// </summary>
        [DataMember]
        public List<int> ids_of_additional_filters {
            get; set;
        } = new List<int>();

        /// <summary>
        /// Set as the first step of Run, so each filter runs at most once per email. It stays set
        /// until ClearStateBetweenEmails; without that call Run returns at once for the next email.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public bool has_been_run;        

        /// <summary>
        /// Result of the last evaluation. Other filters read it through the additional-filters
        /// condition, so it only describes the current email once has_been_run is set.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        public bool email_has_passed_the_filter;

        /// <summary>
        /// Starts with every condition disabled, so a new filter passes any email. Both date bounds
        /// default to the moment of construction.
        /// </summary>
        public EmailFilter() {
            this.from = "";
            this.apply_from = false;
            this.to = "";
            this.apply_to = false;
            this.cc = "";
            this.apply_cc = false;
            this.subject = "";
            this.apply_subject = false;
            this.body = "";
            this.apply_body = false;
            this.received_after = DateTime.Now;
            this.apply_received_after = false;
            this.received_before = DateTime.Now;
            this.apply_received_before = false;
            this.script_filter = "";
            this.apply_script_filter = false;
            this.script_referenced_assemblies = new List<string>();
            this.apply_additional_filters = false;
            this.ids_of_additional_filters = new List<int>();
            this.additional_filters_condition = AdditionalFilterCondition.Must_be_blocked_by_any_of_the_following_filters;
            this.has_been_run = false;
            this.email_has_passed_the_filter = false;
        }

        /// <summary>
        /// Id of the email source this filter belongs to. Run stops early if that item's direct
        /// base type is not EmailSource, and the ascendant and descendant lookups search this
        /// source's filter list.
        /// </summary>
        [DataMember]
        public int filters_email_from_the_email_source_id {
            get; set;
        }

        [DataMember]
        public bool apply_from {
            get; set;
        }

        [DataMember]
        public bool apply_to {
            get; set;
        }

        [DataMember]
        public bool apply_cc {
            get; set;
        }

        [DataMember]
        public bool apply_subject {
            get; set;
        }

        [DataMember]
        public bool apply_body {
            get; set;
        }

        [DataMember]
        public DateTime received_after {
            get; set;
        }

        [DataMember]
        public bool apply_received_after {
            get; set;
        }

        [DataMember]
        public DateTime received_before {
            get; set;
        }

        [DataMember]
        public bool apply_received_before {
            get; set;
        }

        [DataMember]
        public bool apply_script_filter {
            get; set;
        }

        [DataMember]
        public List<string> script_referenced_assemblies {
            get; set;
        }

        /// <summary>
        /// Switches all five text conditions between case-insensitive regular-expression matching
        /// and case-insensitive substring search. The constructor does not set it, so it starts
        /// false.
        /// </summary>
        [DataMember]
        public bool evaluate_conditions_as_regexp {
            get; set;
        }

        [DataMember]
        public bool apply_additional_filters {
            get; set;
        }

        [DataMember]
        public AdditionalFilterCondition additional_filters_condition {
            get; set;
        }

        /// <summary>
        /// Replaces null strings and lists with empty ones, so the matching code can call IndexOf
        /// and iterate without null checks.
        /// </summary>
        protected override void CheckAndFixNullProperties() {
            if (this.from == null) {
                this.from = "";
            }
            if (this.to == null) {
                this.to = "";
            }
            if (this.cc == null) {
                this.cc = "";
            }
            if (this.subject == null) {
                this.subject = "";
            }
            if (this.body == null) {
                this.body = "";
            }
            if (this.script_filter == null) {
                this.script_filter = "";
            }
            if (this.script_referenced_assemblies == null) {
                this.script_referenced_assemblies = new List<string>();
            }
            if (this.ids_of_additional_filters == null) {
                this.ids_of_additional_filters = new List<int>();
            }
        }

        /// <summary>
        /// MemberwiseClone gives a shallow copy: the clone shares the original's lists of ids and
        /// assembly names, and its cached compiled assembly.
        /// </summary>
        public EmailFilter Clone() {
            return (EmailFilter)(this.MemberwiseClone());
        }

        public void Run() {
            if (this.has_been_run == true) {
                return;
            }
            // Setting the flag before anything else means a filter reached again through a chain
            // of additional filters returns at once instead of recursing. The flag also stays set
            // if the authorization check below throws.
            this.has_been_run = true;

            base.ThrowExceptionIfThisItemIsNotAuthorizedToRun();

            // If the source is not directly derived from EmailSource, the method returns with
            // email_has_passed_the_filter left unchanged, which is false after a reset.
            Item email_source = Static.Settings.GetItemFromId(this.filters_email_from_the_email_source_id);
            if ((email_source.GetType().BaseType == typeof(EmailSource)) == false) {
                return;
            }
            // With no email being processed, the filter passes without checking any condition.
            if (Static.EmailProcessor.email_being_processed == null) {
                this.email_has_passed_the_filter = true;
                return;
            }
            // Enabled additional filters run before this filter is evaluated, so the flags the
            // additional-filters condition reads describe the current email. Disabled ones are not
            // run and keep their flag, which is false after a reset.
            foreach (int id_of_filter in this.ids_of_additional_filters) {
                Item item_primary = Static.Settings.GetItemFromId(id_of_filter);
                if (item_primary is EmailFilter) {
                    EmailFilter email_filter = item_primary as EmailFilter;
                    if (email_filter == null) {
                        continue;
                    }
                    if (email_filter.enabled == true && email_filter.has_been_run == false) {
                        email_filter.Run();
                    }
                }
            }

            Static.OutputHandler.SendMessage("", Static.OutputHandler.MessageType.general);
            Static.OutputHandler.SendMessage("Running filter", Static.OutputHandler.MessageType.title, null, null, null, this.id, this.GetItemName());
            Static.OutputHandler.SendEvent(new Service.Event { ep_item_id = this.id, event_type = Service.EventType.item_is_running });
            // The result is written to email_has_passed_the_filter instead of being returned.
            this.CheckIfTheEmailBeingProcessedMatchesTheFilter();
        }

        public override string ToString() {
            return this.name;
        }

        /// <summary>
        /// Reads the email's fields and evaluates each enabled condition into its own boolean,
        /// which starts as true. It then sets email_has_passed_the_filter to the AND of all nine.
        /// An exception anywhere, such as an invalid pattern, a regular-expression timeout or a
        /// script compile error, is reported and makes the filter fail.
        /// </summary>
        public void CheckIfTheEmailBeingProcessedMatchesTheFilter() {
            try // Bad things can happen (?)
            {
                string email_to = "";
                string email_cc = "";
                string email_from = "";
                string email_subject = "";
                string email_body_plain_first_200_chars = "";
                DateTime email_received_date_time = DateTime.MinValue;


                // All reads share one try, so the first read that throws leaves that field and
                // every later one at its default: an empty string, or DateTime.MinValue for the
                // date.
                try {
                    email_to = Static.EmailProcessor.email_being_processed.fields.GetValue(Email.default_filter_field_name_of_to_email_address);
                    email_cc = Static.EmailProcessor.email_being_processed.fields.GetValue(Email.default_filter_field_name_of_cc_email_address);
                    email_from = Static.EmailProcessor.email_being_processed.fields.GetValue(Email.default_filter_field_name_of_from_email_address);
                    email_subject = Static.EmailProcessor.email_being_processed.fields.GetValue(Email.default_filter_field_name_of_subject);
                    email_body_plain_first_200_chars = Static.EmailProcessor.email_being_processed.fields.GetValue(Email.default_filter_field_name_of_body_plain_first_200_chars);
                    // If the date text cannot be parsed, TryParse sets DateTime.MinValue. The date
                    // conditions below treat that value as unknown and let the email pass.
                    DateTime.TryParse(
                        Static.EmailProcessor.email_being_processed.fields.GetValue(Email.default_filter_field_name_of_received_date_time),
                        out email_received_date_time
                    );
                }
                catch {
                    // Not a problem, if we cannot retrieve it, we may not actually need it right now..
                }


                // This is only a message. Evaluation continues, and with every flag still true the
                // email passes.
                if (this.apply_to == false &&
                         this.apply_from == false &&
                         this.apply_subject == false &&
                         this.apply_to == false &&
                         this.apply_cc == false &&
                         this.apply_body == false &&
                         this.apply_received_before == false &&
                         this.apply_received_after == false &&
                         this.apply_script_filter == false &&
                         this.apply_additional_filters == false) {
                    Static.OutputHandler.SendMessage("The filter has no conditions. Everything will pass", Static.OutputHandler.MessageType.general);
                }

                // Start by making everything pass. If any condition fails it will be switched to false //
                bool conditions_from_passes = true;

                if (this.apply_from == true) {
                    if (this.evaluate_conditions_as_regexp == true) {
                        // With the 15-second timeout, a slow match throws
                        // RegexMatchTimeoutException, which the outer catch turns into a failed
                        // filter. The Multiline option lets ^ and $ match at each line of the
                        // field.
                        Regex regex = new Regex(from, RegexOptions.IgnoreCase | RegexOptions.Multiline, TimeSpan.FromSeconds(15));
                        if (regex.IsMatch(email_from) == true) {
                            Static.OutputHandler.SendMessage("The filter's regular expression condition matches the email: " + from, Static.OutputHandler.MessageType.general);
                            conditions_from_passes = true;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The filter's regular expression condition does not match the email: " + from, Static.OutputHandler.MessageType.general);
                            conditions_from_passes = false;
                        }
                    }
                    else {
                        // Substring test that ignores case: a condition of "billing" matches a
                        // sender field containing "Billing Team".
                        if (NonRegExIndexOf(email_from, from, StringComparison.OrdinalIgnoreCase) == false) {
                            Static.OutputHandler.SendMessage("The email does not match the filter's condition \"" + from + "\"", Static.OutputHandler.MessageType.general);
                            conditions_from_passes = false;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The email matches the filter's condition \"" + from + "\"", Static.OutputHandler.MessageType.general);
                            conditions_from_passes = true;
                        }
                    }
                }

                bool conditions_to_passes = true;

                if (this.apply_to == true) {
                    if (this.evaluate_conditions_as_regexp == true) {
                        // Same scheme as the sender condition, applied to the recipient field read
                        // above.
                        Regex regex = new Regex(to, RegexOptions.IgnoreCase | RegexOptions.Multiline, TimeSpan.FromSeconds(15));
                        if (regex.IsMatch(email_to) == true) {
                            Static.OutputHandler.SendMessage("The filter's regular expression condition matches the email: " + to, Static.OutputHandler.MessageType.general);
                            conditions_to_passes = true;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The filter's regular expression condition does not match the email: " + to, Static.OutputHandler.MessageType.general);
                            conditions_to_passes = false;
                        }
                    }
                    else {
                        if (NonRegExIndexOf(email_to, to, StringComparison.OrdinalIgnoreCase) == false) {
                            Static.OutputHandler.SendMessage("The email does not match the filter's condition \"" + to + "\"", Static.OutputHandler.MessageType.general);
                            conditions_to_passes = false;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The email matches the filter's condition \"" + to + "\"", Static.OutputHandler.MessageType.general);
                            conditions_to_passes = true;
                        }
                    }
                }

                bool conditions_cc_passes = true;

                if (this.apply_cc == true) {
                    if (this.evaluate_conditions_as_regexp == true) {
                        // Same scheme, applied to the cc field; if reading cc threw above, this
                        // field is empty and only an empty or match-anything pattern passes.
                        Regex regex = new Regex(cc, RegexOptions.IgnoreCase | RegexOptions.Multiline, TimeSpan.FromSeconds(15));
                        if (regex.IsMatch(email_cc) == true) {
                            Static.OutputHandler.SendMessage("The filter's regular expression condition does match the email: " + cc, Static.OutputHandler.MessageType.general);
                            conditions_cc_passes = true;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The filter's regular expression condition does not match the email: " + cc, Static.OutputHandler.MessageType.general);
                            conditions_cc_passes = false;
                        }
                    }
                    else {
                        if (NonRegExIndexOf(email_cc, cc, StringComparison.OrdinalIgnoreCase) == false) {
                            Static.OutputHandler.SendMessage("The email does not match the filter's condition \"" + cc + "\"", Static.OutputHandler.MessageType.general);
                            conditions_cc_passes = false;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The email matches the filter's condition \"" + cc + "\"", Static.OutputHandler.MessageType.general);
                            conditions_cc_passes = true;
                        }
                    }
                }

                bool conditions_subject_passes = true;

                if (this.apply_subject == true) {
                    if (this.evaluate_conditions_as_regexp == true) {
                        // Same scheme, applied to the subject field.
                        Regex regex = new Regex(subject, RegexOptions.IgnoreCase | RegexOptions.Multiline, TimeSpan.FromSeconds(15));
                        if (regex.IsMatch(email_subject) == true) {
                            Static.OutputHandler.SendMessage("The filter's regular expression condition matches the email: " + subject, Static.OutputHandler.MessageType.general);
                            conditions_subject_passes = true;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The filter's regular expression condition does not match the email: " + subject, Static.OutputHandler.MessageType.general);
                            conditions_subject_passes = false;
                        }
                    }
                    else {
                        if (NonRegExIndexOf(email_subject, subject, StringComparison.OrdinalIgnoreCase) == false) {
                            Static.OutputHandler.SendMessage("The email does not match the filter's condition \"" + subject + "\"", Static.OutputHandler.MessageType.general);
                            conditions_subject_passes = false;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The email matches the filter's condition \"" + subject + "\"", Static.OutputHandler.MessageType.general);
                            conditions_subject_passes = true;
                        }
                    }
                }

                bool conditions_body_passes = true;

                if (this.apply_body == true) {
                    if (this.evaluate_conditions_as_regexp == true) {
                        // The body condition only sees the body text field read above, not the
                        // full message.
                        Regex regex = new Regex(body, RegexOptions.IgnoreCase | RegexOptions.Multiline, TimeSpan.FromSeconds(15));
                        if (regex.IsMatch(email_body_plain_first_200_chars) == true) {
                            Static.OutputHandler.SendMessage("The filter's regular expression condition matches the email: " + body, Static.OutputHandler.MessageType.general);
                            conditions_body_passes = true;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The filter's regular expression condition does not match the email: " + body, Static.OutputHandler.MessageType.general);
                            conditions_body_passes = false;
                        }
                    }
                    else {
                        if (NonRegExIndexOf(email_body_plain_first_200_chars, body, StringComparison.OrdinalIgnoreCase) == false) {
                            Static.OutputHandler.SendMessage("The email does not match the filter's condition \"" + body + "\"", Static.OutputHandler.MessageType.general);
                            conditions_body_passes = false;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The email matches the filter's condition \"" + body + "\"", Static.OutputHandler.MessageType.general);
                            conditions_body_passes = true;
                        }
                    }
                }

                bool conditions_received_before_passes = true;

                if (this.apply_received_before == true) {
                    // An unknown receive date (MinValue) skips the check, so the condition passes.
                    if (email_received_date_time != DateTime.MinValue) {
                        // The test is strictly later-than, so an email received exactly at
                        // received_before passes. The full date and time are compared, even though
                        // the messages print only the day.
                        if (email_received_date_time > this.received_before) {
                            Static.OutputHandler.SendMessage("The email was not received before the filter's date " + this.received_before.ToString("yyyy-MM-dd"), Static.OutputHandler.MessageType.general);
                            conditions_received_before_passes = false;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The email fulfils the filter's condition of being received before " + this.received_before.ToString("yyyy-MM-dd"), Static.OutputHandler.MessageType.general);
                            conditions_received_before_passes = true;
                        }
                    }
                }

                bool conditions_received_after_passes = true;

                if (this.apply_received_after == true) {
                    // An unknown receive date skips this check too, so the condition passes.
                    if (email_received_date_time != DateTime.MinValue) {
                        // The test is strictly earlier-than, so an email received exactly at
                        // received_after passes.
                        if (email_received_date_time < this.received_after) {
                            Static.OutputHandler.SendMessage("The email was not received after the filter's date " + this.received_after.ToString("yyyy-MM-dd"), Static.OutputHandler.MessageType.general);
                            conditions_received_after_passes = false;
                        }
                        else {
                            Static.OutputHandler.SendMessage("The email fulfils the filter's condition of being received after " + this.received_after.ToString("yyyy-MM-dd"), Static.OutputHandler.MessageType.general);
                            conditions_received_after_passes = true;
                        }
                    }
                }

                // Scripting filter. Create scripting api mailmessage object and add the plain text part if it is missing.
                bool conditions_script_filter_passes = true;
                if (this.apply_script_filter == true) {
                    // The script is handed a converted copy of the email. When the copy has no
                    // text/plain alternate view, a plain body is added, so the script can always
                    // read plain text.
                    MailMessage clean_email_message = Static.Settings.ConvertToSystemNetMailMessage(Static.EmailProcessor.email_being_processed.mailbee_email);
                    
                    if (clean_email_message.AlternateViews.FirstOrDefault(av => av.ContentType.MediaType == MediaTypeNames.Text.Plain) == null)
                    {
                        // When the email's own plain text is empty, it is first generated from the
                        // HTML body. This fills BodyPlainText on the email being processed itself,
                        // not only on the copy.
                        if (Static.EmailProcessor.email_being_processed.mailbee_email.BodyPlainText.Length == 0) {
                            Static.EmailProcessor.email_being_processed.mailbee_email.MakePlainBodyFromHtmlBody();
                        }
                        clean_email_message.AlternateViews.Add(AlternateView.CreateAlternateViewFromString(Static.EmailProcessor.email_being_processed.mailbee_email.BodyPlainText, null, MediaTypeNames.Text.Plain));
                    }
                    conditions_script_filter_passes = RunScript(clean_email_message);
                }

                // Additional filters condition. Check which filters should be run and evaluate their status.//
                // It is assumed that they have all been run and we at this point only look at their status //
                bool conditions_additional_filters_passes = true;
                if (this.apply_additional_filters == true) {
                    // Start by compiling all additional filters together with their ids //
                    List<EmailFilter> additional_filters = new List<EmailFilter>();
                    // Ids whose items are not EmailFilters are dropped and count toward no case.
                    // The lookup searches all settings, not only this source's filters.
                    foreach (int additional_filter_id in this.ids_of_additional_filters) {
                        Item another_item = Static.Settings.GetItemFromId(additional_filter_id);
                        if (another_item is EmailFilter) {
                            additional_filters.Add((EmailFilter)another_item);
                        }
                    }
                    // Now evaluate their status in accordance to the condition type.//
                    switch (this.additional_filters_condition) {
                        // With an empty list, the any-pass and blocked-by-any cases give false and
                        // the two all cases give true, because each case keeps its starting value
                        // when the loop never runs.
                        case AdditionalFilterCondition.Must_pass_any_of_the_following_filters:
                            //at least one of the additional filters must pass//
                            conditions_additional_filters_passes = false;
                            foreach (EmailFilter additional_filter in additional_filters) {
                                if (additional_filter.email_has_passed_the_filter == true) {
                                    conditions_additional_filters_passes = true;
                                    break;
                                }
                            }
                            break;
                        // Passes only when no listed filter failed; with A passed and B failed
                        // this gives false.
                        case AdditionalFilterCondition.Must_pass_all_of_the_following_filters:
                            // all additional filters must pass //
                            conditions_additional_filters_passes = true;
                            foreach (EmailFilter additional_filter in additional_filters) {
                                if (additional_filter.email_has_passed_the_filter == false) {
                                    conditions_additional_filters_passes = false;
                                    break;
                                }
                            }
                            break;
                        // Passes when at least one listed filter did not pass; with A passed and B
                        // failed this gives true.
                        case AdditionalFilterCondition.Must_be_blocked_by_any_of_the_following_filters:
                            //at least one of the additional filters must fail//
                            conditions_additional_filters_passes = false;
                            foreach (EmailFilter additional_filter in additional_filters) {
                                if (additional_filter.email_has_passed_the_filter == false) {
                                    conditions_additional_filters_passes = true;
                                    break;
                                }
                            }
                            break;
                         // Passes only when no listed filter passed; with A passed and B failed
                         // this gives false.
                         case AdditionalFilterCondition.Must_be_blocked_by_all_of_the_following_filters:
                            // all additional filters must fail //
                            conditions_additional_filters_passes = true;
                            foreach (EmailFilter additional_filter in additional_filters) {
                                if (additional_filter.email_has_passed_the_filter == true) {
                                    conditions_additional_filters_passes = false;
                                    break;
                                }
                            }
                            break;
                    }
                }

                if (this.apply_additional_filters == true) {
                    if (conditions_additional_filters_passes == true) {
                        Static.OutputHandler.SendMessage("The email passes the additional filters", Static.OutputHandler.MessageType.general);
                    }
                    else {
                        Static.OutputHandler.SendMessage("The email does not pass the additional filters", Static.OutputHandler.MessageType.general);
                    }
                }

                // Disabled conditions stayed true, so only the enabled ones decide the result.
                if (conditions_to_passes && conditions_cc_passes && conditions_from_passes && conditions_subject_passes && conditions_body_passes && conditions_received_before_passes && conditions_received_after_passes && conditions_script_filter_passes && conditions_additional_filters_passes) {
                    Static.OutputHandler.SendMessage("All active conditions pass. Considering this email filter as passed", Static.OutputHandler.MessageType.general);
                    email_has_passed_the_filter = true;
                }
                else {
                    Static.OutputHandler.SendMessage("Not all active conditions pass. Considering this email filter as not passed", Static.OutputHandler.MessageType.general);
                    email_has_passed_the_filter = false;
                }
            } // try
            catch (Exception ex) {
                Static.OutputHandler.SendMessage(ex.Message, Static.OutputHandler.MessageType.error);
                Static.OutputHandler.SendMessage("Not all active conditions pass. Considering this email filter as not passed", Static.OutputHandler.MessageType.general);
                email_has_passed_the_filter = false;
            }
        }

        /// <summary>
        /// Ordinal comparison with the given option. An empty pattern always gives true, because
        /// IndexOf returns 0.
        /// </summary>
        bool NonRegExIndexOf(string source, string pattern, StringComparison compare_type) {
            return source.IndexOf(pattern, compare_type) >= 0;
        }

        /// <summary>
        /// Compiles the script once and caches it. It then looks through the script's public types
        /// for the first one whose direct base type is ScriptBasedEmailFilter and that has a public
        /// parameterless constructor, and returns that instance's FilterEmail result. A subclass of
        /// such a subclass is not picked, because only BaseType is compared.
        /// </summary>
        public bool RunScript(MailMessage msg) {
            Static.OutputHandler.SendMessage("Running cs script filter", Static.OutputHandler.MessageType.general);

            if (this.compiled_script == null) {
                this.compiled_script = LoadCompiledScriptFromSource(this.script_filter);
            }

            bool script_based_email_filter_found = false;
            foreach (Type type in compiled_script.GetExportedTypes()) {
                if (type.BaseType == typeof(ScriptBasedEmailFilter)) {
                    script_based_email_filter_found = true;
                    ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);
                    if (constructor != null && constructor.IsPublic) {
                        ScriptBasedEmailFilter script_based_email_filter = constructor.Invoke(null) as ScriptBasedEmailFilter;

                        if (script_based_email_filter != null) {
                            bool filter_return_value = script_based_email_filter.FilterEmail(msg);
                            if (filter_return_value == true) {
                                Static.OutputHandler.SendMessage("The filter script returns \"true\"", Static.OutputHandler.MessageType.general);
                            }
                            else {
                                Static.OutputHandler.SendMessage("The filter script returns \"false\"", Static.OutputHandler.MessageType.general);
                            }
                            return filter_return_value;
                        }
                    }
                }
            }
            // The error is only sent when no matching type exists. When matching types exist but
            // none can be constructed, nothing is printed and the result is still true.
            if (script_based_email_filter_found == false) {
                Static.OutputHandler.SendMessage("The script does not contain any ScriptBasedEmailFilter subclass. The filter script then gives an implicit approval, by returning \"true\"", Static.OutputHandler.MessageType.error);
            }
            // Reached when no usable subclass was found; the script then approves the email.
            return true;
        }

        private Assembly LoadCompiledScriptFromSource(string source) {
            var csc = new CSharpCodeProvider();
            var createAssemblyParams = new CompilerParameters {
                GenerateExecutable = false,
                GenerateInMemory = true,
            };
            createAssemblyParams.ReferencedAssemblies.Add(Assembly.GetExecutingAssembly().Location);
            createAssemblyParams.ReferencedAssemblies.Add("System.Data.dll");
            createAssemblyParams.ReferencedAssemblies.Add("System.dll"); // System.Net.Mail, which Mono's compiler does not reference by itself
            foreach (string referenced_assembly in this.script_referenced_assemblies) {
                createAssemblyParams.ReferencedAssemblies.Add(referenced_assembly);
            }
            CompilerResults compiling_result = csc.CompileAssemblyFromSource(createAssemblyParams, source);
            if (compiling_result.Errors.HasErrors) {
                string error_text = "Compile error: " + Environment.NewLine;
                foreach (CompilerError ce in compiling_result.Errors) {
                    error_text += "line " + ce.Line.ToString() + ":" + ce.ErrorText + Environment.NewLine;
                }
                throw new Exception(error_text);
            }
            return compiling_result.CompiledAssembly;
        }

        /// <summary>
        /// Drops the cached assembly, so the next RunScript compiles script_filter again, for
        /// example after the script text has changed.
        /// </summary>
        public override void ClearCachedProperties() {
            this.compiled_script = null;
        }

        /// <summary>
        /// Cache filled by RunScript and excluded from serialization.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        Assembly compiled_script;

        /// <summary>
        /// Must be called between emails. Without it, Run returns immediately for the next email,
        /// and other filters would still read the old pass flag.
        /// </summary>
        public override void ClearStateBetweenEmails() {
            this.has_been_run = false;

            this.email_has_passed_the_filter = false;
        }

        /// <summary>
        /// Returns the parsers, actions and filters of the same source that list this filter among
        /// their direct ascendants.
        /// </summary>
        public override List<Item> GetDirectDescendants() {
            EmailSource email_source = Static.Settings.email_sources.FirstOrDefault(x => x.id == this.filters_email_from_the_email_source_id);
            
            return Static.Settings.parsers.Cast<Item>()
                .Concat(Static.Settings.actions.Cast<Item>())
                .Concat(email_source.email_filters.Cast<Item>())
                .Where(x => x.GetDirectAscendants().Exists(y => y.id == this.id)).ToList();
        }

        /// <summary>
        /// Returns the filters of this filter's own source whose ids are in
        /// ids_of_additional_filters. Ids that point to filters of other sources, or to missing
        /// items, are left out.
        /// </summary>
        public override List<Item> GetDirectAscendants() {
            EmailSource email_source = Static.Settings.email_sources.FirstOrDefault(x => x.id == this.filters_email_from_the_email_source_id);
            
            return email_source.email_filters.Where(x => this.ids_of_additional_filters.Exists(y => y == x.id)).Cast<Item>().ToList();
        }
    }
}
