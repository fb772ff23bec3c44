/*
 * Serves the UI's email browsing by looking up an email source by id and asking it for uids, brief
 * emails, whole emails, file chunks and attachment sizes, or by asking ProcessedEmailsDB. Slow
 * lookups go through BeginTask, which runs the work on the thread pool and keeps a
 * ServiceTaskResult under a new id in background_tasks. The UI then polls the matching
 * GetTaskResult... operation with that id until the status is Finished or Errored, and that final
 * read removes the entry. An exception in the work, including the FaultException for a missing
 * source, becomes the task's error_message and is not thrown to the caller.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Static;

namespace EmailParserBackend
{
    /// <summary>The state of a task that a BeginTask... operation started.</summary>
    [DataContract(Name = "TaskStatus")]
    public enum ServiceTaskStatus
    {
        /// <summary>
        /// Queued, Enqueued and Running all mean the work has not ended, and BeginTask's
        /// working_state picks which one an operation shows. Only Finished and Errored are final.
        /// </summary>
        [EnumMember] Queued = 0,
        [EnumMember] Enqueued = 1,
        [EnumMember] Running = 2,
        [EnumMember] Finished = 3,
        [EnumMember] Errored = 4
    }

    /// <summary>What GetTaskResult... answers: the task's status, and its result or error once it has ended.</summary>
    [DataContract(Name = "TaskResultOf{0}")]
    public class ServiceTaskResult<T>
    {
        /// <summary>
        /// BeginTask's worker writes these fields under a lock on this instance, and GetTaskResult
        /// copies them under the same lock, so a poll never sees Finished without its result.
        /// </summary>
        [DataMember] public ServiceTaskStatus status;
        [DataMember] public T result;
        [DataMember] public string error_message;
    }

    /// <summary>A part of a file, and the whole file's length.</summary>
    [DataContract]
    public class FileChunk
    {
        [DataMember] public byte[] chunk_byte_array;
        [DataMember] public long total_file_size;
    }

    /// <summary>One page of an email source's uids, and how many emails the search found in all.</summary>
    [DataContract]
    public class EmailUidsSubset
    {
        [DataMember] public List<string> uids;
        [DataMember] public int total_number_of_emails;
    }

    public partial class Service
    {
        /// <summary>
        /// It is incremented atomically, so the first task id is 1 and concurrent calls never get
        /// the same id.
        /// </summary>
        int last_task_id = 0;
        /// <summary>
        /// The values are ServiceTaskResult&lt;T&gt; for varying T, hence object. An entry lives
        /// from BeginTask until the first poll that sees the task ended.
        /// </summary>
        readonly ConcurrentDictionary<int, object> background_tasks = new ConcurrentDictionary<int, object>();

        /// <summary>Runs work on the thread pool and returns the id under which GetTaskResult finds it. Until
        /// the work ends the task reports working_state, the state that the UI's dialog for that operation polls
        /// for (the IMAP folders dialog waits while Enqueued, the Drive files dialog while Queued).</summary>
        int BeginTask<T>(Func<T> work, ServiceTaskStatus working_state = ServiceTaskStatus.Running)
        {
            int task_id = Interlocked.Increment(ref last_task_id);
            var task_result = new ServiceTaskResult<T>() { status = working_state };
            // The entry is stored before the work starts, so a GetTaskResult call that arrives
            // right after this method returns already finds it in its working state.
            background_tasks[task_id] = task_result;
            Task.Run(() =>
            {
                try
                {
                    T result = work();
                    lock (task_result) { task_result.result = result; task_result.status = ServiceTaskStatus.Finished; }
                }
                catch (Exception e)
                {
                    // Only the exception's message crosses the wire; for a FaultException that is
                    // its reason text, for example email_source_not_found:12.
                    lock (task_result) { task_result.error_message = e.Message; task_result.status = ServiceTaskStatus.Errored; }
                }
            });
            return task_id;
        }

        /// <summary>The task's state; an ended task is forgotten once its result has been handed out.</summary>
        ServiceTaskResult<T> GetTaskResult<T>(int task_id)
        {
            object found;
            // An id that is unknown, already handed out, or registered under a different result
            // type all get the same Errored answer.
            if (!background_tasks.TryGetValue(task_id, out found) || !(found is ServiceTaskResult<T>))
                return new ServiceTaskResult<T>() { status = ServiceTaskStatus.Errored, error_message = "unknown_task_id:" + task_id };
            var task_result = (ServiceTaskResult<T>)found;
            lock (task_result)
            {
                // The entry is removed only once the task has ended, so polling while it runs
                // keeps it, and a second poll after the end gets unknown_task_id.
                if (task_result.status == ServiceTaskStatus.Finished || task_result.status == ServiceTaskStatus.Errored)
                    background_tasks.TryRemove(task_id, out found);
                // A copy is returned, so serializing the answer happens outside the lock and never
                // sees a half-written result.
                return new ServiceTaskResult<T>() { status = task_result.status, result = task_result.result, error_message = task_result.error_message };
            }
        }

        static EmailSource GetEmailSource(int email_source_id)
        {
            // Settings.email_sources is searched in order, and a missing id becomes a
            // FaultException instead of a null.
            EmailSource email_source = Settings.email_sources.FirstOrDefault(es => es.id == email_source_id);
            if (email_source == null)
                throw new FaultException("email_source_not_found:" + email_source_id);
            return email_source;
        }

        [OperationContract]
        public int BeginTaskGetEmailUids(string search_query, EmailSortOrder sort_order, int email_source_id, int page_number, int emails_per_page)
        {
            return BeginTask(() =>
            {
                Tuple<List<string>, int> uids = GetEmailSource(email_source_id).GetListOfEmailUids(search_query, sort_order, page_number, emails_per_page);
                return new EmailUidsSubset() { uids = uids.Item1, total_number_of_emails = uids.Item2 };
            });
        }

        [OperationContract]
        public ServiceTaskResult<EmailUidsSubset> GetTaskResultGetEmailUids(int task_id)
        {
            return GetTaskResult<EmailUidsSubset>(task_id);
        }

        [OperationContract]
        public int GetEmailPageNumber(int email_source_id, string email_uid, EmailSortOrder sort_order)
        {
            return GetEmailSource(email_source_id).GetPageNumberForEmail("", sort_order, email_uid);
        }

        [OperationContract]
        public int BeginTaskGetListOfBriefEmails(int email_source_id, List<string> uids)
        {
            return BeginTask(() => GetEmailSource(email_source_id).GetListOfBriefEmails(uids));
        }

        [OperationContract]
        public ServiceTaskResult<List<BriefEmail>> GetTaskResultGetListOfBriefEmails(int task_id)
        {
            return GetTaskResult<List<BriefEmail>>(task_id);
        }

        [OperationContract]
        public int BeginTaskGetEmail(int email_source_id, string uid)
        {
            return BeginTask(() => GetEmailSource(email_source_id).GetEmailFromUid(uid));
        }

        [OperationContract]
        public ServiceTaskResult<Email> GetTaskResultGetEmail(int task_id)
        {
            return GetTaskResult<Email>(task_id);
        }

        [OperationContract]
        public string GetEmailLog(int email_source_id, string uid)
        {
            return ProcessedEmailsDB.GetProcessedEmailLog(email_source_id, uid);
        }

        [OperationContract]
        public bool IsEmailProcessed(int email_source_id, string uid)
        {
            // A one-element list with a stub BriefEmail lets the list-based UpdateIsProcessedFlag
            // set is_processed for a single uid.
            var brief_emails = new List<BriefEmail>() { new BriefEmail() { email_source_id = email_source_id, uid = uid } };
            ProcessedEmailsDB.UpdateIsProcessedFlag(brief_emails);
            return brief_emails[0].is_processed;
        }

        [OperationContract]
        public FileChunk DownloadEmailFile(string uid, int email_source_id, int offset, int size)
        {
            Tuple<byte[], long> chunk = GetEmailSource(email_source_id).GetEmlFile(uid, offset, size);
            return new FileChunk() { chunk_byte_array = chunk.Item1, total_file_size = chunk.Item2 };
        }

        [OperationContract]
        public FileChunk DownloadEmailAttachment(int email_source_id, string uid, int attachment_index, int offset, int size)
        {
            Tuple<byte[], long> chunk = GetEmailSource(email_source_id).GetAttachment(uid, attachment_index, offset, size);
            return new FileChunk() { chunk_byte_array = chunk.Item1, total_file_size = chunk.Item2 };
        }

        [OperationContract]
        public long GetAttachmentSize(int email_source_id, string uid, int attachment_index)
        {
            // Asking for zero bytes from offset 0 fetches only the total size in Item2.
            return GetEmailSource(email_source_id).GetAttachment(uid, attachment_index, 0, 0).Item2;
        }

        [OperationContract]
        public List<long> GetAttachmentsSize(int email_source_id, string uid)
        {
            Email email = GetEmailSource(email_source_id).GetEmailFromUid(uid);
            // Unlike GetAttachmentSize, this loads the whole email and reads each MailBee
            // attachment's Size in attachment order, widened to long.
            return email.mailbee_email.Attachments.Cast<MailBee.Mime.Attachment>().Select(attachment => (long)attachment.Size).ToList();
        }

        [OperationContract]
        public void AddEmailUidsToTheProcessingQueue(List<string> uids, int email_source_id)
        {
            GetEmailSource(email_source_id).EnqueueEmail(uids);
        }
    }
}
