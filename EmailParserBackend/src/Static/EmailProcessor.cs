/*
 * Runs one email through the processing pipeline. It fetches the email from its source by uid,
 * reports it and its extracted fields, then runs the source's email filters, then the parsers
 * attached to the source or its enabled filters, then the actions fed by a source, filter or
 * parser. The static email_being_processed is the state every step reads, and the steps must run
 * in that order because parsers and actions check the flags the filters set. A downstream item's
 * reference id can be positive or negative; its sign chooses whether the item runs on emails that
 * passed the filter or on emails that failed it. Afterwards the output log is stored with the
 * email, per-email state is cleared and completion events are sent.
 */
using EmailParserBackend.Actions;
using System;
using System.Linq;
using System.Collections.Generic;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Parsers;
using MailBee.Mime;
using System.Threading;
using System.Web;
using Action = EmailParserBackend.Actions.Action;

namespace EmailParserBackend.Static
{
    /// <summary> Master class for running the emails </summary>
    public static class EmailProcessor
    {
        /// <summary>
        /// Set at the start of ProcessEmail and reset to null at the end of its finally block. The
        /// Run methods below read associated_email_source_id from it without a null check, so they
        /// only work while a ProcessEmail call is in progress.
        /// </summary>
        public static Email email_being_processed = null;

        static EmailProcessor()
        {
        }

        public static void ProcessEmail(EmailSource email_source, string email_uid)
        {
            // If the email cannot be fetched, this stays 0 because the header message is never
            // sent, and the finally block passes 0 to GetOutput.
            ulong output_id = 0;
            try
            {
                email_being_processed = email_source.GetEmailFromUid(email_uid);
                // A null email is turned into an exception so the general catch reports it. The
                // finally block still sends the processed and no_running_items events.
                if (email_being_processed == null) throw new Exception("could not retrieve email from id " + email_source.id.ToString() + " from uid " + email_uid);


                ulong event_id = OutputHandler.SendEvent(new Service.Event()
                {
                    event_type = Service.EventType.email_processing,
                    ep_item_id = email_source.id,
                    event_extra_info = email_uid
                });
                email_being_processed.RemoveNonStandardFields();

                Tuple<string, string> subject_and_message_id = EmailParserBackend.Static.EmailProcessor.GetSubjectAndMessageId(email_being_processed);
                // The href attribute is left open here and closed by the quote in the next
                // SendMessage. The uid is escaped for the query string, while the subject and
                // sender are HTML-encoded separately.
                string linktext = "<a href=\"webui/mini/?targetid=" +
                    email_being_processed.associated_email_source_id.ToString() + "&email_uid=" +
                    Uri.EscapeDataString(email_being_processed.fields.GetValue(ExtractedFieldNames.uid));
                output_id = OutputHandler.SendMessage("Email ►" + linktext + "\">\"" + HttpUtility.HtmlEncode(subject_and_message_id.Item1) + "\" <" + HttpUtility.HtmlEncode(subject_and_message_id.Item2) + "></a>" +
                    "\n\t", OutputHandler.MessageType.processing_email_header, null, null, email_being_processed, -1, "", true);
                DateTime processing_started = System.DateTime.Now;
                // Stored in the sortable "s" pattern with the invariant culture, for example
                // yyyy-MM-ddTHH:mm:ss, so the text does not depend on the machine locale.
                email_being_processed.fields.SetValue(ExtractedFieldNames.processing_started_at, processing_started.ToString("s", System.Globalization.CultureInfo.InvariantCulture));
                ulong output_id2 = OutputHandler.SendMessage("Extracted fields:", OutputHandler.MessageType.general);

                ulong output_id3 = OutputHandler.SendMessage("", OutputHandler.MessageType.table_extracted_fields, email_being_processed.fields, null, email_being_processed);

                // With an expired license the return skips filters, parsers and actions. The
                // finally block still stores the email and clears state.
                if (License.GetLicenseStatus() == License.LicenseStatus.expired)
                {
                    OutputHandler.SendMessage(EmailParserBackend.Static.EmailProcessor.GetNoLicenseContents(), OutputHandler.MessageType.general, null, null, null, -1, "", true);
                    return;
                }

                // Order matters: RunEmailParsers reads email_has_passed_the_filter, and the action
                // step reads has_been_run on both filters and parsers.
                EmailParserBackend.Static.EmailProcessor.RunEmailFilters();

                EmailParserBackend.Static.EmailProcessor.RunEmailParsers();

                EmailParserBackend.Static.EmailProcessor.RunActionsFeededByEmailSourcesFiltersOrParsers();


            }
            catch (System.Threading.ThreadAbortException)
            {
                // Logging this does not stop the abort, because the runtime raises a
                // ThreadAbortException again at the end of the catch block. The finally block
                // still runs.
                ulong abort_output_id = OutputHandler.SendMessage("Manual abort!", OutputHandler.MessageType.start_and_finished);
            }
            catch (Exception e)
            {
                EmailParserBackend.Static.EmailProcessor.HandleEmailAndParserItemException(e);
            }
            finally
            {
                // Any exception in these cleanup steps is swallowed, and the steps after the
                // failing one are skipped.
                try
                {
                    // The log saved with the email is the text part (Item2) of each output entry
                    // under the header id, joined with newlines.
                    string full_output = string.Join(Environment.NewLine, OutputHandler.GetOutput(output_id).Select(x => x.Item2));
                    if (email_being_processed != null)
                    {
                        EmailProcessor.email_being_processed.fields.SetValue(ExtractedFieldNames.processing_started_at, System.DateTime.Now.ToString("s"));
                        ProcessedEmailsDB.StoreEmailInfo(email_source.id, email_being_processed, full_output);
                        // The cache is only refreshed for emails that are already cached. This
                        // call never adds a new entry.
                        if (EmailCache.IsCached(email_source.id, email_uid))
                        {
                            EmailCache.SaveToCache(email_source.id, email_uid, email_being_processed);
                        }
                    }
                    // Clears per-email state such as has_been_run so that results from this email
                    // do not carry over to the next one.
                    EmailParserBackend.Static.EmailProcessor.ClearStateBetweenEmails();
                    ulong event_id = OutputHandler.SendEvent(new Service.Event()
                    {
                        event_type = Service.EventType.email_processed,
                        ep_item_id = email_source.id,
                        event_extra_info = email_uid
                    });

                    ulong event1_id = OutputHandler.SendEvent(new Service.Event()
                    {
                        event_type = Service.EventType.no_running_items
                    });
                    if (email_being_processed != null)
                    {
                        string linktext = "<a href=\"webui/mini/?targetid=" +
                        email_being_processed.associated_email_source_id.ToString() + "&email_uid=" +
                        Uri.EscapeDataString(email_being_processed.fields.GetValue(ExtractedFieldNames.uid));
                        ulong finished_output_id = OutputHandler.SendMessage("(The processing of this email has finished. " +
                            linktext + "\">Click to refresh this email processing status.</a>)",
                            OutputHandler.MessageType.general_fading_background, null, null, null, -1, "", true);
                    }
                    email_being_processed = null;
                }
                catch { };
            }

        }

        /// <summary>
        /// Returns the subject and the sender's address, not a message id. A subject longer than 60
        /// characters is cut to its first 59 plus "…", so a 61-character subject becomes 60. Any
        /// exception gives two empty strings.
        /// </summary>
        private static Tuple<string, string> GetSubjectAndMessageId(Email email)
        {
            try
            {
                string Subject = email.fields.GetValue(ExtractedFieldNames.subject);
                string From = email.fields.GetValue(ExtractedFieldNames.raw_from);
                EmailAddress fromadd = new EmailAddress();
                // MailBee parses the raw From header, and .Email returns only the address part,
                // without the display name.
                fromadd.AsString = From;
                if (Subject.Length > 60)
                    Subject = Subject.Substring(0, 59) + "…";
                return new Tuple<string, string>(Subject, fromadd.Email);
            }
            catch
            {
                return new Tuple<string, string>("", "");
            }
        }
        private static string GetNoLicenseContents()
        {
            return "<img src=\"http://vendor-site.example/webui/images/graphics/noentry128.png\" align=\"left\" /><b>Email parser has returned all licenses (in the trial version, only 200 emails are allowed). This can happen if:</b><ul><li>You tried processing 200 emails with a trial version and the trial version has expired.</li> <li>You have not decoupled Email Parser from the cloud server prior to updating Email Parser. Go to the settings tab to decouple. </li><li> Email Parser was not able to communicate with its server on the vendor-site.example domain because it is blocked by a anti-virus software.</li><li> Email Parser was not able to communicate with its server on the vendor-site.example domain because your organization blocks access domains other than gmail.com and google.com (e.g., using a proxy). </li></ul><p>Please ask support@vendor-site.example for further assistance.</p>";
        }

        /// <summary>
        /// Calls the per-email reset on every configured email source, parser and action. Filters
        /// are not reset here directly.
        /// </summary>
        private static void ClearStateBetweenEmails()
        {
            foreach (EmailSource emailsource in Settings.email_sources)
                emailsource.ClearStateBetweenEmails();
            foreach (Parser parser in Settings.parsers)
                parser.ClearStateBetweenEmails();
            foreach (Action action in Settings.actions)
                action.ClearStateBetweenEmails();
        }

        /// <summary>
        /// Repeats passes over the unrun filters until a pass runs no new filter. A filter that
        /// depends on additional filters waits until they have run. For example, if A depends on B
        /// and B comes later, pass one skips A and runs B, pass two runs A, and pass three runs
        /// nothing and stops. If A and B depend on each other, neither runs and the loop ends after
        /// one pass.
        /// </summary>
        public static void RunEmailFilters()
        {
            try
            {
                Item emailsource_item = Settings.GetItemFromId(email_being_processed.associated_email_source_id);
                if (emailsource_item == null) return;
                if (!(emailsource_item is EmailSource)) return;
                if (!emailsource_item.enabled) return;
                // Disabled filters are marked as run and failed first. Filters that depend on them
                // can then proceed, and downstream items see them as not passed.
                foreach (EmailFilter filter in (emailsource_item as EmailSource).email_filters.Where(x => !x.enabled))
                {
                    filter.has_been_run = true;
                    filter.email_has_passed_the_filter = false;
                }
                int filters_run_before;
                do
                {
                    // Counts filters already run before this pass. The while condition compares
                    // against it to detect progress.
                    filters_run_before = (emailsource_item as EmailSource).email_filters.Count(x => x.has_been_run == true);
                    foreach (EmailFilter filter in (emailsource_item as EmailSource).email_filters.Where(x => x.has_been_run == false))
                    {
                        /* if the additional filters are not run yet, just skip for now */
                        if (filter.apply_additional_filters && !HaveFiltersBeenRun(filter.ids_of_additional_filters)) continue;
                        try
                        {
                            // An exception from one filter is reported, and the pass continues
                            // with the next filter.
                            filter.Run();
                        }
                        catch (Exception e)
                        {
                            EmailParserBackend.Static.EmailProcessor.HandleEmailAndParserItemException(e);
                        }
                    }
                } while ((emailsource_item as EmailSource).email_filters.Count(x => x.has_been_run == true) > filters_run_before); /* as long as more filters were run, keep running */
            }
            catch (Exception e)
            {
                EmailParserBackend.Static.EmailProcessor.HandleEmailAndParserItemException(e);
            }
        }

        /// <summary>
        /// Returns true for an empty list. Ids that match no item are ignored. An id that names a
        /// non-filter item returns false, so a filter depending on it never runs.
        /// </summary>
        private static bool HaveFiltersBeenRun(List<int> ids_of_additional_filters)
        {
            foreach (int id in ids_of_additional_filters)
            {
                Item item = Settings.GetItemFromId(id);
                if (item == null) continue;
                if (!(item is EmailFilter)) return false;
                if (!(item as EmailFilter).has_been_run) return false;
            }
            return true;
        }

        public static void RunEmailParsers()
        {
            Item emailsource_item = Settings.GetItemFromId(email_being_processed.associated_email_source_id);
            if ((emailsource_item == null) || (!(emailsource_item is EmailSource)) || (!emailsource_item.enabled)) return;
            // Collects parsers directly under the source, then adds those under each enabled
            // filter. Only enabled parsers are run.
            List<Parser> parsers_to_be_run = (emailsource_item as EmailSource).GetDirectDescendants().OfType<Parser>().ToList();
            foreach (EmailFilter filter in (emailsource_item as EmailSource).email_filters.Where(x => x.enabled))
                parsers_to_be_run.AddRange(filter.GetDirectDescendants().OfType<Parser>());
            foreach (Parser parser in parsers_to_be_run.Where(x => x.enabled))
            {
                try
                {
                    // The sign of the id selects the mode and Math.Abs recovers the item id. A
                    // positive id runs the parser only if the filter passed the email, a negative
                    // id only if it failed. For example, -7 with filter 7 passed means the parser
                    // is skipped. If the id names the email source, neither check applies.
                    Item filter_item = Settings.GetItemFromId(Math.Abs(parser.applied_to_emails_from_emailsource_or_filter_id));
                    if ((filter_item is EmailFilter) && parser.applied_to_emails_from_emailsource_or_filter_id > 0 && !((filter_item as EmailFilter).email_has_passed_the_filter)) continue;
                    if ((filter_item is EmailFilter) && parser.applied_to_emails_from_emailsource_or_filter_id < 0 && ((filter_item as EmailFilter).email_has_passed_the_filter)) continue;
                    ulong id1 = OutputHandler.SendMessage("", OutputHandler.MessageType.general);
                    ulong id = OutputHandler.SendMessage("►Parser: ", OutputHandler.MessageType.title, null, null, null, parser.id, parser.GetItemName());
                    // The item_is_running event carries the parser id so listeners can show which
                    // item is active.
                    ulong this_events_id = OutputHandler.SendEvent(new Service.Event()
                    {
                        ep_item_id = parser.id,
                        event_type = Service.EventType.item_is_running
                    });
                    parser.Run();
                }
                catch (Exception e)
                {
                    EmailParserBackend.Static.EmailProcessor.HandleEmailAndParserItemException(e);
                }
            }
        }

        /// <summary>
        /// Only the exact ThreadAbortException type is rethrown, so an abort reaches ProcessEmail's
        /// handler. When an inner exception exists, it is reported instead of the outer one, but
        /// only one level deep.
        /// </summary>
        public static void HandleEmailAndParserItemException(Exception e)
        {
            if (e.GetType() == typeof(System.Threading.ThreadAbortException))
                throw e;
            if (e.InnerException != null)
            {
                ulong errid = OutputHandler.SendMessage("⛔ERROR: " + e.InnerException.Message + " (see debug info below).", OutputHandler.MessageType.error);
                ulong dbgid1 = OutputHandler.SendMessage(e.InnerException.Message, OutputHandler.MessageType.debug);
                ulong dbgid2 = OutputHandler.SendMessage(e.InnerException.StackTrace, OutputHandler.MessageType.debug);
                return;

            }
            ulong errid2 = OutputHandler.SendMessage("⛔ERROR: " + e.Message + " (see debug info below).", OutputHandler.MessageType.error);
            ulong dbgid3 = OutputHandler.SendMessage(e.Message, OutputHandler.MessageType.debug);
            ulong dbgid4 = OutputHandler.SendMessage(e.StackTrace, OutputHandler.MessageType.debug);
        }

        /// <summary>
        /// Picks actions with at least one direct source, filter or parser ascendant. The action
        /// runs once for each ascendant that passes the checks below, so two qualifying ascendants
        /// run it twice.
        /// </summary>
        public static void RunActionsFeededByEmailSourcesFiltersOrParsers()
        {
            foreach (Action action in Settings.actions.Where(x => x.GetDirectAscendants().Exists(y => (y is EmailSource || y is EmailFilter || y is Parser))))
            {
                try
                {
                    if (!action.enabled) continue;
                    foreach (Item asc in action.GetDirectAscendants())
                    {
                        if (!(asc is EmailSource || asc is EmailFilter || asc is Parser)) continue;
                        // A source ascendant counts only if it is the same object as the current
                        // email's source.
                        if ((asc is EmailSource) && Settings.GetItemFromId(email_being_processed.associated_email_source_id) != asc) continue;
                        if ((asc is EmailFilter) && !(asc as EmailFilter).has_been_run) continue;
                        // A filter ascendant counts only if it has run and belongs to this email's
                        // source.
                        if ((asc is EmailFilter) && (asc as EmailFilter).filters_email_from_the_email_source_id != email_being_processed.associated_email_source_id) continue;
                        // Same sign rule as for parsers, but read from the action's
                        // apply_to_output_from_id.
                        if ((asc is EmailFilter) && ((action.apply_to_output_from_id > 0 && !(asc as EmailFilter).email_has_passed_the_filter) || ((action.apply_to_output_from_id < 0 && (asc as EmailFilter).email_has_passed_the_filter)))) continue;
                        if (asc is Parser)
                        {
                            if (!(asc as Parser).has_been_run) continue;
                        }
                        ulong this_events_id = OutputHandler.SendEvent(new Service.Event()
                        {
                            ep_item_id = action.id,
                            event_type = Service.EventType.item_is_running
                        });
                        ulong id1 = OutputHandler.SendMessage("", OutputHandler.MessageType.general);
                        ulong id = OutputHandler.SendMessage("⇉Action: ", OutputHandler.MessageType.title, null, null, null, action.id, action.GetItemName());
                        bool is_run_success = action.Run();
                    }
                }
                catch (Exception e)
                {
                    // An exception ends the loop over this action's remaining ascendants.
                    // Processing continues with the next action.
                    EmailParserBackend.Static.EmailProcessor.HandleEmailAndParserItemException(e);
                    continue;
                }
            }
        }
    }
}
