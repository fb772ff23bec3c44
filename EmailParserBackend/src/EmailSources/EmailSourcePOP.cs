/*
 * Polls a POP3 mailbox through the MailBee Pop3 client and turns its messages into queued emails,
 * paged UID listings and brief header summaries for the wider email source framework. One cached,
 * logged-in Pop3 connection is reused for up to 30 seconds. A dictionary from UID to the server's
 * current message number is kept alongside it, and a single lock object guards both in every
 * method that uses them. When no connection is open, a check for new emails only connects and
 * records the current UIDs as a baseline. Later checks fetch the UIDL list again, treat UIDs
 * absent from the previous dictionary as new, enqueue them and raise an inbox-changed event.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;
using MailBee.Pop3Mail;
using MailBee.Mime;
using MailBee.Security;
using MailBee;
using System.Xml.Serialization;
using System.Net.Http;

namespace EmailParserBackend.EmailSources
{
    /// <summary>
    /// Serialized under the data contract name SourcePOP; only the DataMember settings below are
    /// persisted, while the connection, lock and UID dictionary are rebuilt at runtime.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "SourcePOP")]
    public class EmailSourcePOP : EmailSource
    {
        [System.Runtime.Serialization.DataMember]
        public string server_address { get; set; } = "";

        /// <summary>
        /// Used as given for Connect; 995 is the standard port for POP3 over TLS.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public int server_port { get; set; } = 995;

        [System.Runtime.Serialization.DataMember]
        public string user_name { get; set; } = "";

        [System.Runtime.Serialization.DataMember]
        public string password { get; set; } = "";

        /// <summary>
        /// True selects TLS from the moment of connecting plus automatic authentication; false
        /// selects a plain connection with regular login.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool secure_connection { get; set; } = true;

        [System.Runtime.Serialization.DataMember]
        public bool use_default_port { get; set; } = true;


        /// <summary>
        /// Maps each UID to its message number in the current POP3 session; message numbers can
        /// shift after deletions, so lookups are only valid against the connection the dictionary
        /// was loaded from.
        /// </summary>
        [XmlIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        Dictionary<string, int> uids_index_dict = new Dictionary<string, int>();

        /// <summary>
        /// Taken by every method that touches the cached connection or the UID dictionary; Monitor
        /// locks are re-entrant, so methods that already hold it can call others that take it
        /// again.
        /// </summary>
        [XmlIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        object mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict = new object();

        /// <summary>
        /// Set when a new connection attempt starts and used to expire the cached connection after
        /// 30 seconds.
        /// </summary>
        [XmlIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        DateTime? last_cached_pop_interface_login = null;

        [XmlIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        Pop3 cached_pop_interface = null;

        public EmailSourcePOP() { }

        /// <summary>
        /// Runs one polling step; any exception is turned into a status message and increments the
        /// consecutive error counter rather than propagating.
        /// </summary>
        protected override void CheckForNewEmailsAndUpdateStatusIfRequiredSpecific()
        {
            try
            {
                lock(mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict)
                {
                    // A missing or dropped connection only rebuilds the baseline and returns, so
                    // messages that arrived while disconnected are absorbed into the baseline
                    // rather than enqueued.
                    if (cached_pop_interface == null || !cached_pop_interface.IsConnected) // no connection, need to connect and load all the UIDs
                    {
                        SetStatus("connecting to pop server and loading list of UIDs ...");
                        bool still_connected = false;
                        // Already inside the same lock, so this re-entry does not block;
                        // GetCachedPopInterface here creates and logs in a fresh connection.
                        lock(mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict)
                        {
                            Pop3 pop_interface = GetCachedPopInterface();
                            still_connected = pop_interface.IsConnected && pop_interface.IsLoggedIn;
                        }
                        if (still_connected)
                        {
                            SetStatus("WOW! still connected after the last backend request. quite impressed. Won't need to load UIDs list");
                            uids_index_dict = GetUidToIndexMappingDictFromPOPServer();
                        }
                        return;
                    }
                    // ok, we are connected and have a uid index dict, let's get the indices of the UIDs after the last one we knew about
                    Dictionary<string, int> server_uids_index_dict = GetUidToIndexMappingDictFromPOPServer();
                    // ToList runs the filter now, against the previous dictionary, before it is
                    // replaced on the next line; deferring it would compare the server list with
                    // itself and find nothing new.
                    List<KeyValuePair<string, int>> uids_larger_than_last_known_uid = server_uids_index_dict.Where(uid_index_kvp => IsUidHigherThanLastKnownUid(uid_index_kvp)).ToList();
                    uids_index_dict = server_uids_index_dict;
                    // An empty difference means no new mail, so no email is enqueued and no event
                    // is sent.
                    if (uids_larger_than_last_known_uid.Count > 0)
                    {
                        foreach (var uid_larger_than_last_known_uid in uids_larger_than_last_known_uid)
                        {
                            if (uids_index_dict.ContainsKey(uid_larger_than_last_known_uid.Key))
                                uids_index_dict[uid_larger_than_last_known_uid.Key] = uid_larger_than_last_known_uid.Value;
                            else if (uids_index_dict.ContainsKey(uid_larger_than_last_known_uid.Key) == false)
                                uids_index_dict.Add(uid_larger_than_last_known_uid.Key, uid_larger_than_last_known_uid.Value);
                        }
                        EnqueueEmail(uids_larger_than_last_known_uid.Select(kvp => kvp.Key).ToList());
                        ulong event_id = EmailParserBackend.Static.OutputHandler.SendEvent(new Service.Event()
                        {
                            ep_item_id = this.id,
                            event_type = Service.EventType.inbox_email_list_changed,
                        });
                    }
                }
            }
            catch (Exception _e)
            {
                SetStatus("error while checking for new emails, error messasge is: " + _e.Message);
                consecutive_check_for_new_email_errors++;
            }
        }

        /// <summary>
        /// Returns the cached connection if it is still connected, answers a NOOP and was logged in
        /// under 30 seconds ago. Otherwise it disconnects and disposes it and logs in a new one.
        /// For example, a connection opened 31 seconds ago is replaced even if healthy. Any
        /// exception during the health check is swallowed so that a broken connection simply falls
        /// through to reconnecting.
        /// </summary>
        Pop3 GetCachedPopInterface()
        {
            try
            {
                // check if there is a cached pop interface ...
                if (cached_pop_interface != null)
                {
                    // there is a cached pop3 interface, what if the connection was closed since then ...
                    if (cached_pop_interface.IsConnected && cached_pop_interface.Noop2())
                    {
                        if (last_cached_pop_interface_login.HasValue && (DateTime.Now - last_cached_pop_interface_login.Value) < new TimeSpan(0, 0, 30))
                        {
                            return cached_pop_interface;
                        }
                        else
                        {
                            bool disconnected = cached_pop_interface.Disconnect();
                            cached_pop_interface.Dispose();
                            cached_pop_interface = null;
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached with a non-null cache only when it was not connected or the health check
            // threw, so the stale object is disposed before being replaced.
            if (cached_pop_interface != null)
            {
                try
                {
                    cached_pop_interface.Dispose();
                }
                catch
                {
                }
            }

            // The timestamp is taken before Connect, so the 30-second window counts from the start
            // of the attempt.
            last_cached_pop_interface_login = DateTime.Now;
            cached_pop_interface = new Pop3();
            // Disables preloading of inbox data on connect, so message lists and UIDs are fetched
            // only when a method asks for them.
            cached_pop_interface.InboxPreloadOptions = Pop3InboxPreloadOptions.None;
            if (secure_connection == true)
                cached_pop_interface.SslMode = SslStartupMode.OnConnect;
            else cached_pop_interface.SslMode = SslStartupMode.Manual;

            cached_pop_interface.Connect(server_address, server_port);
            if (secure_connection == true)
            {
                bool logged_in = cached_pop_interface.Login(user_name, password, AuthenticationMethods.Auto);
            }
            else
            {
                bool logged_in = cached_pop_interface.Login(user_name, password, AuthenticationMethods.Regular);
            }

            return cached_pop_interface;
        }

        /// <summary>
        /// Event handler that writes bytes received from the server to the console, decoded with
        /// the platform default encoding.
        /// </summary>
        void PopInputDataFlow(object eventSource, DataTransferEventArgs dataTransferedVars)
        {
            Console.Write("Recieved : " + Encoding.Default.GetString(dataTransferedVars.Data));
        }
        /// <summary>
        /// Event handler that writes bytes sent to the server to the console in the same way.
        /// </summary>
        void PopOutputDataFlow(object eventSource, DataTransferEventArgs dataTransferedVars)
        {
            Console.Write(Encoding.Default.GetString(dataTransferedVars.Data));
        }
        // returns a dictonary of uids as the key and indices as the values
        Dictionary<string, int> GetUidToIndexMappingDictFromPOPServer()
        {
            // Sends a raw UIDL and parses its multi-line reply. It also reports the UID with the
            // highest message number as the last known email for this source.
            lock(mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict)
            {
                Dictionary<string, int> results_dict = new Dictionary<string, int>();
                Pop3 pop_interface = GetCachedPopInterface();
                bool executing_succeeded = pop_interface.ExecuteCustomCommand("UIDL", true);
                // now, go through all the ids to and save them in the dict
                Regex re = new Regex(@"^(\d+) (.*)$");
                var responses = pop_interface.GetServerResponse().Split('\r', '\n').Where(r => !String.IsNullOrEmpty(r));
                (String uid, int index) max_kvp = ("", 0);
                foreach (string response in responses)
                {
                    Match m = re.Match(response);
                    if (m.Success)
                    {
                        try
                        {
                            int index = int.Parse(m.Groups[1].Value);
                            // Add throws on a repeated UID and Parse throws on a number too large
                            // for int; both cases are caught below and that line is skipped.
                            results_dict.Add(m.Groups[2].Value, index);
                            if (index > max_kvp.index)
                                max_kvp = (m.Groups[2].Value, index);
                        }
                        catch
                        {
                            // skip lines with an unparsable index or a uid that was already added
                            continue;
                        }
                    }
                }
                EmailParserBackend.Static.LastEmails.UpdateLastKnownEmail(this.id, max_kvp.uid);
                return results_dict;
            }
        }
        /// <summary>
        /// Resolves the UID to a message number from the dictionary and downloads the full message.
        /// An unknown UID throws instead of downloading, and any exception reaches the caller
        /// unchanged.
        /// </summary>
        protected override Email GetEmailFromUidSpecific(string uid)
        {
            try
            {
                lock(mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict)
                {
                    Pop3 pop = GetCachedPopInterface();

                    // The dictionary is only refreshed by polling, deletion or reset, so a UID
                    // seen elsewhere may not yet be mapped.
                    if (!uids_index_dict.ContainsKey(uid))
                    {
                        throw new Exception("can't find email with UID: " + uid + ", the pop Email source just now has refreshed its uids and or wasn't properly refreshed at the last EnqueueEmails event");
                    }

                    Email result = new Email(pop.DownloadEntireMessage(uids_index_dict[uid]), uid, this);
                    return result;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Validates settings before use by throwing on the first failing check: the name must be 1
        /// to 100 letters, digits, spaces, underscores or hyphens, and the server address, user
        /// name and password must be non-empty.
        /// </summary>
        protected override void CheckThatWeHaveTheEssentialParametersSpecific()
        {
            // Check if the name is null or doesn't match the specified pattern
            if (this.name == null || !Regex.IsMatch(this.name, @"^[a-zA-Z0-9 _-]{1,100}$"))
            {
                throw new Exception(
                    "This email source doesn't have a valid name. A valid name should be a string of alphanumeric characters with a maximum length of 100.");
            }

            // Check if the server address is null or empty
            if (this.server_address == null || string.IsNullOrEmpty(this.server_address))
            {
                throw new Exception("This email source doesn't have a valid server_address.");
            }

            // Check if the user name is null or empty
            if (this.user_name == null || string.IsNullOrEmpty(this.user_name))
            {
                throw new Exception("This email source doesn't have a valid user_name.");
            }

            // Check if the password is null or empty
            if (this.password == null || string.IsNullOrEmpty(this.password))
            {
                throw new Exception("This email source doesn't have a valid password.");
            }
        }

        /// <summary>
        /// Drops the connection and forgets all known UIDs, so the next poll rebuilds the baseline
        /// from scratch; errors while disconnecting or disposing are ignored.
        /// </summary>
        protected override void ResetSpecific()
        {
            try
            {
                lock(mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict)
                {
                    if (cached_pop_interface != null)
                    {
                        if (cached_pop_interface.IsConnected)
                        {
                            try
                            {
                                cached_pop_interface.Disconnect();
                            }
                            catch
                            {
                            }
                        }
                        cached_pop_interface.Dispose();
                        cached_pop_interface = null;
                    }
                    uids_index_dict.Clear();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Both fields are excluded from serialization, and data contract deserialization does not
        /// run field initializers, so a deserialized instance has them null until this recreates
        /// them.
        /// </summary>
        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict == null)
            {
                mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict = new object();
            }
            if (this.uids_index_dict == null)
            {
                uids_index_dict = new Dictionary<string, int>();
            }
        }
        /// <summary>
        /// Carries the known UIDs over from the replaced source of the same type so the next poll
        /// does not treat existing mail as new. The dictionary object itself is shared, not copied.
        /// </summary>
        protected override void TakeOtherEmailSourceSettingsSpecific(EmailSource old_email_source)
        {
            if (this.GetType() != old_email_source.GetType())
            {
                return;
            }
            this.uids_index_dict = (old_email_source as EmailSourcePOP).uids_index_dict;
        }
        /// <summary>
        /// Pages through the server's UID list in reverse order, newest message number first, with
        /// a 1-based page number. For example, page 2 with 20 per page skips 20 and takes the next
        /// 20. The search query and sort order are not used. The total returned is the size of the
        /// cached dictionary, not of the freshly fetched list.
        /// </summary>
        public override System.Tuple<List<string>, int> GetListOfEmailUidsSpecific(string search_query, Service.EmailSortOrder sort_order, int page_number, int emails_per_page)
        {
            try
            {
                lock (mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict)
                {
                    List<string> result = new List<string>();
                    int start_index = (page_number - 1) * emails_per_page;
                    var uids = this.GetCachedPopInterface().GetMessageUids().Reverse().Skip(start_index).Take(emails_per_page);
                    return new System.Tuple<List<string>, int>(uids.Select(h => h.ToString()).ToList(), this.uids_index_dict.Count);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Searching and sorting are not supported, so no page position is computed and 0 is
        /// returned for every input.
        /// </summary>
        public override int GetPageNumberForEmailSpecific(string search_query, Service.EmailSortOrder sort_order, string email_uid)
        {
            return 0;
        }
        /// <summary>
        /// No move is performed; the caller is informed through an error message instead.
        /// </summary>
        public override void MoveEmailTo(Email email_being_moved, string label_or_folder_name)
        {
            var event_id = EmailParserBackend.Static.OutputHandler.SendMessage("This email source doesn't support labeling, folders or moving emails between anything ...", EmailParserBackend.Static.OutputHandler.MessageType.error);
        }
        /// <summary>
        /// Fetches headers for the given UIDs with as few server requests as possible. It maps each
        /// UID to its message number, groups consecutive numbers into ranges and downloads each
        /// range's headers in one call. UIDs not in the dictionary are silently left out. A UID
        /// repeated in the input makes the reverse dictionary's Add throw.
        /// </summary>
        public override List<BriefEmail> GetListOfBriefEmailsSpecific(List<string> uids)
        {
            try
            {
                lock (mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict)
                {
                    #region get a list of tuples of ranges of indecies of emails that we want :-)
                    List<int> list_of_email_indecies = new List<int>();
                    Dictionary<int, string> reverse_index_uid_dict = new Dictionary<int, string>();
                    foreach(String uid in uids)
                    {
                        if(uids_index_dict.ContainsKey(uid))
                        {
                            list_of_email_indecies.Add(uids_index_dict[uid]);
                            reverse_index_uid_dict.Add(uids_index_dict[uid], uid);
                        }
                    }

                    // For example, message numbers 3, 4, 5 and 9 become ranges (3,5) and (9,9),
                    // giving two header requests of 3 and 1 messages.
                    List<Tuple<int, int>> list_of_email_index_ranges = GetListOfRangesFromListOfEmailIndecies(list_of_email_indecies);
                    #endregion

                    var pop = this.GetCachedPopInterface();

                    List<BriefEmail> brief_emails = new List<BriefEmail>();
                    foreach (Tuple<int, int> range in list_of_email_index_ranges)
                    {
                        var headers = pop.DownloadMessageHeaders(range.Item1, range.Item2 - range.Item1 + 1);
                        foreach (MailBee.Mime.MailMessage header in headers)
                        {
                            string email_address;
                            // Shows the sender's display name when it has one, otherwise the bare
                            // address.
                            if (string.IsNullOrWhiteSpace(header.From.DisplayName) == true) email_address = header.From.Email;
                            else email_address = header.From.DisplayName;

                            brief_emails.Add(new BriefEmail()
                            {
                                uid = reverse_index_uid_dict[header.IndexOnServer],
                                subject = header.Subject,
                                from = email_address,
                                sent_date_time = header.Date,
                                email_source_id = this.id,
                            });
                        }
                    }
                    return brief_emails;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Sorts the numbers and, from each start, counts how many consecutive integers are present
        /// to form an inclusive start-end range. Tracing 3, 4, 5, 9: starting at 3 finds 3, 4 and 5
        /// but not 6, so delta is 3 and the range is (3,5). The index then skips to 9, which gives
        /// (9,9). An empty list yields no ranges.
        /// </summary>
        private List<Tuple<int, int>> GetListOfRangesFromListOfEmailIndecies(List<int> email_indecies)
        {
            var email_indecies_array = email_indecies.OrderBy(i => i).ToArray();
            var result = new List<Tuple<int, int>>();
            for (int i = 0; i < email_indecies_array.Length; i++)
            {
                int range_start = email_indecies_array[i];
                int delta = 0;
                int j = range_start;
                while (true)
                {
                    if (Array.IndexOf(email_indecies_array, j) == -1) break;
                    delta += 1;
                    j += 1;
                }

                if (delta != 0)
                {
                    result.Add(new Tuple<int, int>(range_start, email_indecies_array[i + delta - 1]));

                    // Together with the loop's own increment this moves i past the delta values
                    // just covered.
                    i += delta - 1;
                }
            }
            return result;
        }

        /// <summary>
        /// Search and sort flags are false, matching the ignored query and sort parameters in the
        /// listing methods.
        /// </summary>
        public override EmailSource.EmailSourceFeatureSet GetSupportedFeatures()
        {
            return new EmailSourceFeatureSet()
            {
                searching = false,
                sorting = false,
                listing = true,
                deleting = true,
            };
        }

        /// <summary>
        /// Marks the message deleted and then disconnects, because POP3 servers only remove marked
        /// messages when the session ends with QUIT. The follow-up call finds the connection closed
        /// and logs in again. The dictionary is then reloaded, since the server renumbers the
        /// remaining messages.
        /// </summary>
        public override void DeleteEmail(string email_uid)
        {
            lock (mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict)
            {
                Pop3 pop = this.GetCachedPopInterface();
                if (uids_index_dict.ContainsKey(email_uid) == false)
                {
                    throw new Exception("can't find index of of email based on email uid, this shouldn't happen but somehow appears to have happened ...");
                }
                int index_of_email_that_is_being_deleted = uids_index_dict[email_uid];
                pop.DeleteMessage(index_of_email_that_is_being_deleted);
                bool b = cached_pop_interface.Disconnect();
                Pop3 new_pop = this.GetCachedPopInterface();
                uids_index_dict = GetUidToIndexMappingDictFromPOPServer();
            }
        }

        /// <summary>
        /// Enqueues every message after the given UID by message number. For example, if that UID
        /// is message 7 of 10, the UIDs of 8, 9 and 10 are enqueued. Nothing happens if the UID
        /// resolves to a non-positive number or is already the last message.
        /// </summary>
        public override void EnqueueEmailsSince(string uid_of_last_known_email)
        {
            lock(mutex_using_cached_logged_in_pop_interface_and_or_the_uids_index_dict)
            {
                var pop_interface = GetCachedPopInterface();
                if (pop_interface.IsConnected && pop_interface.IsLoggedIn)
                {
                    int index_of_last_known_email = cached_pop_interface.GetMessageIndexFromUid(uid_of_last_known_email);
                    int count_of_emails_here = cached_pop_interface.InboxMessageCount;
                    if (index_of_last_known_email <= 0 || index_of_last_known_email >= count_of_emails_here)
                    {
                        return;
                    }
                    List<string> uids = new List<string>();
                    for (int i = index_of_last_known_email + 1; i <= count_of_emails_here; i++)
                    {
                        string tmp = pop_interface.GetMessageUidFromIndex(i);
                        if (tmp != null) uids.Add(tmp);
                    }
                    if (uids.Count > 0)
                        EnqueueEmail(uids);
                }
            }
        }


        /// <summary>
        /// Does not compare UID values; a UID counts as higher simply when the current dictionary
        /// has not seen it, because POP3 UIDs are opaque strings without an order.
        /// </summary>
        bool IsUidHigherThanLastKnownUid(KeyValuePair<string, int> uid_index_kvp)
        {
            return !uids_index_dict.ContainsKey(uid_index_kvp.Key);
        }
    }
}
