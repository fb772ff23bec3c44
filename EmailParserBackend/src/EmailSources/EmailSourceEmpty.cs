/*
 * Implements an email source that holds no emails. Its hooks for checking, validating, resetting
 * and taking over settings do nothing, and its lookups return null, empty lists or zero. The
 * feature set reports no searching, sorting, listing or deleting, and delete and move requests
 * only send a not-supported error message.
 */
using MailBee.ImapMail;
using System;
using System.Collections.Generic;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Util.Store;
using MailBee.Mime;
using AngleSharp;
using System.Runtime.Serialization;

namespace EmailParserBackend.EmailSources {
    [Serializable]
    [DataContract(Name = "SourceEmpty")]
    public class EmailSourceEmpty : EmailSource {
        public EmailSourceEmpty() : base() {
        }

        protected override void CheckForNewEmailsAndUpdateStatusIfRequiredSpecific() {
            
        }

        /// <summary>
        /// Null for every uid, since this source has no emails to return.
        /// </summary>
        protected override Email GetEmailFromUidSpecific(string uid) {
            return null;
        }

        protected override void CheckThatWeHaveTheEssentialParametersSpecific() {

        }

        protected override void ResetSpecific() {
            
        }

        protected override void TakeOtherEmailSourceSettingsSpecific(EmailSource old_email_source) {

        }

        protected override void CheckAndFixNullPropertiesSpecific() {

        }

        /// <summary>
        /// An empty uid list with a total count of 0, whatever the query, sort order or page.
        /// </summary>
        public override Tuple<List<string>, int> GetListOfEmailUidsSpecific(string search_query, Service.EmailSortOrder sort_order, int page_number, int emails_per_page) {
            return new Tuple<List<string>, int>(new List<string>(), 0);
        }

        public override List<BriefEmail> GetListOfBriefEmailsSpecific(List<string> uids) {
            return new List<BriefEmail>();
        }

        public override int GetPageNumberForEmailSpecific(string search_query, Service.EmailSortOrder sort_order, string email_uid) {
            return 0;
        }

        public override EmailSourceFeatureSet GetSupportedFeatures() {
            return new EmailSourceFeatureSet {
                searching = false,
                sorting = false,
                listing = false,
                deleting = false
            };
        }

        /// <summary>
        /// Reports the unsupported feature as an error message instead of throwing, so the caller
        /// continues.
        /// </summary>
        public override void DeleteEmail(string email_uid) {
            Static.OutputHandler.SendMessage(Exceptions.ep_feature_is_not_supported, Static.OutputHandler.MessageType.error);
        }

        public override void MoveEmailTo(Email email_being_moved, string label_or_folder_name) {
            Static.OutputHandler.SendMessage(Exceptions.ep_feature_is_not_supported, Static.OutputHandler.MessageType.error);
        }

        public override void EnqueueEmailsSince(string email_source_specific_param) {
            
        }
    }
}
