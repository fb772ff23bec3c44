using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using EmailParserBackend.EmailSources;
using static EmailParserBackend.Service;
using System.Linq;
using MailBee.Mime;
using System.Collections;
using System.ServiceModel.Web;
using System.Net.Mail;
using System.ServiceModel;

namespace EmailParserBackend.EmailSources
{
   [Serializable]
   [KnownType(typeof(EmailSourcePOP))]
   [KnownType(typeof(EmailSourceIMAP))]
   [KnownType(typeof(EmailSourceEmpty))]
   [KnownType(typeof(EmailSourceFileSystemFolder))]
   [KnownType(typeof(EmailSourceExchange))]
   [KnownType(typeof(EmailSourceHub))]
   [KnownType(typeof(EmailSourceGmail))]
   [XmlInclude(typeof(EmailSourcePOP))]
   [XmlInclude(typeof(EmailSourceEmpty))]
   [XmlInclude(typeof(EmailSourceIMAP))]
   [XmlInclude(typeof(EmailSourceFileSystemFolder))]
   [XmlInclude(typeof(EmailSourceExchange))]
   [XmlInclude(typeof(EmailSourceHub))]
   [XmlInclude(typeof(EmailSourceGmail))]
   [DataContract(Name = "Source")]
   public abstract class EmailSource : Item
   {
      [IgnoreDataMember]
      [XmlIgnore]
      protected int consecutive_check_for_new_email_errors = 0;

      #region Abstract
      // All of these methods will be called by the EmailSource.base already after checking several prerequisites

      /// <summary>
      /// Checks for new emails on the source, and enqueue the new UIDs.\n
      /// Set the status of the EmailSource accordingly.
      /// This function containts all the Specific code for checking new emails and enqueue them
      /// </summary>
      protected abstract void CheckForNewEmailsAndUpdateStatusIfRequiredSpecific();

      /// <summary>
      /// Returns the email correspoinding to the uid, using the specific email source parameteres
      /// </summary>
      /// <param name="uid"></param>
      /// <returns></returns>
      protected abstract Email GetEmailFromUidSpecific(string uid);

      /// <summary>
      /// Checks that we have the essential parameters (EmailSource name @ EmailSourceGmail)
      /// </summary>
      protected abstract void CheckThatWeHaveTheEssentialParametersSpecific();

      /// <summary>
      /// Resets the state of the email source.
      /// Only specific parameters
      /// </summary>
      protected abstract void ResetSpecific();

      /// <summary>
      /// Using reflection Inside AssignDefaultValues() checks that all the nullables and empty strings => "" | new().
      /// Only specific parameters.
      /// </summary>
      protected abstract void CheckAndFixNullPropertiesSpecific();

      /// <summary>
      /// When reloading the settings from the XML, this function gets the other email source settings to the actual
      /// email soruce object.
      /// </summary>
      /// <param name="the_older_one"></param>
      protected abstract void TakeOtherEmailSourceSettingsSpecific(EmailSource the_older_one);

      /// <summary>
      /// Enqueues the new emails found since the last time that ar source was queried after a specifi point.
      /// In IMAP and Exchange servers this is the search query. For POP3 is the count of emails on the server
      /// In the File System Folder this is the last email time and UID.
      /// </summary>
      /// <param name="email_source_specific_param"></param>
      public abstract void EnqueueEmailsSince(string email_source_specific_param);

      /// <summary>
      /// Lists the id of the emails, following the sort and search query parameters passed.\n\n
      /// It sorts the emails using a sort order, searches them given a search query which follows the IMAP 
      /// search query syntax as specified in RFC 3501. \n"
      /// 
      /// Serach query with {OR, AND, TERM} Grammar like the following:
      /// 
      /// "AND test OR OR OR agent TERM robot TERM mail term"
      /// 
      /// that is "{(GMAIL 2.0)|AND} ({OR,OR,OR} agent robot mail term)" 
      /// 
      /// This means looking into the enitre email that the following words are in it: 'agent', 'robot', 'mail', 'term'
      /// </summary>
      /// <param name="search_query"></param>
      /// <param name="sort_order"></param>
      /// <param name="page_number"></param>
      /// <param name="emails_per_page"></param>
      /// <returns>A tupple with a uid list and a count of the total number of emails the query has found</returns>
      public abstract Tuple<List<string>, int> GetListOfEmailUidsSpecific(string search_query, EmailSortOrder sort_order, int page_number, int emails_per_page);

      /// <summary>
      /// Returns a email where the body and attachments are not included, only the headers
      /// 
      /// Messages are returned sorted by sentDate in descending order. I chose this sort order so the
      /// most recent messages will be closer to the beginning of the collection.
      /// </summary>
      /// <returns></returns>
      public abstract List<BriefEmail> GetListOfBriefEmailsSpecific(List<string> uids);

      public abstract int GetPageNumberForEmailSpecific(string search_query, EmailSortOrder sort_order, string email_uid);

      /// <summary>
      /// Holds if a specific email source supports a specific feature
      /// </summary>
      [DataContract(Name = "SourceFeatureSet", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
      public class EmailSourceFeatureSet
      {
         /// <summary>
         /// Search should include all the fields of an email (body, headers, subject, attachments filename and contents)
         /// Should return an error if not supported.
         /// </summary>
         [DataMember]
         public bool searching;

         /// <summary>
         /// Search should (when sorting all the fields)
         /// Should return an error if not supported.
         /// </summary>
         [DataMember]
         public bool sorting;

         /// <summary>
         /// Listing should return the list with emails UID's following the search query and the sorting order
         /// </summary>
         [DataMember]
         public bool listing;

         /// <summary>
         /// Deleting should erase the email on the remote system if possible
         /// </summary>
         [DataMember]
         public bool deleting;
      }

      public abstract EmailSourceFeatureSet GetSupportedFeatures();

      /// <summary>
      /// Deletes an email on the EmailSource
      /// </summary>
      /// <param name="email_uid"></param>
      public abstract void DeleteEmail(string email_uid);

      /// <summary>
      /// Move e-mail TO the specified folder (or LABEL), removing it from all the other folders
      /// </summary>
      /// <param name="email_being_moved"></param>
      /// <param name="label_or_folder_name"></param>
      public abstract void MoveEmailTo(Email email_being_moved, string label_or_folder_name);
      #endregion

      #region common properties for all the email sources & derivated implementation from Item
      [DataMember]
      /// <summary>
      /// All the filters on this email source, these are shown on the email filter list
      /// </summary>
      public List<EmailFilter> email_filters { get; set; } = new List<EmailFilter>();

      /// <summary>
      /// Remebers if the email filter list should be visible or collapsed
      /// </summary>
      [DataMember]
      public bool is_filter_list_visible { get; set; } = true;

      /// <summary>
      /// Uid's of the emails that are waiting to be processed
      /// </summary>
      [IgnoreDataMember]
      [XmlIgnore]
      private ConcurrentQueue<string> queue_of_emails_uids_waiting_to_be_processed = new ConcurrentQueue<string>();
      [IgnoreDataMember]
      [XmlIgnore]
      public AutoResetEvent event_new_emails_in_queue = new AutoResetEvent(false);
      [IgnoreDataMember]
      [XmlIgnore]
      public AutoResetEvent event_email_source_resetted = new AutoResetEvent(false);
      #endregion

      #region Emails enqued ans dequeued waiting for their turn
      /// <summary>
      /// Enqueues an email, waiting for its turn to go over all the emails added to the queue
      /// </summary>
      /// <param name="email"></param>
      public void EnqueueEmail(List<string> uids)
      {
         ThrowExceptionIfThisItemIsNotAuthorizedToRun();

         // the emails have arrived to the queue, so they can be considered as queued for a first time
         foreach (string uid in uids)
            queue_of_emails_uids_waiting_to_be_processed.Enqueue(uid);

            EmailParserBackend.Static.OutputHandler.SendEvent(new Event() { ep_item_id = id, event_type = EventType.email_source_queue_changed, event_extra_info = queue_of_emails_uids_waiting_to_be_processed.Count.ToString()});
         event_new_emails_in_queue.Set();
      }

      /// <summary>
      /// Takes one email uid from the queue, if there is any.
      /// If not, returns null.
      /// </summary>
      /// <returns></returns>
      public string DequeueEmail()
      {
         ThrowExceptionIfThisItemIsNotAuthorizedToRun();
         if (queue_of_emails_uids_waiting_to_be_processed.IsEmpty)
            return null;

         string ret = null;
         if (queue_of_emails_uids_waiting_to_be_processed.TryDequeue(out ret))
         {
            ulong result = EmailParserBackend.Static.OutputHandler.SendEvent(new Event()
            {
               event_type = EventType.email_source_queue_changed,
               ep_item_id = id,
               event_extra_info = queue_of_emails_uids_waiting_to_be_processed.Count.ToString()
            });
            return ret;
         }
         else
            return null; //          this should never happen
      }

      /// <summary>
      /// Empties the queue
      /// </summary>
      public void ClearQueue()
      {
         if (!queue_of_emails_uids_waiting_to_be_processed.IsEmpty)
         {
            while (!queue_of_emails_uids_waiting_to_be_processed.IsEmpty)
            {
               string uid = null;
               bool dequeued = queue_of_emails_uids_waiting_to_be_processed.TryDequeue(out uid);
            }
            ulong result = EmailParserBackend.Static.OutputHandler.SendEvent(new Event()
            {
               ep_item_id = id,
               event_type = EventType.email_source_queue_changed,
               event_extra_info = "0"
            });
         }
      }

      public bool IsThereAnyEmailsInTheQueue()
      {
         return queue_of_emails_uids_waiting_to_be_processed.Count > 0;
      }
      #endregion

      #region Operations on the EmailSource
      /// <summary>
      /// Retrieves an email from cache (memory) or from the backing store (specialized and implemented in each email source)
      /// </summary>
      /// <param name="uid"></param>
      /// <returns></returns>
      public Email GetEmailFromUid(string uid)
      {
         ThrowExceptionIfThisItemIsNotAuthorizedToRun();

         // check if the email is in cache, and if not, retrieve it and cache it
         Email email = EmailParserBackend.Static.EmailCache.GetFromCache(id, uid);
         if (email == null)
         {
            email = GetEmailFromUidSpecific(uid);

            // get custom (EP) email header fields added to this message and set them / overwrite any that exist
            FieldValueList processed_email_additional_fields = EmailParserBackend.Static.ProcessedEmailsDB.GetProcessedEmailAdditionalFields(id, uid);
            if (processed_email_additional_fields != null)
               email.fields.AddValues(processed_email_additional_fields);

            EmailParserBackend.Static.EmailCache.SaveToCache(id, uid, email);
         }

         return email;
      }

      /// <summary>
      /// Returns a tupple with the byte array and the total length of the email in bytes because the returned value will be trimmmed to the size param
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="attachment_index"></param>
      /// <param name="offset"></param>
      /// <param name="size"></param>
      /// <returns></returns>
      public Tuple<byte[], long> GetAttachment(string uid, int attachment_index, int offset, int size)
      {
         ThrowExceptionIfThisItemIsNotAuthorizedToRun();

         // check if the email is in cache, and if not, retrieve it
         Email email = EmailParserBackend.Static.EmailCache.GetFromCache(id, uid);
         if (email == null)
         {
            email = GetEmailFromUid(uid);
         }

         // cache the email if not in cache
         if (!EmailParserBackend.Static.EmailCache.IsCached(id, uid))
            EmailParserBackend.Static.EmailCache.SaveToCache(id, uid, email);


         // check if the index is out of range
         if (attachment_index < 0 || attachment_index + 1 > email.mailbee_email.Attachments.Count)
            throw new Exception("attachment_index_not_in_bounds:" + attachment_index.ToString() + "?uid=" + uid + "&email_source_id=");

         // check that the requested range is not negative
         if (offset < 0 || size < 0)
            throw new Exception("invalid_offset_or_size");

         // check if the offset is out of the range if the file
         if (offset > email.mailbee_email.Attachments[attachment_index].Size)
            throw new Exception("offset_greater_than_file_size");

         // we read as many bytes as possible while taking into consideration the offset
         byte[] data = email.mailbee_email.Attachments[attachment_index].GetData();
         byte[] buf = new byte[Math.Min(size, Math.Max(0, data.Length - offset))];
         System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
         stream.Seek(offset, System.IO.SeekOrigin.Begin);
         long bytes_read = stream.Read(buf, 0, buf.Length);
         stream.Close();

         // we trim the response to fit those bytes
         byte[] ret_with_correct_size = new byte[bytes_read];
         Array.Copy(buf, 0, ret_with_correct_size, 0, bytes_read);

         return new Tuple<byte[], long>(ret_with_correct_size, email.mailbee_email.Attachments[attachment_index].Size);
      }

      /// <summary>
      /// Gets the full length of the SMTP [EML] file because the returned value will be trimmmed to the size param
      /// </summary>
      /// <param name="uid"></param>
      /// <param name="offset"></param>
      /// <param name="size"></param>
      /// <returns></returns>
      public Tuple<byte[], long> GetEmlFile(string uid, int offset, int size)
      {
         ThrowExceptionIfThisItemIsNotAuthorizedToRun();

         // check if the email is in cache, and if not, retrieve it
         Email email = EmailParserBackend.Static.EmailCache.GetFromCache(id, uid);
         if (email == null)
         {
            email = GetEmailFromUid(uid);
         }

         // cache the email if not in cache
         if (!EmailParserBackend.Static.EmailCache.IsCached(id, uid))
            EmailParserBackend.Static.EmailCache.SaveToCache(id, uid, email);

         // we load the message in the memory stream
         System.IO.MemoryStream stream = new System.IO.MemoryStream();
         bool return_val = email.mailbee_email.SaveMessage(stream);

         // check that the requested range is not negative
         if (offset < 0 || size < 0)
         {
            stream.Close();
            throw new Exception("invalid_offset_or_size");
         }

         // check if the offset is out of the range if the file
         if (offset > stream.Length)
            throw new Exception("offset_greater_than_eml_file_size");

         // we read as many bytes as possible while taking into consideration the offset
         byte[] buf = new byte[Math.Min((long)size, stream.Length - offset)];
         long bytes_read = stream.Seek(offset, System.IO.SeekOrigin.Begin);
         bytes_read = stream.Read(buf, 0, buf.Length);

         // we trim the response to fit those bytes
         byte[] ret_with_correct_size = new byte[bytes_read];
         Array.Copy(buf, 0, ret_with_correct_size, 0, bytes_read);

         Tuple<byte[], long> result = new Tuple<byte[], long>(ret_with_correct_size, stream.Length);
         stream.Close();

         return result;
      }

      /// <summary>
      /// Called when there are new emails to check EVERY_CHECK_FOR_NEW_EMAILS_SECONDS seconds.
      /// Or called when we add a new email source in the service.
      /// If there are any errors (and we didn't set the status explicity as reset) it will not reset the status so we don't break exisiting conenctions.
      /// </summary>
      public void CheckForNewEmailsAndUpdateStatusIfRequired()
      {
         ThrowExceptionIfThisItemIsNotAuthorizedToRun();

         try
         {

            if (!enabled)
            {
               if (!status.Equals("disabled"))
               {
                  Reset();
                  SetStatus("disabled");
               }

               // no need to run anything else since this email source is disabled
               return;
            }

            if (consecutive_check_for_new_email_errors >= 3)
            {
               // keep track of this email source and consider it in error
               consecutive_check_for_new_email_errors++;

               // (NOTICE::: a manual reset resets the consecutive_check_for_new_email_errors)
               if (consecutive_check_for_new_email_errors >= 10)
               {
                     // something really wrong happened
                     EmailParserBackend.Static.OutputHandler.SendMessage(
                     "The email source name: '" +
                     name +
                     "' should be resetted automatically. Email source may need manual attention",
                     EmailParserBackend.Static.OutputHandler.MessageType.debug, null, null, null, -1, "", false);

                  Reset(); // we reset it to try something new

                  // we don't want it to be in conitinous reset mode, so we set the consecutive_check_for_new_email_errors = 2
                  consecutive_check_for_new_email_errors = 2;
               }

               // we return as this email source seems defunc
               return;
            }



            // check that this email source is different to none, and has the essntial parameters set up
            try
            {
               CheckThatWeHaveTheEssentialParameters();
            }
            catch (Exception e)
            {
               consecutive_check_for_new_email_errors++;
               SetStatus("missing_essential_parameters:" + e.Message);
               return;
            }

            CheckForNewEmailsAndUpdateStatusIfRequiredSpecific();
         }
         catch (Exception ex)
         {
            consecutive_check_for_new_email_errors++;
            EmailParserBackend.Static.OutputHandler.SendMessage(
               "EmailSource::CheckForNewEmailsAndUpdateStatusIfRequired exception: '" + ex.Message,
               EmailParserBackend.Static.OutputHandler.MessageType.debug, null, null, null, -1, "", false);
         }
      }

      /// <summary>
      /// Checks the EmailSource nema is not null
      /// Checks that the email source type is not empty (EmailSourceEmpty).
      /// </summary>
      protected void CheckThatWeHaveTheEssentialParameters()
      {
         if (!(this is EmailSourceFileSystemFolder))
         {
            if (String.IsNullOrEmpty(name))
               throw new Exception("missing_parameters");
         }

         CheckThatWeHaveTheEssentialParametersSpecific();
      }

      /// <summary>
      /// Called by the Settings to initialize a email source after it is real.
      /// If the email source settings changes then it is reset autoamtically.
      /// If any error occurs is up to the implementing class
      /// </summary>
      public void Reset()
      {
         ResetSpecific();

         consecutive_check_for_new_email_errors = 0;

         ClearQueue(); // this will clear any emails pending of being parsed by this email source

         bool release_result = event_email_source_resetted.Set(); // inform all the threads using EmailSource that we reset the serivce
      }
      #endregion

      #region Fields Returned by this Email Source
      /// <summary>
      /// When the EmailSource is plugged into an EmailParser this function should return all the fields
      /// returned by this email source
      /// </summary>
      /// <returns></returns>
      public List<string> ReturnedFields()
      {
         return new List<string>{
            "Attachments_filenames",
            "Bcc",
            "SendMailBee_Body_Plain",
            "SendMailBee_Body_Html",
            "Cc",
            "Received_date",
            "ProcessedEmailId",
            "Return_Path",
            "Message_ID",
            "Delivered_To",
            "Subject",
            "To"
         };
      }
      #endregion

      #region Queries
      /// <summary>
      /// Checks for the properties that can be null and converts them to empty strings and empty strings to default
      /// </summary>
      protected override void CheckAndFixNullProperties()
      {
         // convert null properties to empty strings
         if (status == null)
            status = "";
         if (queue_of_emails_uids_waiting_to_be_processed == null)
            queue_of_emails_uids_waiting_to_be_processed = new ConcurrentQueue<string>(); // this is a subsystem that NEEDS to be initialized
         if (event_email_source_resetted == null)
            event_email_source_resetted = new AutoResetEvent(false);
         if (event_new_emails_in_queue == null)
            event_new_emails_in_queue = new AutoResetEvent(false);

         CheckAndFixNullPropertiesSpecific();
      }
      #endregion

      #region Settings from the other email source
      /// <summary>
      /// Takes the internal state, caches and other settings to this email source, and 
      /// resets the EmailSource so it can work with them
      /// </summary>
      /// <param name="the_older_one"></param>
      public void TakeOtherEmailSourceSettings(EmailSource the_older_one)
      {
         queue_of_emails_uids_waiting_to_be_processed = the_older_one.queue_of_emails_uids_waiting_to_be_processed;
         status = the_older_one.status;
         event_email_source_resetted = the_older_one.event_email_source_resetted;
         event_new_emails_in_queue = the_older_one.event_new_emails_in_queue;
         TakeOtherEmailSourceSettingsSpecific(the_older_one);
      }
      #endregion

      #region Item implementation
      public override void ClearCachedProperties()
      {
         foreach (EmailFilter emailFilter in email_filters)
            emailFilter.ClearCachedProperties();
      }

      public override void ClearStateBetweenEmails()
      {
         foreach (EmailFilter emailFilter in email_filters)
            emailFilter.ClearStateBetweenEmails();
      }

      public override List<Item> GetDirectDescendants()
      {
         List<Item> children = new List<Item>();

         children.AddRange(((IEnumerable)EmailParserBackend.Static.Settings.parsers).Cast<Item>());
         children.AddRange(EmailParserBackend.Static.Settings.actions as IEnumerable<Item>);

         // get all the items having this email source as a direct parent
         return (from I in children where (I.GetDirectAscendants().Exists(J => J.id == this.id)) select I).ToList();
      }

      public override List<Item> GetDirectAscendants()
      {
         List<Item> parents = new List<Item>();

         return parents; 
      }
      #endregion

      #region Email search and sorting
      /// <summary>
      /// Performs, checks and fixes location sanity
      /// </summary>
      /// <param name="search_query"></param>
      /// <param name="sort_order"></param>
      /// <param name="page_number"></param>
      /// <param name="emails_per_page"></param>
      /// <returns></returns>
      public Tuple<List<string>, int> GetListOfEmailUids(string search_query, EmailSortOrder sort_order, int page_number, int emails_per_page)
      {
         // check prerequisites of email source
         CheckThatWeHaveTheEssentialParameters();

         if (!status.Contains("connected"))
         {
            throw new Exception("Email source is inactive, check all the Warns and Errors on the EmailSources");
         }

         return GetListOfEmailUidsSpecific(search_query, sort_order, page_number, emails_per_page);
      }

      /// <summary>
      /// Performs, checks and fixes location sanity
      /// </summary>
      /// <param name="uids"></param>
      /// <returns></returns>
      public List<BriefEmail> GetListOfBriefEmails(List<string> uids)
      {
         // check prerequisites of email source
         CheckThatWeHaveTheEssentialParameters();

         if (!status.Contains("connected"))
         {
            throw new Exception("Email source is inactive, check all the Warns and Errors on the EmailSources");
         }

         // return empty list if the list is null
         if (uids == null || uids.Count() == 0)
            return new List<BriefEmail>();


         List<BriefEmail> result = GetListOfBriefEmailsSpecific(uids);

         // update the is_processed flag to set the processed emails as green (they can still be seen, but are green).
         // the rest are red, and can only be restored on the user interface
         EmailParserBackend.Static.ProcessedEmailsDB.UpdateIsProcessedFlag(result);

         return result;
      }
      #endregion

      #region Last email tracking
      protected void SetStatus(string new_status)
      {
         try
         {
            // When the email source gets connected, we look if we have any last email processed date/uid,
            // and search the emails after that uid
            bool just_connected = new_status != null && new_status.Contains("connected") && (status == null || !status.Contains("connected"));
            base.SetStatus(new_status);

            if (just_connected)
            {
               var last_data = EmailParserBackend.Static.LastEmails.GetLastEmailsData(this);

               if (last_data != null && (DateTime.Now - last_data.Value.last_email_processed_datetime) < TimeSpan.FromMinutes(30))
                  if (!String.IsNullOrWhiteSpace(last_data.Value.last_email_processed_uid))
                     EnqueueEmailsSince(last_data.Value.last_email_processed_uid);
            }
         }
         catch (Exception ex)
         {
            EmailParserBackend.Static.OutputHandler.SendMessage(
               "EmailSource::SetStatus exception: '" + ex.Message,
               EmailParserBackend.Static.OutputHandler.MessageType.debug, null, null, null, -1, "", false);
         }
      }
      #endregion

      #region Email sorting
      /// <summary>
      /// Performs, checks and fixes location sanity
      /// </summary>
      /// <param name="search_query"></param>
      /// <param name="sort_order"></param>
      /// <param name="email_uid"></param>
      /// <returns></returns>
      public int GetPageNumberForEmail(string search_query, EmailSortOrder sort_order, string email_uid)
      {
         // check prerequisites of email source
         CheckThatWeHaveTheEssentialParameters();

         if (!status.Contains("connected"))
         {
            throw new Exception("Email source is inactive, check all the Warns and Errors on the EmailSources");
         }
         return GetPageNumberForEmailSpecific(search_query, sort_order, email_uid);
      }
      #endregion
   }
}
