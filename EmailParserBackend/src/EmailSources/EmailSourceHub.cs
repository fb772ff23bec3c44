/*
 * Defines an email source with no behaviour of its own: checking, resetting, taking settings,
 * moving and enqueueing do nothing, and GetEmailFromUidSpecific returns null. Listing, page lookup
 * and deletion throw NotSupportedException, and every feature flag is false. Its only state is the
 * serialized get_email_from list, which the null fix-up replaces with an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using static EmailParserBackend.Service;

namespace EmailParserBackend.EmailSources {
    [Serializable]
    [DataContract(Name = "SourceHub")]
    public class EmailSourceHub : EmailSource {

        /// <summary>
        /// Serialized list of ints that this class never reads beyond the null fix-up.
        /// </summary>
        [DataMember]
        private List<int> get_email_from;

        public EmailSourceHub() { }

        protected override void CheckForNewEmailsAndUpdateStatusIfRequiredSpecific() {
        }

        protected override Email GetEmailFromUidSpecific(string uid) {
            // Returns null instead of throwing, unlike the listing members.
            return null;
        }

        protected override void CheckThatWeHaveTheEssentialParametersSpecific() {
        }

        protected override void ResetSpecific() {
        }

        protected override void TakeOtherEmailSourceSettingsSpecific(EmailSource old_email_source) {
        }

        protected override void CheckAndFixNullPropertiesSpecific() {
            if (get_email_from == null) { get_email_from = new List<int>(); }
        }

        public override Tuple<List<string>, int> GetListOfEmailUidsSpecific(string search_query, EmailSortOrder sort_order, int page_number, int emails_per_page) {
            throw new NotSupportedException();
        }

        public override List<BriefEmail> GetListOfBriefEmailsSpecific(List<string> uids) {
            throw new NotSupportedException();
        }

        public override int GetPageNumberForEmailSpecific(string search_query, EmailSortOrder sort_order, string email_uid) {
            throw new NotSupportedException();
        }

        public override EmailSourceFeatureSet GetSupportedFeatures() {
            return new EmailSourceFeatureSet {
                searching = false,
                sorting = false,
                listing = false,
                deleting = false,
            };
        }

        public override void DeleteEmail(string email_uid) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Does nothing, while DeleteEmail throws.
        /// </summary>
        public override void MoveEmailTo(Email email_being_moved, string label_or_folder_name) {
        }

        public override void EnqueueEmailsSince(string email_source_specific_param) {
        }
    }
}
