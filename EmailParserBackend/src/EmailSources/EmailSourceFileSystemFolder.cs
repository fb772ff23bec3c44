/*
 * Exposes the files of one local folder as emails, each identified by its full path. A
 * FileSystemWatcher, created lazily by the periodic check, reports new files. Each new file is
 * polled until its size stops changing, then queued. A list-changed event goes to the client after
 * a one-second timer and again after queuing. Listing reads the folder's top level through a
 * wildcard filter, then sorts and pages it. Reading turns .msg and .eml files into messages and
 * wraps any other file as an attachment, and reads, deletes and moves first check the uid with
 * GetPathInsideFolder.
 */
using EmailParserBackend.Parsers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Timers;
using System.Net;
using System.IO;

namespace EmailParserBackend.EmailSources
{
    [Serializable]
    [DataContract(Name = "SourceFileSystemFolder")]
    public class EmailSourceFileSystemFolder : EmailSource
    {
        /// <summary>
        /// Serialized folder to read; GetPathInsideFolder resolves a relative value against the
        /// process's current directory and treats an empty value as that directory itself.
        /// </summary>
        [DataMember]
        public string folder_path { get; set; } = "";

        /// <summary>
        /// Not serialized; null until a check succeeds, and set back to null by the error handler
        /// and ResetSpecific so that the next check builds a new one.
        /// </summary>
        [IgnoreDataMember]
        [XmlIgnore]
        FileSystemWatcher file_watcher = null;

        /// <summary>
        /// One-shot timer (AutoReset is false) that each created file restarts, so a burst of new
        /// files yields a single event one second after the last.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        Timer timer_send_folder_changed_event_to_client = null;

        public EmailSourceFileSystemFolder()
        {

        }

        protected override void CheckForNewEmailsAndUpdateStatusIfRequiredSpecific()
        {
            // Runs on every check but does work only while the watcher or the timer is missing; a
            // failure such as a folder that doesn't exist sets an error status and counts toward
            // consecutive_check_for_new_email_errors, and the next check tries again.
            try
            {

                // If we are already setup
                if (file_watcher != null &&
                    timer_send_folder_changed_event_to_client != null)
                {
                    // Both exist, so the status set by an earlier check is left as it is.
                    return;
                }

                SetStatus("Setting up file watcher");

                // Setup file watcher
                if (file_watcher == null)
                {
                    // The "*.*" filter with default settings watches only the folder's top level,
                    // the same files that listing reads.
                    file_watcher = new FileSystemWatcher(folder_path, "*.*");
                    file_watcher.EnableRaisingEvents = true;
                    // Changed and Created share one handler, which acts only on Created, so edits
                    // to existing files trigger nothing.
                    file_watcher.Changed += file_watcher_Changed;
                    file_watcher.Created += file_watcher_Changed;
                    file_watcher.Error += file_watcher_Error;
                    // Deletions notify the client straight away instead of going through the
                    // timer.
                    file_watcher.Deleted += file_watcher_Deleted;
                }

                // Setup inform client timer
                if (timer_send_folder_changed_event_to_client == null)
                {
                    // Created stopped; file_watcher_Changed starts it on each new file.
                    timer_send_folder_changed_event_to_client = new Timer();
                    timer_send_folder_changed_event_to_client.AutoReset = false;
                    timer_send_folder_changed_event_to_client.Interval = 1000.0;
                    timer_send_folder_changed_event_to_client.Elapsed += Timer_send_folder_changed_event_to_client_Elapsed;
                }

                SetStatus("connected");
            }
            catch (Exception e)
            {
                SetStatus("Error:" + e.Message);
                this.consecutive_check_for_new_email_errors++;
            }
        }

        /// <summary>
        /// Drops the failed watcher; because the check returns early only when both objects exist,
        /// the next check creates a fresh watcher, and any exception from Dispose is swallowed.
        /// </summary>
        void file_watcher_Error(object sender, ErrorEventArgs e)
        {
            try
            {
                file_watcher.Dispose();
                file_watcher = null;
            }
            catch
            {

            }
        }

        void file_watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            try
            {
                // The result is ignored and any exception swallowed, so a failed notification
                // never escapes the watcher's event thread.
                var res = Static.OutputHandler.SendEvent(new Service.Event()
                {
                    ep_item_id = id,
                    event_type = Service.EventType.inbox_email_list_changed
                });
            }
            catch
            {

            }
        }

        protected override Email GetEmailFromUidSpecific(string uid)
        {
            try
            {
                // A uid outside folder_path throws before any file is opened; extensions are
                // compared ignoring case, so ".MSG" is read as an Outlook message.
                FileInfo fi = new FileInfo(GetPathInsideFolder(uid));
                if (fi.Extension.Equals(".msg", StringComparison.OrdinalIgnoreCase))
                {
                    // Outlook .msg files are converted by MailBee into a MailMessage.
                    MailBee.Outlook.MsgConvert mc = new MailBee.Outlook.MsgConvert();
                    MailBee.Mime.MailMessage message = mc.MsgToMailMessage(fi.FullName);
                    return new Email(message, uid, this);
                }
                else if (fi.Extension.Equals(".eml", StringComparison.OrdinalIgnoreCase))
                {
                    MailBee.Mime.MailMessage message = new MailBee.Mime.MailMessage();
                    // The boolean result of LoadMessage is not checked.
                    bool res = message.LoadMessage(fi.FullName);
                    return new Email(message, uid, this);

                }

                // Any other extension becomes a message whose attachment is the file, with its
                // name as subject, an HTML-encoded notice as body and its last write time as date;
                // "report.pdf" gives subject "report.pdf".
                MailBee.Mime.MailMessage default_mm = new MailBee.Mime.MailMessage();
                bool res1 = default_mm.Attachments.Add(fi.FullName);
                default_mm.Subject = fi.Name;
                default_mm.BodyHtmlText = "This program is set to grab documents from a folder called: <b>" + WebUtility.HtmlEncode(fi.Name) + "</b>. At the moment all documents it receives are treated as email attachements.";
                default_mm.Date = fi.LastWriteTime;
                return new Email(default_mm, uid, this);

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the resolved full path or throws. With folder_path "C:\mail", "C:\Mail\a.eml"
        /// passes since case is ignored, "C:\mailbox\a.eml" fails because the base ends with a
        /// separator, and "C:\mail\..\x.eml" resolves to "C:\x.eml" and fails; files in subfolders
        /// pass.
        /// </summary>
        private string GetPathInsideFolder(string path)
        {
            // Trailing separators are trimmed and exactly one added, so "C:\mail" and "C:\mail\"
            // give the same base.
            string base_path = Path.GetFullPath(string.IsNullOrEmpty(folder_path) ? "." : folder_path)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full_path = Path.GetFullPath(path);
            if (!full_path.StartsWith(base_path, StringComparison.OrdinalIgnoreCase))
                throw new Exception("File is not inside the folder.");
            return full_path;
        }

        protected override void CheckThatWeHaveTheEssentialParametersSpecific()
        {
            // Null, empty and whitespace-only paths are all rejected.
            if (folder_path == null || string.IsNullOrWhiteSpace(folder_path))
            {
                throw new Exception("Folder path must be specified.");
            }
        }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (folder_path == null)
            {
                folder_path = "";
            }
        }

        protected override void ResetSpecific()
        {
            // Only the watcher is disposed; the timer survives, so the next check rebuilds just
            // the watcher.
            this.file_watcher?.Dispose();
            this.file_watcher = null;
        }

        protected override void TakeOtherEmailSourceSettingsSpecific(EmailSource old_email_source)
        {
            // The runtime types must match exactly; otherwise this instance keeps no watcher and
            // the next check makes its own.
            if (this.GetType() != old_email_source.GetType())
            {
                return;
            }

            EmailSourceFileSystemFolder original_casted = (EmailSourceFileSystemFolder)(object)old_email_source;

            // The old source's watcher object is taken as it is, with its existing event
            // subscriptions; folder_path is not compared.
            this.file_watcher = original_casted.file_watcher;
        }

        /// <summary>
        /// Fires once, one second after the latest Created event; the SendEvent result is ignored.
        /// </summary>
        private void Timer_send_folder_changed_event_to_client_Elapsed(object sender, ElapsedEventArgs e)
        {
            var res = Static.OutputHandler.SendEvent(new Service.Event()
            {
                ep_item_id = id,
                event_type = Service.EventType.inbox_email_list_changed
            });
        }

        /// <summary>
        /// Returns one page of full file paths and the number of all matching files.
        /// </summary>
        public override Tuple<List<string>, int> GetListOfEmailUidsSpecific(
            string search_query,
            Service.EmailSortOrder sort_order,
            int page_number,
            int emails_per_page
            )
        {
            // https://stackoverflow.com/a/14635080
            try
            {
                List<FileInfo> files_to_consider;

                // A relative folder_path is resolved against the process's current directory.
                DirectoryInfo di = new DirectoryInfo(this.folder_path);

                // First we scan all emails in folder subject to search
                if (string.IsNullOrEmpty(search_query))
                {
                    // A null or empty query lists every file at the folder's top level.
                    files_to_consider = di.GetFiles().ToList();
                }
                else if (search_query.Contains("*"))
                {
                    // A query containing '*' is used as the pattern as typed, such as "*.eml".
                    files_to_consider = di.GetFiles(search_query, SearchOption.TopDirectoryOnly).ToList(); ;
                }
                else
                {
                    // Any other query is wrapped in wildcards: "invoice" becomes "*invoice*",
                    // matching names that contain it.
                    files_to_consider = di.GetFiles("*" + search_query + "*", SearchOption.TopDirectoryOnly).ToList();
                }

                // Then we sort it.
                switch (sort_order)
                {
                    case Service.EmailSortOrder.by_date_ascending:
                        files_to_consider = files_to_consider.OrderBy(d => d.LastWriteTime).ToList();//sort by oldest here
                        break;
                    case Service.EmailSortOrder.by_date_descending:
                        files_to_consider = files_to_consider.OrderByDescending(d => d.LastWriteTime).ToList();//sort Newest here
                        break;
                    case Service.EmailSortOrder.by_sender_address_ascending:
                        // Sender orders fall back to sorting by file name.
                        files_to_consider = files_to_consider.OrderBy(d => d.Name).ToList(); //here we don't have access to email content without heavy computations, so just sorting by filename
                        break;
                    case Service.EmailSortOrder.by_sender_address_descending:
                        files_to_consider = files_to_consider.OrderByDescending(d => d.Name).ToList(); //here we don't have access to email content without heavy computations, so just sorting by filename
                        break;
                    // None and unknown orders keep the order GetFiles returned.
                    case Service.EmailSortOrder.none:
                        break;
                    default:
                        break;
                }

                // Finally we take the ones of interest
                int range_to_skip = (page_number - 1) * emails_per_page;
                // page_number counts from 1: page 3 with 20 per page skips 40 and takes up to 20;
                // a page past the end gives an empty list, and the count is taken before paging.
                return new Tuple<List<string>, int>(files_to_consider.Skip(range_to_skip).Take(emails_per_page).Select(d => d.FullName).ToList(), files_to_consider.Count());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds one BriefEmail per readable uid, in the order of uids.
        /// </summary>
        public override List<BriefEmail> GetListOfBriefEmailsSpecific(List<string> uids)
        {
            try
            {
                List<BriefEmail> res = new List<BriefEmail>();

                foreach (string uid in uids)
                {
                    var fi = new FileInfo(uid);
                    // Any failure for one uid (outside the folder, missing file, unreadable
                    // message, missing From) skips it silently, so the result can be shorter than
                    // uids.
                    try
                    {
                        // Called only so that a path outside the folder throws; the resolved path
                        // is discarded and fi uses the uid as given.
                        GetPathInsideFolder(uid);
                        if (fi.Extension.Equals(".msg", StringComparison.OrdinalIgnoreCase))
                        {
                            MailBee.Outlook.MsgConvert mc = new MailBee.Outlook.MsgConvert();
                            var mm = mc.MsgToMailMessage(fi.FullName);
                            // we don't care about to atm
                            string fr;
                            // The display name is preferred, with the address used when the name
                            // is blank.
                            if (!string.IsNullOrWhiteSpace(mm.From.DisplayName))
                                fr = mm.From.DisplayName;
                            else
                                fr = mm.From.Email;
                            // The listed date is the file's last write time, not the message's
                            // Date header.
                            res.Add(new BriefEmail()
                            {
                                email_source_id = this.id,
                                from = fr,
                                sent_date_time = fi.LastWriteTime,
                                subject = mm.Subject,
                                uid = uid
                            });
                        }
                        else if (fi.Extension.Equals(".eml", StringComparison.OrdinalIgnoreCase))
                        {
                            MailBee.Mime.MailMessage mm = new MailBee.Mime.MailMessage();
                            bool succ = mm.LoadMessage(fi.FullName);
                            string fr;
                            if (!string.IsNullOrWhiteSpace(mm.From.DisplayName))
                                fr = mm.From.DisplayName;
                            else
                                fr = mm.From.Email;
                            res.Add(new BriefEmail()
                            {
                                email_source_id = this.id,
                                from = fr,
                                sent_date_time = fi.LastWriteTime,
                                subject = mm.Subject,
                                uid = uid
                            });
                        }
                        else
                        {
                            // Non-mail files get empty sender and recipient and their file name as
                            // subject, matching GetEmailFromUidSpecific.
                            res.Add(new BriefEmail()
                            {
                                email_source_id = this.id,
                                from = "",
                                to = "",
                                sent_date_time = fi.LastWriteTime,
                                subject = fi.Name,
                                uid = uid
                            });
                        }


                    }
                    catch
                    {

                    }
                }

                return res;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Always 0, whatever the query, order or uid.
        /// </summary>
        public override int GetPageNumberForEmailSpecific(string search_query, Service.EmailSortOrder sort_order, string email_uid)
        {
            return 0;
        }

        public override EmailSourceFeatureSet GetSupportedFeatures()
        {
            // Sorting is reported as supported although sender orders sort by file name.
            return new EmailSourceFeatureSet()
            {
                searching = true,
                sorting = true,
                listing = true,
                deleting = true
            };
        }

        /// <summary>
        /// The uid is resolved to a full path inside the folder before deleting; a missing file
        /// throws.
        /// </summary>
        public override void DeleteEmail(string email_uid)
        {
            string file_path = GetPathInsideFolder(email_uid);

            if (!File.Exists(file_path))
                throw new Exception("File doesn't exist.");

            File.Delete(file_path);
        }

        public override void MoveEmailTo(Email email_being_moved, string label_or_folder_name)
        {
            // The target is a directory path, relative ones resolving against the current
            // directory; it is created when missing.
            if (!Directory.Exists(label_or_folder_name))
            {
                // Doesnt exist, we create a filder
                Static.OutputHandler.SendMessage("Creating filder: " + label_or_folder_name);
                var res_dir = Directory.CreateDirectory(label_or_folder_name);
            }

            // The email's uid field holds the source file's path.
            string email_current_path = email_being_moved.fields.GetValue(ExtractedFieldNames.uid);

            // Only validates; the move uses the uid as stored, not the resolved path.
            GetPathInsideFolder(email_current_path);

            if (!File.Exists(email_current_path))
                throw new Exception("Email with path: " + email_current_path + " doesn't exist anymore.");

            Static.OutputHandler.SendMessage("Moving " + email_current_path + " to " + label_or_folder_name);

            // The file keeps its name; File.Move throws if a file of that name already exists in
            // the target.
            File.Move(email_current_path, label_or_folder_name + "/" + Path.GetFileName(email_current_path));
        }

        void file_watcher_Changed(object sender, FileSystemEventArgs e)
        {
            if (e.ChangeType == WatcherChangeTypes.Created)
            {
                // Stop followed by Start restarts the one-second interval for each creation.
                this.timer_send_folder_changed_event_to_client.Stop();
                this.timer_send_folder_changed_event_to_client.Start();

                // The waiting runs on a thread-pool task so the watcher's event thread isn't held.
                Task.Run(() =>
                {
                    // If the file vanishes or can't be read while polling, the exception is
                    // swallowed and nothing is queued or announced.
                    try
                    {
                        FileInfo fi = new FileInfo(e.FullPath);
                        long new_size = fi.Length;
                        long last_size = 0;

                        bool size_changed;

                        List<string> files = new List<string>() { e.FullPath };

                        var file_detected_time = DateTime.Now;

                        // Polls each second until two successive sizes match, giving up after an
                        // hour and queuing anyway: 0 bytes at detection, 4096 after 1 s, 4096
                        // after 2 s stops the loop.
                        do
                        {
                            System.Threading.Thread.Sleep(1000);
                            last_size = new FileInfo(e.FullPath).Length;
                            if (last_size != new_size)
                            {
                                new_size = last_size;
                                size_changed = true;
                            }
                            else
                            {
                                size_changed = false;
                            }

                            if (!size_changed)
                                break;
                        } while (DateTime.Now - file_detected_time < TimeSpan.FromHours(1));

                        // Queued as a one-item list holding the path the watcher reported.
                        this.EnqueueEmail(files);

                        var res = Static.OutputHandler.SendEvent(new Service.Event()
                        {
                            ep_item_id = this.id,
                            event_type = Service.EventType.inbox_email_list_changed
                        });
                    }
                    catch
                    {

                    }
                });
            }
        }

        /// <summary>
        /// Does nothing; no files are queued for the name given.
        /// </summary>
        public override void EnqueueEmailsSince(string file_name)
        {
        }
    }
}
