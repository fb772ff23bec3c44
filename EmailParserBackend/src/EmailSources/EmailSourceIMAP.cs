/*
 * Watches one IMAP mailbox folder for new messages and serves listings, envelopes, whole messages,
 * moves and deletes from it through MailBee. All commands go over one cached, logged-on connection
 * that is rebuilt when NOOP fails. When the server supports IDLE, a second connection sits idle,
 * and its EXISTS notifications start a one-second timer that compares the inbox UIDs with a
 * UID-to-received-date dictionary; otherwise the periodic check polls the same comparison. UIDs
 * missing from the dictionary get their dates stored and are enqueued. Code that needs both locks
 * always takes the connection lock before the dictionary lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace EmailParserBackend.EmailSources
{
  /// <summary>
  /// Only the DataMember properties are persisted. DataContractSerializer creates instances without
  /// running the constructor or field initializers, so the mutexes, dictionary and timer can be
  /// null afterwards until CheckAndFixNullPropertiesSpecific recreates them.
  /// </summary>
  [Serializable]
  [DataContract(Name = "SourceIMAP")]
  public class EmailSourceIMAP : EmailSource
  {
    /// <summary>
    /// Shared command connection, created lazily by GetLoggedOnImapInterface; every command on it
    /// is sent while holding mutex_using_cached_logged_on_imap_interface.
    /// </summary>
    [XmlIgnore] [IgnoreDataMember]
    private MailBee.ImapMail.Imap cached_imap_interface;
    /// <summary>
    /// Separate connection kept in IDLE state; its DataReceived event feeds idle_DataReceived, and
    /// it is replaced when it stops idling or is older than five minutes.
    /// </summary>
    [IgnoreDataMember] [XmlIgnore]
    private MailBee.ImapMail.Imap imap_interface_for_idling;
    /// <summary>
    /// Null means the server has not been asked yet; AreIMAPIdleExtensionsSupported fills it and
    /// ResetSpecific clears it.
    /// </summary>
    [IgnoreDataMember] [XmlIgnore]
  	private bool? is_imap_idling_supported;
    /// <summary>
    /// Volatile because it is read outside the locks by the timer callback and background tasks; it
    /// is true only after a complete envelope download into the dictionary succeeded.
    /// </summary>
    [IgnoreDataMember] [XmlIgnore]
    private volatile bool is_filled_uid_date_dict;
    [IgnoreDataMember] [XmlIgnore]
  	private System.Timers.Timer timer_deferred_download_uids_call; // Note: Gmail could send us a lot of idle notifications in a short period of time

    // Constructor
    private EmailSourceIMAP()
    {
      // One-shot 1000 ms delay, disabled until idle data or a check starts it; the same setup is
      // repeated in CheckAndFixNullPropertiesSpecific for deserialized instances.
      timer_deferred_download_uids_call = new System.Timers.Timer(1000.0);
      timer_deferred_download_uids_call.AutoReset = false;
      timer_deferred_download_uids_call.Enabled = false;
      timer_deferred_download_uids_call.Elapsed += Timer_deferred_download_uids_call_elapsed;
    } //EmailSourceIMAP

    [DataMember]
    public string server_address { get; set; }
    /// <summary>
    /// Passed to Connect unchanged; the default 993 goes with the default secure_connection of
    /// true.
    /// </summary>
    [DataMember]
    public int server_port { get; set; } = 993;
    [DataMember]
    public bool secure_connection { get; set; } = true;
    [DataMember]
    public bool use_default_port { get; set; } = true;
    [DataMember]
    public string user_name { get; set; }
    [DataMember]
    public string password { get; set; }
    /// <summary>
    /// Selected on every new connection and again before each delete, so UIDs and sequence ranges
    /// refer to this folder.
    /// </summary>
    [DataMember]
    public string inbox_imap_folder { get; set; } = "INBOX";

    /// <summary>
    /// Reentrant monitor guarding cached_imap_interface; nested locks on the same thread, as when
    /// MoveEmailTo calls GetFolders, do not block.
    /// </summary>
    [IgnoreDataMember][XmlIgnore]
    private object mutex_using_cached_logged_on_imap_interface = new object();
    /// <summary>
    /// Compared with DateTime.Now to force a fresh idling connection every five minutes.
    /// </summary>
    [XmlIgnore][IgnoreDataMember]
    private DateTime imap_interface_for_idling_creation_time = DateTime.MinValue;
    [XmlIgnore][IgnoreDataMember]
    private object mutex_using_dictionary_of_email_uid_date = new object();
    /// <summary>
    /// Maps each known inbox UID to the server's received date; a UID absent here counts as a new
    /// email, and the dates give the ordering when the server lacks SORT.
    /// </summary>
    [XmlIgnore][IgnoreDataMember]
    private Dictionary<long, DateTime> dictionary_of_email_uid_date = new Dictionary<long, DateTime>();


    /// <summary>
    /// Called by the base check loop. Without IDLE it polls for new UIDs each call; with IDLE it
    /// only rebuilds the idling connection when needed, leaving detection to notifications.
    /// </summary>
    protected override void CheckForNewEmailsAndUpdateStatusIfRequiredSpecific()
    {
      // Note: do not call base, as we'll call methods to handle new emails ourselves
      try
      {
        // Connects or verifies the command connection first, so connection and login failures end
        // up in the catch and become the status.
        MailBee.ImapMail.Imap imap_inteface = GetLoggedOnImapInterface();

        if (!AreIMAPIdleExtensionsSupported())
        {
          // The first poll only records the existing inbox; DownloadReceivedEmailsSinceLastChecked
          // returns early until the flag is set, so messages already present at startup are not
          // enqueued.
          if (!is_filled_uid_date_dict)
            FillDictionaryOfUidsAndDatesOfEmailsInTheInbox();

          DownloadReceivedEmailsSinceLastChecked();

          SetStatus("connected (IDLE extensions are not supported)");
        }
        else if (imap_interface_for_idling == null || imap_interface_for_idling.IsAborted || !imap_interface_for_idling.IsConnected || !imap_interface_for_idling.IsIdle || (DateTime.Now - imap_interface_for_idling_creation_time) > new TimeSpan(0, 5, 0))
        {
          // Destroy any old idling object, recreate it, and do IMAP idles on it
          SetStatus("Recreating IMAP IDLE instance.");
          // Reached when the idling connection is missing, aborted, disconnected, no longer idle,
          // or more than five minutes old.
          CreateAndLogOnImapInterfaceForIdling();

          // Polls every 500 ms for the background Idle task to take effect, at most 16 times, so
          // up to 8 seconds.
          int attempts = 0;
          do
          {
            System.Threading.Thread.Sleep(500);
            attempts++;
          }
          while(!imap_interface_for_idling.IsIdle && attempts < 16);

          if (!imap_interface_for_idling.IsIdle)
          {
            // Tears down both connections and clears the dictionary, so the next check starts
            // again from login and a full fill.
            ResetSpecific();

            SetStatus("Could not idle using new IMAP connection because the server did not enter an idle state after one second.");
            // Counts the failed attempt for the base class's error tracking.
            consecutive_check_for_new_email_errors++; // Setting status to other than "success" increments this
          }
          else
          {
            SetStatus("connected, idling");
            // Runs off the checking thread: fills the dictionary the first time, otherwise starts
            // the timer to catch anything that arrived while the idling connection was being
            // rebuilt.
            System.Threading.Tasks.Task.Run(() =>
            {
              if (!is_filled_uid_date_dict)
                FillDictionaryOfUidsAndDatesOfEmailsInTheInbox();
              else
                timer_deferred_download_uids_call.Start();
            });
          }
        }
      }
      catch(Exception error)
      {
        // Any failure, including one thrown from CreateAndLogOnImapInterfaceForIdling, becomes the
        // status text instead of propagating.
        SetStatus("Exception occurred: " + error.Message);
        consecutive_check_for_new_email_errors++; // Setting status to other than "success" increments this
      }
    } //CheckForNewEmailsAndUpdateStatusIfRequiredSpecific

    /// <summary>
    /// Looks up the envelope by UID first so a missing message gives a clear exception, then
    /// downloads the full message with the UID from that envelope.
    /// </summary>
    protected override Email GetEmailFromUidSpecific(string uid)
    {
      try
      {
        MailBee.ImapMail.Imap imap_inteface = GetLoggedOnImapInterface();

        lock(mutex_using_cached_logged_on_imap_interface)
        {
          // The true argument makes the string a UID set rather than a sequence number.
          MailBee.ImapMail.EnvelopeCollection envelope_collection = imap_inteface.DownloadEnvelopes(uid, true);
          if (envelope_collection.Count == 0)
            throw new Exception("Could not get date from envelope for email uid \"" + uid + "\".");

          return new Email(imap_inteface.DownloadEntireMessage(envelope_collection[0].Uid, true), uid, this);
        }
      }
      catch
      {
        throw;
      }
    } //GetEmailFromUidSpecific

    protected override void CheckThatWeHaveTheEssentialParametersSpecific()
    {
      // The name must contain at least one non-whitespace character; server address, user name and
      // password must not be blank.
      if (name == null || !System.Text.RegularExpressions.Regex.IsMatch(name, "\\S"))
        throw new Exception("Cannot get emails for this service because its name is not set to a valid form.");

      if (server_address == null || string.IsNullOrWhiteSpace(server_address))
        throw new Exception("Cannot get emails for this service because its server address is not set to a valid form.");

      if (user_name == null || string.IsNullOrWhiteSpace(user_name))
        throw new Exception("Cannot get emails for this service because its user name is not set to a valid form.");

      if (password == null || string.IsNullOrWhiteSpace(password))
        throw new Exception("Cannot get emails for this service because its password is not set to a valid form.");
    } //CheckThatWeHaveEssentialParameters

    /// <summary>
    /// Errors are swallowed so a reset always completes as far as it can.
    /// </summary>
    protected override void ResetSpecific()
    {
      try
      {
        DestroyCachedLoggedOnImapInterface();
      
        is_imap_idling_supported = null;

        is_filled_uid_date_dict = false;
        // Replaced with a new empty dictionary while the flag is cleared, so the next check
        // refills it from the server.
        dictionary_of_email_uid_date = new Dictionary<long, DateTime>();

        DestroyImapInterfaceForIdling();
      }
      catch
      {
      }
    } //ResetSpecific

    /// <summary>
    /// Records every inbox message's UID and received date, selecting messages by sequence range
    /// "ALL" and requesting only the internal date.
    /// </summary>
    private void FillDictionaryOfUidsAndDatesOfEmailsInTheInbox()
    {
      MailBee.ImapMail.Imap imap_interface = GetLoggedOnImapInterface();

      lock(mutex_using_cached_logged_on_imap_interface)
      lock(mutex_using_dictionary_of_email_uid_date)
      {
        bool filled = false;
        try
        {
          // Cleared first; if the download throws, the dictionary may be partly filled but the
          // flag stays false, so the next check tries again.
          dictionary_of_email_uid_date.Clear();
          foreach(MailBee.ImapMail.Envelope envelope in imap_interface.DownloadEnvelopes("ALL", false, MailBee.ImapMail.EnvelopeParts.InternalDate, 0))
            dictionary_of_email_uid_date.Add(envelope.Uid, envelope.DateReceived);
          filled = true;

          // Reports the UID of the last entry as this source's last known email.
          if (dictionary_of_email_uid_date.Count > 0)
            EmailParserBackend.Static.LastEmails.UpdateLastKnownEmail(id, dictionary_of_email_uid_date.Last().Key.ToString());
        }
        catch
        {
        }
        finally
        {
          // Set in finally so that any exception leaves the flag false.
          is_filled_uid_date_dict = filled;
        }
      }
    } //FillDictionaryOfUidsAndDatesOfEmailsInTheInbox

    protected override void TakeOtherEmailSourceSettingsSpecific(EmailSource old_email_source)
    {
      // Only another IMAP source can hand over its state; otherwise the new instance keeps its
      // own.
      if (GetType() != old_email_source.GetType())
	      return;
 
      EmailSourceIMAP old_email_source_imap = (EmailSourceIMAP) old_email_source;
      // Carries over the dictionary, both connections, the connection mutex and the fill flag, so
      // replacing the settings object does not force a reconnect or refill.
      dictionary_of_email_uid_date = old_email_source_imap.dictionary_of_email_uid_date;
      cached_imap_interface = old_email_source_imap.cached_imap_interface;
      mutex_using_cached_logged_on_imap_interface = old_email_source_imap.mutex_using_cached_logged_on_imap_interface;
      imap_interface_for_idling = old_email_source_imap.imap_interface_for_idling;
      is_filled_uid_date_dict = old_email_source_imap.is_filled_uid_date_dict;
    } //TakeOtherEmailSourceSettingsSpecific

    /// <summary>
    /// Recreates the runtime fields that come back null after deserialization, with the same timer
    /// setup as the constructor.
    /// </summary>
    protected override void CheckAndFixNullPropertiesSpecific()
    {
      if (mutex_using_cached_logged_on_imap_interface == null)
        mutex_using_cached_logged_on_imap_interface = new object();

      if (mutex_using_dictionary_of_email_uid_date == null)
        mutex_using_dictionary_of_email_uid_date = new object();

      if (dictionary_of_email_uid_date == null)
        dictionary_of_email_uid_date = new Dictionary<long, DateTime>();

      if (timer_deferred_download_uids_call == null)
      {
        timer_deferred_download_uids_call = new System.Timers.Timer(1000.0);
        timer_deferred_download_uids_call.AutoReset = false;
        timer_deferred_download_uids_call.Enabled = false;
        timer_deferred_download_uids_call.Elapsed += Timer_deferred_download_uids_call_elapsed;
      }
    } //CheckAndFixNullPropertiesSpecific

    private bool AreIMAPIdleExtensionsSupported()
    {
      // Asked once per connection lifetime; the answer is reused until ResetSpecific clears it.
      if (is_imap_idling_supported != null)
        return is_imap_idling_supported.Value;

      MailBee.ImapMail.Imap imap_interface = GetLoggedOnImapInterface();

      lock(mutex_using_cached_logged_on_imap_interface)
        is_imap_idling_supported = (imap_interface.GetExtension("IDLE") != null);

      return is_imap_idling_supported.Value;
    } //AreIMAPIdleExtensionsSupported

    /// <summary>
    /// Returns one page of UIDs plus the total match count. page_number starts at 1: page 3 with 20
    /// per page skips 40 and takes the next 20.
    /// </summary>
    public override Tuple<List<string>, int> GetListOfEmailUidsSpecific(string search_query, Service.EmailSortOrder sort_order, int page_number, int emails_per_page)
    {
      try
      {
        MailBee.ImapMail.Imap imap_interface = GetLoggedOnImapInterface();

        lock(mutex_using_cached_logged_on_imap_interface)
        {
          string imap_search_query;
          // An empty query lists everything; otherwise the subject is searched with the query
          // quoted, excluding messages flagged deleted.
          if (string.IsNullOrEmpty(search_query))
            imap_search_query = "ALL";
          else
            imap_search_query = "ALL NOT DELETED SUBJECT " + MailBee.ImapMail.ImapUtils.ToQuotedString(search_query); // Note: string.IsNullOrWhiteSpace is not used here because we'd want to be able to search for spaces, for instance

          // Get emails or email UIDs...
          if (imap_interface.GetExtension("SORT") != null)
          {
            string imap_sort_method;
            switch(sort_order)
            {
              // Server-side sort keys; any sort order not listed falls back to arrival order.
              case Service.EmailSortOrder.by_date_ascending: imap_sort_method = "ARRIVAL"; break;
              case Service.EmailSortOrder.by_date_descending: imap_sort_method = "REVERSE ARRIVAL"; break;
              case Service.EmailSortOrder.by_sender_address_ascending: imap_sort_method = "FROM"; break;
              case Service.EmailSortOrder.by_sender_address_descending: imap_sort_method = "REVERSE FROM"; break;
              default: imap_sort_method = "ARRIVAL"; break;
            }

            // Passing true makes the search return UIDs, hence the UidCollection cast.
            MailBee.ImapMail.UidCollection ucol = (MailBee.ImapMail.UidCollection) imap_interface.SortedSearch(true, imap_search_query, null, imap_sort_method);

            List<long> sorted_emails_uids = ucol.ToArray().ToList();

            // The second item is the total number of matches, not the page size.
            return new Tuple<List<string>, int>(sorted_emails_uids.Skip(emails_per_page * (page_number - 1)).Take(emails_per_page).Select(uid => uid.ToString()).ToList(), ucol.Count);
          }
          else
          {
            // Without SORT, ordering comes from the dictionary, newest first, whatever sort_order
            // was asked for.
            lock(mutex_using_dictionary_of_email_uid_date)
            {
              MailBee.ImapMail.UidCollection uncol = (MailBee.ImapMail.UidCollection) imap_interface.Search(true, imap_search_query, null);

              List<long> unsorted_emails_uids = uncol.ToArray().ToList();

              // NOTE: if we got any updated emails since we last downloaded UIDs and dates for all emails, download UIDs and dates for those emails and add them to the global dictionary, under lock as well
              IEnumerable<string> uids_for_which_to_download_dates = unsorted_emails_uids.Where(uid => !dictionary_of_email_uid_date.ContainsKey(uid)).Select(uid => uid.ToString());
              // UIDs without a stored date get it downloaded in one request as a comma-separated
              // set, e.g. "101,102,105".
              if (uids_for_which_to_download_dates.Count() > 0)
              {
                string uids_for_which_to_download_dates_combined = uids_for_which_to_download_dates.Aggregate((x, y) => x.ToString() + "," + y.ToString());

                foreach(MailBee.ImapMail.Envelope envelope in imap_interface.DownloadEnvelopes(uids_for_which_to_download_dates_combined, true, MailBee.ImapMail.EnvelopeParts.InternalDate, 0))
                  dictionary_of_email_uid_date.Add(envelope.Uid, envelope.DateReceived);
              }

              // A UID whose date still could not be fetched is left off the pages but is still
              // counted in the total.
              IOrderedEnumerable<long> sorted_emails_uids = unsorted_emails_uids.Where(uid => dictionary_of_email_uid_date.ContainsKey(uid)).OrderByDescending(uid => dictionary_of_email_uid_date[uid]);

              return new Tuple<List<string>, int>(sorted_emails_uids.Skip(emails_per_page * (page_number - 1)).Take(emails_per_page).Select(uid => uid.ToString()).ToList(), uncol.Count);
            }
          }
        }
      }
      catch
      {
        throw;
      }
    } //GetListOfEmailUidsSpecific

    /// <summary>
    /// Returns sender, date and subject for the given UIDs, in the same order as the input list.
    /// </summary>
    public override List<BriefEmail> GetListOfBriefEmailsSpecific(List<string> uids)
    {
      try
      {
        MailBee.ImapMail.Imap imap_interface = GetLoggedOnImapInterface();
        
        lock(mutex_using_cached_logged_on_imap_interface)
        {
          string uids_combined = string.Join(",", uids);
          MailBee.ImapMail.EnvelopeCollection envelope_collection;
          // An empty mailbox or empty UID list skips the server request and yields an empty
          // result.
          if (imap_interface.MessageCount > 0 && uids.Count > 0)
            envelope_collection = imap_interface.DownloadEnvelopes(uids_combined, true, MailBee.ImapMail.EnvelopeParts.InternalDate | MailBee.ImapMail.EnvelopeParts.Envelope, 0); // Note: for some reason, Download_MESSAGE_SIZE doesn't seem to work *when using this particular function* on for instance a certain Russian email provider
          else
            envelope_collection = new MailBee.ImapMail.EnvelopeCollection();

          List<BriefEmail> briefs = new List<BriefEmail>();

          Dictionary<string, BriefEmail> dictionary_of_by_uid_output_briefs = new Dictionary<string, BriefEmail>();
          foreach(MailBee.ImapMail.Envelope envelope in envelope_collection)
          {
            try
            {
              string from;
              // Uses the display name when present, otherwise the bare address.
              if (!string.IsNullOrEmpty(envelope.From.DisplayName))
                from = envelope.From.DisplayName;
              else
                from = envelope.From.Email;

              // Add throws on a repeated UID; the catch then skips that envelope, as it does one
              // that fails while being read.
              dictionary_of_by_uid_output_briefs.Add(envelope.Uid.ToString(), new BriefEmail() { email_source_id = id, from = from, sent_date_time = envelope.Date, subject = envelope.Subject, uid = envelope.Uid.ToString() } );
            }
            catch
            {
            }
          }
          // Rebuilds the input order; requested UIDs the server did not return are left out.
          foreach(string uid in uids)
          {
            try
            {
              if (dictionary_of_by_uid_output_briefs.ContainsKey(uid))
                briefs.Add(dictionary_of_by_uid_output_briefs[uid]);
            }
            catch
            {
            }
          }

          // Without SORT, dates fetched here are kept so later listings need not download them
          // again; ContainsKey prevents duplicate-key exceptions.
          if (imap_interface.GetExtension("SORT") == null)
          {
            lock(mutex_using_dictionary_of_email_uid_date)
            {
              foreach(MailBee.ImapMail.Envelope envelope in envelope_collection)
              {
                if (!dictionary_of_email_uid_date.ContainsKey(envelope.Uid))
                  dictionary_of_email_uid_date.Add(envelope.Uid, envelope.DateReceived);
              }
            }
          }
          return briefs;
        }
      }
      catch
      {
        throw;
      }
    } //GetListOfBriefEmailsSpecific

    public override int GetPageNumberForEmailSpecific(string search_query, Service.EmailSortOrder sort_order, string email_uid)
    {
      return 0; // Not implemented (as of 2024-04-29) because we don't have any way to reach it
    } //GetPageNumberForEmailSpecific

    /// <summary>
    /// Sorting depends on the server's SORT capability and is reported false if connecting fails;
    /// the other features are always reported true.
    /// </summary>
    public override EmailSourceFeatureSet GetSupportedFeatures()
    {
      EmailSourceFeatureSet supported_features = new EmailSourceFeatureSet();

      try
      {
        MailBee.ImapMail.Imap imap_interface = GetLoggedOnImapInterface();
        lock(mutex_using_cached_logged_on_imap_interface)
          supported_features.sorting = (imap_interface.GetExtension("SORT") != null);
      }
      catch
      {
        supported_features.sorting = false;
      }

      supported_features.searching = true;
      supported_features.listing = true;
      supported_features.deleting = true;

      return supported_features;
    } //GetSupportedFeatures

    /// <summary>
    /// Creates the destination folder when absent, moves the message by its inbox UID, then
    /// expunges.
    /// </summary>
    public override void MoveEmailTo(Email email_being_moved, string destination_label_or_folder_name)
    {
      ulong message_id = EmailParserBackend.Static.OutputHandler.SendMessage("MoveEmailTo: Creating folder " + destination_label_or_folder_name, EmailParserBackend.Static.OutputHandler.MessageType.general);

      MailBee.ImapMail.Imap imap_interface = GetLoggedOnImapInterface();

      lock(mutex_using_cached_logged_on_imap_interface)
      {
        // GetFolders takes the same lock again on this thread, which the reentrant monitor allows.
        if (!GetFolders().Exists(folder => folder.Equals(destination_label_or_folder_name)))
        {
          bool created_folder = imap_interface.CreateFolder(destination_label_or_folder_name);
        }

        // Copy doesn't seem to be supported when using Gmail, so move this email to the folder
        bool success = imap_interface.MoveMessages(email_being_moved.fields.GetValue(Constants.EMAIL_FIELD_NAME_FOR_INBOX_UID), true, destination_label_or_folder_name);
        // Permanently removes the messages flagged deleted in the selected folder.
        bool expunge_success = imap_interface.Expunge();
      }
      EmailParserBackend.Static.OutputHandler.SendMessage("MoveEmailTo: Moved email to " + destination_label_or_folder_name, EmailParserBackend.Static.OutputHandler.MessageType.general);
    } //MoveEmailTo

    public override void DeleteEmail(string email_uid)
    {
      MailBee.ImapMail.Imap imap_interface = GetLoggedOnImapInterface();

      lock(mutex_using_cached_logged_on_imap_interface)
      {
        // Reselects the inbox so the UID is looked up there, then flags the message as deleted by
        // UID and expunges it.
        bool select_folder_success = imap_interface.SelectFolder(inbox_imap_folder);
        bool delete_success = imap_interface.DeleteMessages(email_uid, true);
        imap_interface.Expunge();
      }
    } //DeleteEmail
    
    /// <summary>
    /// Returns the name of every folder on the account.
    /// </summary>
    public List<string> GetFolders()
    {
      try
      {
        List<string> strings = new List<string>();

        MailBee.ImapMail.FolderCollection folders;
        MailBee.ImapMail.Imap imap_interface = GetLoggedOnImapInterface();

        // Only the download needs the lock; the list is built after it is released.
        lock(mutex_using_cached_logged_on_imap_interface)
          folders = imap_interface.DownloadFolders();

        foreach(MailBee.ImapMail.Folder folder in folders)
          strings.Add(folder.Name);

        return strings;
      }
      catch
      {
        throw;
      }
    } //GetFolders

    /// <summary>
    /// Returns the cached connection if it is connected, logged in and answers NOOP; otherwise
    /// builds a new one. Connect, login and select errors propagate to the caller.
    /// </summary>
    private MailBee.ImapMail.Imap GetLoggedOnImapInterface()
    {
      lock(mutex_using_cached_logged_on_imap_interface)
      {
        // If connection is already estabished
        if (cached_imap_interface != null && cached_imap_interface.IsConnected && cached_imap_interface.IsLoggedIn)
        {
          bool connection_broken = false;
          try
          {
            // A dropped connection can still report IsConnected, so a round trip is the real test.
            bool success = cached_imap_interface.Noop(); // Try to see if the connection still works
          }
          catch
          {
            connection_broken = true; // We'll try to re-create it
          }
          if (!connection_broken)
            return cached_imap_interface;
        }

        // Generate IMAP object
        if (cached_imap_interface != null)
        {
          // The old connection is disconnected, then disposed; any failure while disposing is
          // ignored.
          DestroyCachedLoggedOnImapInterface();
          try
          {
            cached_imap_interface.Dispose();
          }
          catch
          {
          }
        }
        cached_imap_interface = new MailBee.ImapMail.Imap();
        // Secure mode negotiates TLS as soon as the socket opens; otherwise the session is not
        // switched to TLS automatically.
        if (secure_connection)
          cached_imap_interface.SslMode = MailBee.Security.SslStartupMode.OnConnect;
        else
          cached_imap_interface.SslMode = MailBee.Security.SslStartupMode.Manual;

        // Log onto IMAP account
        bool connected = cached_imap_interface.Connect(server_address, server_port);
        bool logged_in = cached_imap_interface.Login(user_name, password, (MailBee.AuthenticationMethods) 161);
        // Selecting the folder here is what lets every later command assume the inbox is current.
        bool folder_selected = cached_imap_interface.SelectFolder(inbox_imap_folder);

        return cached_imap_interface;
      }
    } //GetLoggedOnImapInterface

    /// <summary>
    /// Only disconnects; disposing is left to the caller.
    /// </summary>
    private void DestroyCachedLoggedOnImapInterface()
    {
      lock(mutex_using_cached_logged_on_imap_interface)
      {
        if (cached_imap_interface == null)
          return;

        if (cached_imap_interface.IsConnected)
        {
          try
          {
            bool disconnect_success = cached_imap_interface.Disconnect();
          }
          catch
          {
          }
        }
      }
    } //DestroyCachedLoggedOnImapInterface

    /// <summary>
    /// Finds inbox UIDs missing from the dictionary, stores their dates, enqueues them and raises
    /// an inbox-changed event. Called by polling and by the idle timer.
    /// </summary>
    private void DownloadReceivedEmailsSinceLastChecked()
    {
      ulong message_id_1 = EmailParserBackend.Static.OutputHandler.SendMessage("Checking to see if emails have been received since we last checked...", EmailParserBackend.Static.OutputHandler.MessageType.debug);

      // Before the first fill every UID would look new, so it returns rather than enqueue the
      // whole inbox.
      if (!is_filled_uid_date_dict)
        return;

      MailBee.ImapMail.Imap imap_interface = GetLoggedOnImapInterface();

      lock(mutex_using_cached_logged_on_imap_interface)
      lock(mutex_using_dictionary_of_email_uid_date)
      {
        try
        {
          // Requests no envelope parts, only the UIDs of all messages by sequence range.
          MailBee.ImapMail.EnvelopeCollection envelope_collection = imap_interface.DownloadEnvelopes("ALL", false, MailBee.ImapMail.EnvelopeParts.None, 0);

          List<string> uids_we_just_received_emails_for = new List<string>();
          foreach(MailBee.ImapMail.Envelope envelope in envelope_collection)
          {
            if (!dictionary_of_email_uid_date.ContainsKey(envelope.Uid))
              uids_we_just_received_emails_for.Add(envelope.Uid.ToString());
          }

          // The Count check also guards the Aggregate below, which throws on an empty sequence.
          if (uids_we_just_received_emails_for.Count > 0)
          {
            foreach(string uid in uids_we_just_received_emails_for)
            {
              ulong message_id = EmailParserBackend.Static.OutputHandler.SendMessage("DownloadReceivedEmailsOnTimer: We've just received an email which we didn't know about!  Its UID is " + uid, EmailParserBackend.Static.OutputHandler.MessageType.debug);
            }

            string uids_combined = uids_we_just_received_emails_for.Aggregate((x, y) => x.ToString() + "," + y.ToString());
            // Dates are stored before enqueueing, so a later run does not treat these UIDs as new
            // again; if the download throws, nothing is enqueued and the next run retries them.
            foreach(MailBee.ImapMail.Envelope envelope in imap_interface.DownloadEnvelopes(uids_combined, true, MailBee.ImapMail.EnvelopeParts.InternalDate, 0))
              dictionary_of_email_uid_date.Add(envelope.Uid, envelope.DateReceived);

            EnqueueEmail(uids_we_just_received_emails_for);
            ulong message_id_2 = EmailParserBackend.Static.OutputHandler.SendEvent(new Service.Event() { ep_item_id = id, event_type = Service.EventType.inbox_email_list_changed });
          }
        }
        catch
        {
        }
      }
    } //DownloadReceivedEmailsSinceLastChecked

    /// <summary>
    /// Builds and logs on the new idling connection before touching the old one, so a failed login
    /// leaves the old one in place and the exception propagates.
    /// </summary>
    private void CreateAndLogOnImapInterfaceForIdling()
    {
      MailBee.ImapMail.Imap new_imap_interface = new MailBee.ImapMail.Imap();
      // Attached before connecting so the handler sees all data from this connection.
      new_imap_interface.DataReceived += idle_DataReceived;
      
      if (secure_connection)
        new_imap_interface.SslMode = MailBee.Security.SslStartupMode.OnConnect;
      else
        new_imap_interface.SslMode = MailBee.Security.SslStartupMode.Manual;

      // Log onto IMAP account and select folder (for idling)
      try
      {
        bool connected = new_imap_interface.Connect(server_address, server_port);
        bool logged_in = new_imap_interface.Login(user_name, password, (MailBee.AuthenticationMethods) 161);
        bool folder_selected = new_imap_interface.SelectFolder(inbox_imap_folder);
      }
      catch
      {
        try
        {
          if (new_imap_interface.IsConnected)
            new_imap_interface.Disconnect();
          new_imap_interface.Dispose();
        }
        catch
        {
        }
        // Rethrown after cleanup so the check sets an error status.
        throw;
      }

      // Start IDLE.  Note: in case something goes wrong or the server changes,
      // CheckForNewEmailsAndUpdateStatusIfRequired() calls this method again after five minutes.
      System.Threading.Tasks.Task.Run(() =>
      {
        try
        {
          // Idle blocks until idling stops, so it runs on its own task; its exceptions are dropped
          // and the caller watches IsIdle instead.
          new_imap_interface.Idle();
        }
        catch
        {
        }
      });

      // The old idling connection is stopped and disposed only after the new one is running.
      if (imap_interface_for_idling != null)
      {
        try
        {
          DestroyImapInterfaceForIdling();
        }
        catch
        {
        }
        try
        {
          imap_interface_for_idling.Dispose();
        }
        catch
        {
        }
      }

      imap_interface_for_idling = new_imap_interface;
      // Starts the five-minute lifetime checked in
      // CheckForNewEmailsAndUpdateStatusIfRequiredSpecific.
      imap_interface_for_idling_creation_time = DateTime.Now;
    } //CreateAndLogOnImapInterfaceForIdling

    /// <summary>
    /// Scans raw server data for untagged EXISTS responses, which IMAP sends when the message count
    /// changes; "* 42 EXISTS" captures "42".
    /// </summary>
    private void idle_DataReceived(object sender, MailBee.DataTransferEventArgs e)
    {
      string idle_data = Encoding.Default.GetString(e.Data);
      
      System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^\\* (\\d+) EXISTS");

      // Splitting on both CR and LF with empty entries removed gives one entry per response line.
      string[] lines = idle_data.Split(new char[]{ '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
      foreach(string line in lines)
      {
        System.Text.RegularExpressions.Match match = regex.Match(line);
        if (match.Success)
        {
          EmailParserBackend.Static.OutputHandler.SendMessage("Received new email notification: " + match.Groups[1].Value, EmailParserBackend.Static.OutputHandler.MessageType.debug);
          //... don't need the UID of the email, since we don't use it...

          // Note: delaying download by one second some emails in the batch to download aren't found, maybe they're still not in the server (otherwise would be MUCH preferable to avoid this hacky delayed idle callback trick)
          timer_deferred_download_uids_call.Start();
        }
      }
    } //idle_DataReceived

    /// <summary>
    /// Runs on a thread-pool thread; exceptions are caught so none escapes the timer.
    /// </summary>
    private void Timer_deferred_download_uids_call_elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      try
      {
        DownloadReceivedEmailsSinceLastChecked();
      }
      catch
      {
      }
    } //Timer_deferred_download_uids_call_elapsed

    private void DestroyImapInterfaceForIdling()
    {
      try
      {
        // Stopped first so no deferred download runs against a connection being torn down.
        if (timer_deferred_download_uids_call != null)
          timer_deferred_download_uids_call.Stop();

        if (imap_interface_for_idling != null)
        {
          if (imap_interface_for_idling.IsIdle)
          {
            // Stops idling, then EndIdle completes it before disconnecting.
            imap_interface_for_idling.StopIdle();
            bool idle_end_success = imap_interface_for_idling.EndIdle();
          }

          if (imap_interface_for_idling.IsConnected)
            imap_interface_for_idling.Disconnect();
        }
      }
      catch
      {
      }
    } //DestroyImapInterfaceForIdling

    /// <summary>
    /// Enqueues every inbox message after the given UID in sequence order, excluding that UID
    /// itself; with UIDs 5, 7, 9 and email_uid "7" only "9" is enqueued, and an unknown UID
    /// enqueues nothing.
    /// </summary>
    public override void EnqueueEmailsSince(string email_uid)
    {
      ulong message_id = EmailParserBackend.Static.OutputHandler.SendMessage("Enqueuing emails manually...", EmailParserBackend.Static.OutputHandler.MessageType.debug);
      
      MailBee.ImapMail.Imap imap_interface = GetLoggedOnImapInterface();

      lock(mutex_using_cached_logged_on_imap_interface)
      {
        try
        {
          MailBee.ImapMail.EnvelopeCollection envelope_collection = imap_interface.DownloadEnvelopes("ALL", false, MailBee.ImapMail.EnvelopeParts.None, 0);

          List<string> uids_we_should_send_emails_for = new List<string>();

          bool send_uid_emails = false;
          for (int k = 0; k < envelope_collection.Count; k++)
          {
            if (!send_uid_emails)
            {
              if (envelope_collection[k].Uid.ToString().Equals(email_uid))
              {
                send_uid_emails = true;
                continue;
              }
            }
            
            if (send_uid_emails)
              uids_we_should_send_emails_for.Add(envelope_collection[k].Uid.ToString());
          }

          // Called even when the list is empty; errors are swallowed.
          EnqueueEmail(uids_we_should_send_emails_for);
        }
        catch
        {
        }
      }
    } //EnqueueEmailsSince
  }; //class EmailSourceIMAP
}; //namespace EmailParserBackend.EmailSources
