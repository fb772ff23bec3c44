using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using EmailParserBackend.Google;
using EmailParserBackend.Static;

namespace EmailParserBackend.EmailSources {
    /// <summary>
    /// The mail of a Gmail account (the source's name is the account's address) that carries a label, read through
    /// the Gmail API with the token the account granted (Settings.oauth_credentials, GMail). Mail that gets the label
    /// after the first check is queued; each message's raw MIME text becomes an Email.
    /// </summary>
    [Serializable]
    [DataContract(Name = "SourceGmail")]
    public class EmailSourceGmail : EmailSource {
        [DataMember]
        public string label { get; set; } = "";

        // the ids of the messages with the label that were seen already; null until the first check
        [XmlIgnore] [IgnoreDataMember]
        HashSet<string> known_message_ids = null;
        [XmlIgnore] [IgnoreDataMember]
        string label_id = null;

        const int newest_messages_checked = 100;

        GoogleClient GetClient() {
            return new GoogleClient(OAuthServiceType.GMail, name);
        }

        string GetLabelId(GoogleClient client) {
            if (label_id == null)
                label_id = client.GetGmailLabelId(label);
            return label_id;
        }

        protected override void CheckForNewEmailsAndUpdateStatusIfRequiredSpecific() {
            try {
                GoogleClient client = GetClient();
                List<string> newest = client.ListGmailMessages(GetLabelId(client), null, 0, newest_messages_checked).Item1;
                if (known_message_ids == null)
                    known_message_ids = new HashSet<string>(newest);
                else {
                    // the list is newest first; the new ones are queued oldest first
                    List<string> new_ids = newest.Where(message_id => !known_message_ids.Contains(message_id)).Reverse().ToList();
                    if (new_ids.Count > 0) {
                        known_message_ids.UnionWith(new_ids);
                        EnqueueEmail(new_ids);
                        OutputHandler.SendEvent(new Service.Event() { ep_item_id = id, event_type = Service.EventType.inbox_email_list_changed });
                    }
                }
                if (newest.Count > 0)
                    LastEmails.UpdateLastKnownEmail(id, newest[0]);
                SetStatus("connected");
            } catch (Exception e) {
                SetStatus("Error: " + e.Message);
                consecutive_check_for_new_email_errors++;
            }
        }

        protected override Email GetEmailFromUidSpecific(string uid) {
            MailBee.Mime.MailMessage message = new MailBee.Mime.MailMessage();
            message.LoadMessage(GetClient().GetGmailRawMessage(uid));
            return new Email(message, uid, this);
        }

        protected override void CheckThatWeHaveTheEssentialParametersSpecific() {
            if (!name.Contains("@"))
                throw new Exception("The name of a Gmail source is the address of its account");
            if (string.IsNullOrWhiteSpace(label))
                throw new Exception("The Gmail label is missing");
        }

        protected override void ResetSpecific() {
            known_message_ids = null;
            label_id = null;
        }

        protected override void CheckAndFixNullPropertiesSpecific() {
            if (label == null) label = "";
        }

        protected override void TakeOtherEmailSourceSettingsSpecific(EmailSource the_older_one) {
            if (the_older_one is EmailSourceGmail older && older.name == name && older.label == label)
                known_message_ids = older.known_message_ids;
        }

        /// <summary>Queues the messages with the label that are newer than the one given.</summary>
        public override void EnqueueEmailsSince(string message_id) {
            GoogleClient client = GetClient();
            List<string> newest = client.ListGmailMessages(GetLabelId(client), null, 0, newest_messages_checked).Item1;
            int index = newest.IndexOf(message_id);
            if (index > 0)
                EnqueueEmail(newest.Take(index).Reverse().ToList());
        }

        /// <summary>Gmail lists the newest first, whatever the order asked; the search query is Gmail's own.</summary>
        public override Tuple<List<string>, int> GetListOfEmailUidsSpecific(string search_query, Service.EmailSortOrder sort_order, int page_number, int emails_per_page) {
            GoogleClient client = GetClient();
            return client.ListGmailMessages(GetLabelId(client), search_query, (page_number - 1) * emails_per_page, emails_per_page);
        }

        public override List<BriefEmail> GetListOfBriefEmailsSpecific(List<string> uids) {
            GoogleClient client = GetClient();
            var briefs = new List<BriefEmail>();
            foreach (string uid in uids) {
                MailBee.Mime.MailMessage message = new MailBee.Mime.MailMessage();
                message.LoadMessage(client.GetGmailRawMessage(uid));
                briefs.Add(new BriefEmail() {
                    email_source_id = id,
                    from = string.IsNullOrWhiteSpace(message.From.DisplayName) ? message.From.Email : message.From.DisplayName,
                    sent_date_time = message.Date,
                    subject = message.Subject,
                    uid = uid
                });
            }
            return briefs;
        }

        public override int GetPageNumberForEmailSpecific(string search_query, Service.EmailSortOrder sort_order, string email_uid) {
            return 0;
        }

        public override EmailSourceFeatureSet GetSupportedFeatures() {
            return new EmailSourceFeatureSet() { searching = true, sorting = false, listing = true, deleting = true };
        }

        /// <summary>Moves the message to the bin.</summary>
        public override void DeleteEmail(string email_uid) {
            GetClient().TrashGmailMessage(email_uid);
        }

        /// <summary>Gives the message the label and takes away this source's label and INBOX.</summary>
        public override void MoveEmailTo(Email email_being_moved, string label_or_folder_name) {
            GoogleClient client = GetClient();
            string target = client.GetGmailLabelId(label_or_folder_name);
            client.ModifyGmailMessageLabels(email_being_moved.fields.GetValue(ExtractedFieldNames.uid), new[] { target },
                new[] { GetLabelId(client), "INBOX" }.Where(l => l != target).Distinct());
        }
    }
}
