using EmailParserBackend;
using EmailParserBackend.Static;
using MailBee.Mime;
using OfficeOpenXml.FormulaParsing.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using static EmailParserBackend.Static.OutputHandler;
using Microsoft.Exchange.WebServices.Data;
using System.Xml.Serialization;

namespace EmailParserBackend.EmailSources
{
  using Item = Microsoft.Exchange.WebServices.Data.Item;

  [Serializable]
  [DataContract(Name = "SourceExchange")]
  public class EmailSourceExchange : EmailSource
  {
    // -----------------------------------------------------------------------
    // Properties
    // -----------------------------------------------------------------------
    // The server state after the last synchronization.
    [IgnoreDataMember]
    [XmlIgnore]
    public string exchange_server_last_sync_state = null;

    // Exchange service caching to avoid re-negotiation with server.
    [XmlIgnore]
    [IgnoreDataMember]
    public ExchangeService cached_exchange_service = null;

    // Exchange web service url.
    [DataMember] public string exchange_web_service_url { get; set; } = "";

    // User name for logging into exchange server.
    [DataMember] public string user_name { get; set; } = "";

    // Password for the above user.
    [DataMember] public string password { get; set; } = "";

    // Folder to retrieve emails from. Either the Inbox (also when empty), a
    // folder directly under the mailbox root, or a public folder whose name
    // carries the public folder prefix.
    [DataMember] public string inbox_folder { get; set; } = "";

    // Log in with the default credentials of the current user.
    [DataMember] public bool use_default_credentials { get; set; }

    // Search in these folders.
    [IgnoreDataMember]
    [XmlIgnore]
    private List<Folder> search_in_these_folders = null;

    // -----------------------------------------------------------------------
    // Constructors
    // -----------------------------------------------------------------------
    public EmailSourceExchange() { }

    // -----------------------------------------------------------------------
    // Methods and Functions
    // -----------------------------------------------------------------------
    // Check to see if there are any new emails.
    //
    protected override void CheckForNewEmailsAndUpdateStatusIfRequiredSpecific()
    {
      try
      {
        // Get exchange service.
        ExchangeService exchange_service = GetExchangeService();
        if (cached_exchange_service == null) SetStatus("Connecting...");

        // Get folder to query.
        Folder folder = GetSearchFolder(exchange_service);

        // Do sync.
        ChangeCollection<ItemChange> sync_changes;
        var new_uids = new List<string>();

        // If we are not synched then we should use the date.
        if (exchange_server_last_sync_state == null)
        {
          // Sync.
          SetStatus("Connecting...");
          int item_count;
          do
          {
            sync_changes = exchange_service.SyncFolderItems(folder.Id, PropertySet.IdOnly, null, 512, SyncFolderItemsScope.NormalAndAssociatedItems, exchange_server_last_sync_state);
            exchange_server_last_sync_state = sync_changes.SyncState;
            item_count = sync_changes.Count();
          } while (item_count > 0);
          SetStatus("connected");
          EmailParserBackend.Static.LastEmails.UpdateLastKnownEmail(id, exchange_server_last_sync_state);
        }
        else
        {
          int item_count;
          do
          {
            sync_changes = exchange_service.SyncFolderItems(folder.Id, PropertySet.IdOnly, null, 100, SyncFolderItemsScope.NormalAndAssociatedItems, exchange_server_last_sync_state);
            exchange_server_last_sync_state = sync_changes.SyncState;
            foreach (ItemChange item_change in sync_changes)
            {
              if (item_change.Item is EmailMessage)
              {
                if (item_change.ChangeType == ChangeType.Create)
                  new_uids.Add(item_change.ItemId.ToString());
              }
            }
            item_count = sync_changes.Count();
          } while (item_count > 0);
          if (new_uids.Count > 0)
          {
            EnqueueEmail(new_uids);
            OutputHandler.SendEvent(new Service.Event { ep_item_id = id, event_type = Service.EventType.inbox_email_list_changed });
          }
          if (!status.Contains("error"))
          {
            SetStatus("connected");
          }
          EmailParserBackend.Static.LastEmails.UpdateLastKnownEmail(id, exchange_server_last_sync_state);
        }
      }
      catch (Exception exc)
      {
        // This email source is broken.
        SetStatus("Error: " + exc.Message);
        consecutive_check_for_new_email_errors++;

        // Null out exchange service.
        if (cached_exchange_service != null)
        {
          cached_exchange_service = null;
        }
      }
    }

    // Reads a single email by its uid.
    //
    protected override Email GetEmailFromUidSpecific(string uid)
    {
      // Attempt to read email.
      try
      {
        ExchangeService exchange_service = GetExchangeService();

        // Bind, then load the MIME content.
        var email_message = Item.Bind(exchange_service, new ItemId(uid));
        email_message.Load(new PropertySet(ItemSchema.MimeContent));
        MimeContent message_content = (email_message as EmailMessage).MimeContent;

        MailMessage message = new MailMessage();
        bool v = message.LoadMessage(message_content.Content);

        Email email = new Email(message, uid, this);
        return email;
      }
      catch
      {
        // Null out exchange service.
        if (cached_exchange_service != null)
        {
          cached_exchange_service = null;
        }

        // Attempt failed, return the exception so Email can deal with it.
        throw;
      }
    }

    // Check that we have the essential parameters needed to work and connect to
    // this email source. If there is a problem with this then an exception is
    // thrown.
    protected override void CheckThatWeHaveTheEssentialParametersSpecific()
    {
      if (name == null || !Regex.IsMatch(name, @"^[a-zA-Z][a-zA-Z0-9 _.@-]*$"))
        throw new Exception("required_name_invalid_exception");

      if (exchange_web_service_url == null ||
          string.IsNullOrWhiteSpace(exchange_web_service_url))
        throw new Exception("required_url_invalid_exception");

      // No password if using default credentials.
      if (use_default_credentials == false)
      {
        if (string.IsNullOrWhiteSpace(password))
          throw new Exception("request_password_invalid_exception");
      }
    }

    // Resets the data but keeps the settings.
    //
    protected override void ResetSpecific()
    {
      exchange_server_last_sync_state = null;
    }

    // Takes important settings across from the old email source without changing
    // the id and name.
    protected override void TakeOtherEmailSourceSettingsSpecific(EmailSource old_email_source)
    {
      if (this.GetType() != old_email_source.GetType()) return;
    }

    // One-time fix of null properties.
    protected override void CheckAndFixNullPropertiesSpecific()
    {
      if (exchange_web_service_url == null) exchange_web_service_url = "";
      if (user_name == null) user_name = "";
      if (password == null) password = "";
      if (inbox_folder == null) inbox_folder = "";
    }

    // Retrieves list of email ids.
    //
    public override Tuple<List<string>, int> GetListOfEmailUidsSpecific(
      string search_query, Service.EmailSortOrder sort_order, int page_number,
      int emails_per_page)
    {
      try
      {
        // Exchange service.
        ExchangeService exchange_service = GetExchangeService();

        // Folder to search.
        var folder = GetSearchFolder(exchange_service);

        // If folder empty then return. Otherwise folder.FindItems, below will
        // throw and exception.
        if (folder.TotalCount == 0)
        {
          return new Tuple<List<string>, int>(new List<string> { }, 0);
        }

        // Create view to sort and paginate..
        ItemView view = new ItemView(emails_per_page, (page_number - 1) * emails_per_page); 

        // Sender extended property.
        var SenderAddress = new ExtendedPropertyDefinition(0x0C1A, MapiPropertyType.String);

        // Sorting. Get only the Id field.
        view.PropertySet = new PropertySet(BasePropertySet.IdOnly);

        // Sort order.
        switch (sort_order)
        {
          case Service.EmailSortOrder.by_date_descending:
            view.OrderBy.Add(ItemSchema.DateTimeReceived, SortDirection.Descending);
            break;
          case Service.EmailSortOrder.by_date_ascending:
            view.OrderBy.Add(ItemSchema.DateTimeReceived, SortDirection.Ascending);
            break;
          case Service.EmailSortOrder.by_sender_address_descending:
            view.PropertySet.Add(SenderAddress);
            view.OrderBy.Add(SenderAddress, SortDirection.Descending);
            break;
          case Service.EmailSortOrder.by_sender_address_ascending:
            view.PropertySet.Add(SenderAddress);
            view.OrderBy.Add(SenderAddress, SortDirection.Ascending);
            break;
          case Service.EmailSortOrder.none:
            break;
          default:
            break;
        }

        // Search in all?
        FindItemsResults<Item> findResults;
        List<string> uids = new List<string>();

        if (string.IsNullOrWhiteSpace(search_query))
        {
          findResults = folder.FindItems(view);
        }
        else
        {
          findResults = folder.FindItems(search_query, view);
        }

        foreach (var item in findResults.Items.Where(item => item is EmailMessage))
        {
          uids.Add((item as EmailMessage).Id.ToString());
        }
        return new Tuple<List<string>, int>(uids, findResults.TotalCount);
      }
      catch
      {
        // Null out exchange service.
        if (cached_exchange_service != null)
        {
          cached_exchange_service = null;
        }

        // Attempt failed, return the exception so Email can deal with it.
        throw;
      }
    }

    // Get email summaries. Designed to run in a separate thread.
    //
    public override List<BriefEmail> GetListOfBriefEmailsSpecific(
      List<string> uids)
    {
      try
      {
        if (uids == null || uids.Count() == 0) return new List<BriefEmail> { };

        // Exchange service.
        ExchangeService exchange_service = GetExchangeService();

        // Lat's get some details.
        var details = new List<BriefEmail>();
        var property_set = new PropertySet();
        property_set.Add(EmailMessageSchema.From);
        property_set.Add(ItemSchema.Subject);
        property_set.Add(ItemSchema.DateTimeSent);
        var ids = uids.Select((id) => new ItemId(id));
        foreach (var itemResponse in exchange_service.BindToItems(ids, property_set))
          if (itemResponse.Item is EmailMessage)
          {
            var email = itemResponse.Item as EmailMessage;
            var brief = new BriefEmail();
            if (!string.IsNullOrWhiteSpace(email.From.Name))
              brief.from = email.From.Name;
            else
              brief.from = email.From.Address;
            brief.subject = email.Subject;
            brief.sent_date_time = email.DateTimeSent;
            brief.email_source_id = id;
            brief.uid = email.Id.ToString();
            details.Add(brief);
          }

        // Done.
        return details;
      }
      catch
      {
        // Null out exchange service.
        if (cached_exchange_service != null)
        {
          cached_exchange_service = null;
        }

        // Attempt failed, return the exception so Email can deal with it.
        throw;
      }
    }

    // Gets the page number (as in an email list with pagination) on which a
    // given email should appear.
    //
    public override int GetPageNumberForEmailSpecific(
      string search_query, Service.EmailSortOrder sort_order, string email_uid)
    {
      return 1;
    }

    // Returns the features of email that this email source type implements.
    //
    public override EmailSourceFeatureSet GetSupportedFeatures()
    {
      return new EmailSourceFeatureSet()
      {
        searching = true,
        sorting = true,
        listing = true,
        deleting = true
      };
    }

    // Deletes the email on the server.
    //
    public override void DeleteEmail(string email_uid)
    {
      try
      {
        // Get exchange service.
        ExchangeService exchange_service = GetExchangeService();

        // Get ep_item_id.
        var ep_item_id = FindItemId(email_uid, exchange_service);
        if (ep_item_id == null) throw new Exception("DeleteEmail61");
        var item_id = new ItemId(ep_item_id);

        // Delete.
        exchange_service.DeleteItems(new List<ItemId> { item_id }, DeleteMode.MoveToDeletedItems, null, null);
      }
      catch
      {
        // Null out exchange service.
        if (cached_exchange_service != null)
        {
          cached_exchange_service = null;
        }

        // Attempt failed, return the exception so Email can deal with it.
        throw;
      }
    }

    // Move email being displayed to label specified.
    //
    public override void MoveEmailTo(Email email_being_moved, string label_or_folder_name)
    {
      try
      {

        // Get exchange service.
        ExchangeService exchange_service = GetExchangeService();

        SendMessage("MoveEmailTo81" + label_or_folder_name, OutputHandler.MessageType.general);

        // Get ep_item_id.
        var ep_item_id = FindItemId(email_being_moved.fields.GetValue(ExtractedFieldNames.uid), exchange_service);
        if (ep_item_id == null) throw new Exception("ArchiveEmail307");

        // Get the folder.
        Folder destination_folder = null;
        if (label_or_folder_name == null || label_or_folder_name.Length == 0 ||
            label_or_folder_name.Equals("Inbox"))
        {
          // Inbox
          destination_folder = Folder.Bind(exchange_service, WellKnownFolderName.Inbox);
          destination_folder.Load();
        }
        else
        {
          // Label
          var archive_folder = Folder.Bind(exchange_service, WellKnownFolderName.MsgFolderRoot);
          archive_folder.Load();
          var folder_view = new FolderView(100);
          folder_view.PropertySet = new PropertySet(BasePropertySet.IdOnly);
          folder_view.PropertySet.Add(FolderSchema.DisplayName);
          folder_view.Traversal = FolderTraversal.Shallow;
          var search_filter = new SearchFilter.IsEqualTo(FolderSchema.DisplayName, label_or_folder_name);
          foreach (var folder in archive_folder.FindFolders(search_filter, folder_view))
          {
            if (folder.DisplayName.Equals(label_or_folder_name))
            {
              destination_folder = folder as Folder;
              break;
            }
          }
        }

        // Does this folder exist? If it does not yet, then create....
        if (destination_folder == null)
        {
          destination_folder = new Folder(exchange_service);
          destination_folder.DisplayName = label_or_folder_name;
          SendMessage("MoveEmailTo99_1" + destination_folder.DisplayName + "MoveEmailTo99_2", OutputHandler.MessageType.general);
          destination_folder.Save(WellKnownFolderName.MsgFolderRoot);
        }

        // Move to this folder id.
        var item_id = new ItemId(ep_item_id);
        var results = exchange_service.MoveItems(new List<ItemId>() { item_id as ItemId }, destination_folder.Id);

        var id = SendMessage("MoveEmailTo106" + destination_folder.DisplayName, OutputHandler.MessageType.general);
      }
      catch (Exception exc)
      {
        var id = SendMessage(exc.Message, OutputHandler.MessageType.debug);
        if (exc.InnerException != null)
          SendMessage(exc.InnerException.Message, OutputHandler.MessageType.debug);
        SendMessage(exc.StackTrace, OutputHandler.MessageType.debug);

        // Null out exchange service.
        if (cached_exchange_service != null)
        {
          cached_exchange_service = null;
        }

        throw exc;
      }
    }

    // -----------------------------------------------------------------------
    // Private methods
    // -----------------------------------------------------------------------
    // Returns the search folder, chosen by the inbox_folder preference of the
    // user, for the provided exchange_service.
    private Folder GetSearchFolder(ExchangeService exchange_service)
    {
      try
      {
        // Folder to search.
        Folder mailbox = null;

        // We want just the id, and this is the most efficient way.
        var property_set = new PropertySet();
        property_set.Add(ItemSchema.Id);
        property_set.Add(FolderSchema.DisplayName);
        property_set.Add(FolderSchema.TotalCount);

        // Switch folder.
        if (inbox_folder == null || inbox_folder.Length == 0 ||
            inbox_folder.Equals("Inbox"))
        {
          property_set.Add(FolderSchema.TotalCount);
          mailbox = Folder.Bind(exchange_service, WellKnownFolderName.Inbox, property_set);
          mailbox.Load();
        }
        else
        {
          // Public folders carry a prefix; all other folders are looked up
          // directly under the mailbox root.
          string exchange_folder_tag;
          WellKnownFolderName exchange_folder_full_path;
          const string public_folder_tag = "SENTITEMS_IMAP_FOLDERDESCRIPTION_GE";
          if (inbox_folder.StartsWith(public_folder_tag)) {
            // The folder name is prefixed with the public folder tag.
            exchange_folder_tag = inbox_folder.Replace(public_folder_tag, "");
            exchange_folder_full_path = WellKnownFolderName.PublicFoldersRoot;
          } else
          {
            exchange_folder_tag = inbox_folder;
            exchange_folder_full_path = WellKnownFolderName.MsgFolderRoot;
          }
          var parent_folder = Folder.Bind(exchange_service, exchange_folder_full_path, property_set);
          parent_folder.Load();
          var folder_view = new FolderView(1000);
          folder_view.PropertySet = property_set;
          foreach (var folder in parent_folder.FindFolders(folder_view))
          {
            if (folder.DisplayName.Equals(exchange_folder_tag))
            {
              mailbox = folder;
              break;
            }
          }
        }

        // Did we fail?
        if (mailbox == null)
        {
          // We failed to find the folder...
          throw new Exception("exception_no_folder_found_on_exchange" + inbox_folder + "'.");
        }
        mailbox.Load();

        // Return folder found.
        return mailbox;
      }
      catch
      {
        throw;
      }
    }

    // Get an exchange service that has negotiated.
    private ExchangeService GetExchangeService()
    {
      // Cached?
      if (cached_exchange_service != null) return cached_exchange_service;

      // Negotiate connection.
      ExchangeService exchange_service = new ExchangeService(ExchangeVersion.Exchange2007_SP1);
      ExchangeCredentials credentials = null;
      Uri url = new Uri(exchange_web_service_url);
      exchange_service.Url = url;

      if (!use_default_credentials)
      {
        if (string.IsNullOrWhiteSpace(user_name))
        {
          credentials = new WebCredentials(name, password);
        }
        else if (user_name.Contains(@"\"))
        {
          // User name given as domain\username.
          var split_at = user_name.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
          if (split_at.Count() != 2)
            throw new Exception("TestConnection470");
          else
          {
            string user_name_proper = split_at[1];
            string domain = split_at[0];
            credentials = new WebCredentials(user_name_proper, password, domain);
          }
        }
        else
        {
          credentials = new WebCredentials(user_name, password);
        }
        exchange_service.Credentials = credentials;
      }
      else
      {
        exchange_service.UseDefaultCredentials = true;
      }

      // Make first attempt.
      FolderView viewFolder = new FolderView(1);
      FindFoldersResults findFolderResults = exchange_service.FindFolders(WellKnownFolderName.Inbox, viewFolder);

      // Get exchange version.
      var exchange_version = GetExchangeVersion(exchange_service.ServerInfo);
      if (exchange_version < ExchangeVersion.Exchange2010) throw new Exception("TestConnection480_1");

      exchange_service = new ExchangeService(exchange_version);
      exchange_service.Url = url;
      if (!use_default_credentials)
      {
        exchange_service.Credentials = credentials;
      }
      else
      {
        exchange_service.UseDefaultCredentials = true;
      }

      // Make first attempt.
      cached_exchange_service = exchange_service;
      return exchange_service;
    }

    // Gets the EWS requested version from the server data.
    private ExchangeVersion GetExchangeVersion(ExchangeServerInfo server_info)
    {
      ExchangeVersion exchange_version;

      if ((server_info.MajorVersion == 8) &&
          (server_info.MinorVersion >= 1))
      {
        // Exchange 2007 SP1.
        exchange_version = ExchangeVersion.Exchange2007_SP1;
      }
      else if ((server_info.MajorVersion == 14) &&
               (server_info.MinorVersion == 0))
      {
        // Exchange 2010 RTM.
        exchange_version = ExchangeVersion.Exchange2010;
      }
      else if ((server_info.MajorVersion == 14) &&
               (server_info.MinorVersion == 1))
      {
        // Exchange 2010 SP1.
        exchange_version = ExchangeVersion.Exchange2010_SP1;
      }
      else if ((server_info.MajorVersion == 14) &&
               (server_info.MinorVersion >= 2))
      {
        // Exchange 2010 SP2 and higher.
        exchange_version = ExchangeVersion.Exchange2010_SP2;
      }
      else if ((server_info.MajorVersion == 15) &&
               (server_info.MinorVersion == 0))
      {
        // Exchange 2013 RTM
        exchange_version = ExchangeVersion.Exchange2013;
      }
      else if (server_info.MajorVersion >= 15)
      {
        // Exchange 2013 SP1.
        exchange_version = ExchangeVersion.Exchange2013_SP1;
      }
      else
      {
        // Server version not supported.
        throw new Exception("TestConnection480_2");
      }

      return exchange_version;
    }

    // To speed up performance clear cache before beginning unless its the first
    // operation in this EP session.
    public void ClearCache()
    {
      if (search_in_these_folders != null)
        search_in_these_folders.Clear();
    }

    // Finds a given email. Returns null when not found.
    private string FindItemId(string ep_item_id_being_searched,
      ExchangeService exchange_service)
    {
      if (search_in_these_folders == null)
        search_in_these_folders = new List<Folder> { };

      if (search_in_these_folders.Count == 0)
      {
        // Search in the inbox folder setting, the Inbox and all folders under
        // the mailbox root.
        var archive_folder = Folder.Bind(exchange_service, WellKnownFolderName.MsgFolderRoot);
        archive_folder.Load();
        foreach (var folder in archive_folder.FindFolders(new FolderView(100)))
        {
          if (folder.DisplayName.Equals(inbox_folder))
          {
            search_in_these_folders.Add(folder);
          }
        }
        search_in_these_folders.Add(Folder.Bind(exchange_service, WellKnownFolderName.Inbox));
        foreach (var folder in archive_folder.FindFolders(new FolderView(100)))
        {
          search_in_these_folders.Add(folder);
        }
      }

      // Search in all these folders.
      var search_filter = new SearchFilter.IsEqualTo(ItemSchema.Id, ep_item_id_being_searched);
      var view = new ItemView(10);
      // Get the properties we want.
      view.PropertySet = new PropertySet(
        ItemSchema.Subject,
        ItemSchema.DateTimeReceived,
        EmailMessageSchema.IsRead);
      view.Traversal = ItemTraversal.Shallow;
      Item item = null;
      foreach (var search_in_this_folder in search_in_these_folders)
      {
        // Search each folder in turn, stop at the first hit.
        FindItemsResults<Item> findResultsAll;
        findResultsAll = exchange_service.FindItems(search_in_this_folder.Id, search_filter, view);
        if (findResultsAll.Count() > 0)
        {
          item = findResultsAll.ToList()[0];
          break;
        }
      }

      // Did we find it?
      if (item != null)
        return item.Id.UniqueId;
      else
        return null;
    }

    // Get a list of all folders.
    //
    public List<string> GetFolders()
    {
      try
      {
        var all_folders = new List<string>();
        ExchangeService exchange_service = GetExchangeService();

        // Regular folders
        var mailbox = Folder.Bind(exchange_service, WellKnownFolderName.MsgFolderRoot);
        mailbox.Load();
        foreach (var folder in mailbox.FindFolders(new FolderView(100)))
        {
          all_folders.Add(folder.DisplayName);
        }

        // Public folders
        try
        {
          var archive_folder = Folder.Bind(exchange_service, WellKnownFolderName.PublicFoldersRoot);
          archive_folder.Load();
          foreach (var folder in archive_folder.FindFolders(new FolderView(100)))
          {
            all_folders.Add("SENTITEMS_IMAP_FOLDERDESCRIPTION_GE" + folder.DisplayName);
          }
        }
        catch
        {
          // Don't let this ruin everything.
        }

        return all_folders;
      }
      catch
      {
        // Null out exchange service.
        if (cached_exchange_service != null)
        {
          cached_exchange_service = null;
        }

        // Attempt failed, return the exception so Email can deal with it.
        throw;
      }
    }

    // Logging.
    private string GetTotalEmailsFoundText(int total_emails)
    {
      if (total_emails == 1)
        return "totalemailsfound1";
      else
        return "totalemailsfound999";
    }

    // Logging.
    private string GetEmailsFoundText(int emails_found)
    {
      if (emails_found == 1)
        return "emailfound1";
      else
        return "emailfound999";
    }

    // Logging.
    private string GetTrueFalseText(bool x)
    {
      if (x) return "true";
      else return "false";
    }

    // Get email "added since" sync state.
    public override void EnqueueEmailsSince(string sync_state)
    {
      try
      {
        // Get exchange service.
        var exchange_service = GetExchangeService();

        // Get folder to query.
        var folder = GetSearchFolder(exchange_service);

        // Do sync.
        ChangeCollection<ItemChange> sync_changes;
        var new_uids = new List<string>();
        string new_sync_state = sync_state;
        int item_count;
        do
        {
          sync_changes = exchange_service.SyncFolderItems(folder.Id, PropertySet.IdOnly,
            null, 100, SyncFolderItemsScope.NormalAndAssociatedItems, new_sync_state);
          new_sync_state = sync_changes.SyncState;
          foreach (ItemChange item_change in sync_changes)
          {
            if (item_change.Item is EmailMessage)
            {
              if (item_change.ChangeType == ChangeType.Create)
                new_uids.Add(item_change.ItemId.ToString());
            }
          }
          item_count = sync_changes.Count();
        } while (item_count > 0);

        // Add UIDs to queue.
        if (new_uids.Count > 0)
        {
          EnqueueEmail(new_uids);
          var id = OutputHandler.SendEvent(new Service.Event {
            ep_item_id = this.id,
            event_type = Service.EventType.inbox_email_list_changed });
        }
      }
      catch
      {
        // Null out exchange service.
        if (cached_exchange_service != null)
        {
          cached_exchange_service = null;
        }

        // Attempt failed, return the exception so the caller can deal with it.
        throw;
      }
    }
  }
}
