/*
 * Keeps a SQLite record of processed emails: one processed_emails row with the processing log per
 * email, plus name/value rows in email_additional_fields. The static constructor opens one shared
 * connection, creating the file and both tables on first use, and every public method serializes
 * access through the lock on obj. Emails are keyed as the source id, a hyphen and the email's uid,
 * so the same uid from two sources is kept apart. StoreEmailInfo replaces an email's rows and
 * periodically has CheckDatabaseSizeAndDelete trim rows; the lookup methods swallow errors and
 * return empty results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;
using EmailParserBackend.EmailSources;

namespace EmailParserBackend.Static
{
    public static class ProcessedEmailsDB
    {
        /// <summary>
        /// Opened once in the static constructor and kept open; all methods share it, so it is only
        /// used while holding obj.
        /// </summary>
        static SQLiteConnection con = null;
        static object obj = new object();

        static ProcessedEmailsDB()
        {
            lock (obj)
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "M3L_CP", "EmailParser_" + Assembly.GetEntryAssembly().GetName().Version + ".db");

                con = new SQLiteConnection(@"Data Source=" + path + @";Version=3");

                //if database does not exist -> create new database and connect to it
                if (!File.Exists(path))
                {
                    // Tables are created only when the file is missing; an existing file is opened
                    // as it is, with no schema check.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    SQLiteConnection.CreateFile(path);

                    con.Open();

                    // email_uid is the primary key of processed_emails but not of
                    // email_additional_fields, which holds one row per field value.
                    string create_table = "CREATE TABLE processed_emails (email_uid TEXT PRIMARY KEY, search_term TEXT, processing_log TEXT); ";
                    string create_additional_fields_table = "CREATE TABLE email_additional_fields (email_uid TEXT, param_name TEXT, param_value TEXT); ";

                    SQLiteCommand cmd = new SQLiteCommand(create_table, con);
                    SQLiteCommand cmd2 = new SQLiteCommand(create_additional_fields_table, con);
                    cmd.ExecuteNonQuery();
                    cmd2.ExecuteNonQuery();
                }
                else
                    con.Open();
            }
        }

        /// <summary>
        /// Store the email into the db
        /// </summary>
        /// <param name="email_source_id">Email source id</param>
        /// <param name="email">Email to store</param>
        /// <param name="log">Parse log</param>
        public static void StoreEmailInfo(int email_source_id, Email email, string log)
        {
            lock (obj)
            {
                try
                {
                    // The counter starts at 10, so the first call checks the size; after the reset
                    // to 0 it reaches 11 again on every eleventh call.
                    if (++db_check_size_counter > delta_db_size_check_counter)
                    {
                        db_check_size_counter = 0;
                        CheckDatabaseSizeAndDelete();
                    }

                    // Field names such as email1.label or Email23.VALUE are not stored; the
                    // pattern is unanchored, so any name containing such text is skipped.
                    Regex myRegex = new Regex(@"email[0-9]+\.(label|value|type)", RegexOptions.IgnoreCase);

                    //store email record
                    var email_uid_param = new SQLiteParameter("@email_uid", email_source_id.ToString() + "-" + email.fields.GetValue(ExtractedFieldNames.uid));

                    // Deleting the old record and its field rows first makes storing the same
                    // email again replace it rather than fail on the primary key; the one
                    // parameter carries the key, e.g. "3-abc" for source 3 and uid "abc", into
                    // every command.
                    using (var cmd = new SQLiteCommand("DELETE FROM processed_emails WHERE email_uid=@email_uid", con))
                    {
                        cmd.Parameters.Add(email_uid_param);
                        cmd.ExecuteNonQuery();
                    }

                    //remove previous records with the same email_uid from email_additional_fields
                    using (var cmd = new SQLiteCommand("DELETE FROM email_additional_fields WHERE email_uid=@email_uid", con))
                    {
                        cmd.Parameters.Add(email_uid_param);
                        cmd.ExecuteNonQuery();
                    }

                    // search_term is left NULL by this insert.
                    using (var cmd = new SQLiteCommand("INSERT INTO processed_emails (email_uid, processing_log) VALUES (@email_uid, @processing_log)", con))
                    {
                        var log_param = new SQLiteParameter("@processing_log", log);
                        cmd.Parameters.Add(email_uid_param);
                        cmd.Parameters.Add(log_param);
                        cmd.ExecuteNonQuery();
                    }

                    //store email additional fields
                    using (SQLiteCommand cmd = new SQLiteCommand("INSERT INTO email_additional_fields (email_uid, param_name, param_value) VALUES (@email_uid, @key, @value_string)", con))
                    {
                        cmd.Parameters.Add(email_uid_param);

                        var key_param = new SQLiteParameter("@key");
                        var value_string_param = new SQLiteParameter("@value_string");

                        cmd.Parameters.Add(key_param);
                        cmd.Parameters.Add(value_string_param);

                        // BEGIN wraps only the field inserts, so the deletes and the record insert
                        // are already committed; if a field insert fails, the rollback removes
                        // only the field rows written in this call.
                        using (var cmd2 = new SQLiteCommand("BEGIN;", con))
                        {
                            cmd2.ExecuteNonQuery();

                            // Each remaining name gives one row per value, reusing the prepared
                            // command with new parameter values.
                            foreach (string key in email.fields.GetFieldNames().Where(x => !myRegex.IsMatch(x)))
                                foreach (string value_string in email.fields.GetValues(key))
                                {
                                    key_param.Value = key;
                                    value_string_param.Value = value_string;

                                    cmd.ExecuteNonQuery();
                                }
                        }
                    }

                    // Ends the transaction opened by BEGIN; if this is not reached, the catch
                    // below rolls it back.
                    using (SQLiteCommand cmd = new SQLiteCommand("COMMIT;", con))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                catch
                {
                    // a failed insert leaves the transaction open; it is rolled back so that later emails are stored
                    if (!con.AutoCommit)
                        new SQLiteCommand("ROLLBACK;", con).ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns the additional fields stored for the email
        /// </summary>
        /// <param name="email_source_id">Email source id</param>
        /// <param name="email_uid"></param>
        /// <returns></returns>
        public static FieldValueList GetProcessedEmailAdditionalFields(int email_source_id, string email_uid)
        {
            lock (obj)
            {
                // Stays empty when the email has no stored fields or the query fails; a row that
                // cannot be read is skipped and the rest are kept.
                var res = new FieldValueList();

                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT param_name, param_value " +
                                                                     "FROM email_additional_fields WHERE email_uid=@email_uid", con))
                    {
                        var email_uid_param = new SQLiteParameter("@email_uid", email_source_id.ToString() + "-" + email_uid);
                        cmd.Parameters.Add(email_uid_param);

                        using (SQLiteDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                try
                                {
                                    string key = rdr.GetTextReader(0).ReadToEnd();
                                    string value_string = rdr.GetTextReader(1).ReadToEnd();
                                    res.AddValue(key, value_string);
                                }
                                catch { }
                            }
                        }
                    }
                }
                catch { }

                return res;
            }
        }

        /// <summary>
        /// Sets is_processed on each brief email to whether a processed_emails row exists for its
        /// key; every flag is reset to false first, so emails that are not found or hit an error
        /// stay false.
        /// </summary>
        public static void UpdateIsProcessedFlag(List<BriefEmail> brief_email_list)
        {
            //mark emails as not processed

            lock (obj)
            {
                try
                {
                    foreach (var brief_email in brief_email_list)
                        brief_email.is_processed = false;

                    // the uids are looked up 500 at a time, since a statement takes a limited number of parameters
                    for (int part_start = 0; part_start < brief_email_list.Count; part_start += 500)
                    {
                    // For 1200 emails the chunks are 0-499, 500-999 and 1000-1199; each chunk
                    // numbers its parameters from @p1 again and the trailing comma is trimmed,
                    // giving IN (@p1,...,@p500).
                    List<SQLiteParameter> par_list = new List<SQLiteParameter>();
                    int i = 1;
                    StringBuilder sb = new StringBuilder();
                    // Each key is built the same way StoreEmailInfo builds it.
                    foreach (string uid in brief_email_list.GetRange(part_start, Math.Min(500, brief_email_list.Count - part_start)).ConvertAll(x => x.email_source_id.ToString() + "-" + x.uid))
                    {
                        string idString = "@p" + (i++);
                        sb.Append(idString + ",");
                        par_list.Add(new SQLiteParameter(idString, uid));
                    }

                    using (var cmd2 = new SQLiteCommand("SELECT processed_emails.email_uid FROM processed_emails WHERE processed_emails.email_uid IN (" + sb.ToString().Trim(',') + ")", con))
                    {
                        cmd2.Parameters.AddRange(par_list.ToArray());

                        using (SQLiteDataReader rdr = cmd2.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                try
                                {
                                    string email_uid = rdr.GetTextReader(0).ReadToEnd();
                                    // The source id is cut at the first hyphen, e.g. "3-abc-1"
                                    // gives "abc-1", and the first list entry with that uid is
                                    // flagged, matched on uid alone; if none matches, the null
                                    // result throws and only that row is skipped.
                                    string uid = email_uid.Substring(email_uid.IndexOf('-') + 1);
                                    brief_email_list.FirstOrDefault(x => x.uid.Equals(uid)).is_processed = true;
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns the processing log of the email, or an empty string if the email has not been processed before.
        /// </summary>
        /// <param name="email_source_id">Email source id</param>
        /// <param name="email_uid"></param>
        /// <returns></returns>
        public static string GetProcessedEmailLog(int email_source_id, string email_uid)
        {
            lock (obj)
            {
                try
                {
                    using (SQLiteCommand cmd = new SQLiteCommand("SELECT processing_log " +
                                                                 "FROM processed_emails WHERE email_uid=@email_uid", con))
                    {
                        SQLiteParameter email_uid_param = new SQLiteParameter("@email_uid", email_source_id.ToString() + "-" + email_uid);
                        cmd.Parameters.Add(email_uid_param);
                        using (SQLiteDataReader rdr = cmd.ExecuteReader())
                        {
                            // email_uid is the primary key, so at most one row is found and its
                            // log is returned.
                            if (rdr.HasRows)
                            {
                                bool isRead = rdr.Read();
                                return rdr.GetTextReader(0).ReadToEnd();
                            }
                            else
                                return "";
                        }
                    }
                }
                catch
                {
                    // Any query error returns the same empty string as an unprocessed email, so
                    // callers cannot tell the two apart.
                    return "";
                }
            }
        }

        /// <summary>
        /// Size of pages in use above which rows are trimmed: 30 * 1024 * 1024 = 31,457,280 bytes.
        /// </summary>
        const long max_db_size = 30 * 1024 * 1024;    //30 Mb
        const int delta_db_size_check_counter = 10;    //every 10 insert operations

        /// <summary>
        /// Starts at the threshold so the first StoreEmailInfo call runs the size check.
        /// </summary>
        static int db_check_size_counter = delta_db_size_check_counter;

        /// <summary>
        /// Checks db size (every 10 insert operations) and delete some records if it is > max_db_size
        /// </summary>
        static void CheckDatabaseSizeAndDelete()
        {
            // Relies on StoreEmailInfo's lock on obj and takes none itself; it runs before that
            // method's BEGIN, so its deletes commit at once and VACUUM is not inside a
            // transaction, where SQLite would refuse it.
            ulong mi = OutputHandler.SendMessage("Checking DB start", OutputHandler.MessageType.debug, null, null);

            try
            {
                // Each pass deletes the 100 processed_emails rows with the lowest rowids, then
                // removes field rows whose email no longer has a record.
                var delete_cmd = new SQLiteCommand("DELETE FROM processed_emails " +
                                                     "WHERE rowid IN(" +
                                                     "SELECT rowid FROM processed_emails ORDER BY rowid LIMIT @delete_step" +
                                                     ")", con);
                delete_cmd.Parameters.AddWithValue("@delete_step", 100);
                var delete_fields_cmd = new SQLiteCommand("DELETE FROM email_additional_fields WHERE email_uid NOT IN (SELECT email_uid FROM processed_emails)", con);
                var get_page_count_cmd = new SQLiteCommand("PRAGMA page_count", con);
                var get_page_size_cmd = new SQLiteCommand("PRAGMA page_size", con);
                var get_count_cmd = new SQLiteCommand("SELECT COUNT(*) FROM processed_emails", con);
                var get_freelist_count_cmd = new SQLiteCommand("PRAGMA freelist_count", con);
                var vacuum_cmd = new SQLiteCommand("VACUUM", con);

                new SQLiteCommand("PRAGMA auto_vacuum = INCREMENTAL; ", con).ExecuteNonQuery();

                long page_size = (long)get_page_size_cmd.ExecuteScalar();
                long record_count = (long)get_count_cmd.ExecuteScalar();
                long freelist_count = (long)get_freelist_count_cmd.ExecuteScalar();
                // Only pages in use count: 10,000 pages with 500 free at 4096 bytes gives 9,500 ×
                // 4096 = 38,912,000 bytes, above the limit, so trimming starts.
                long db_size = ((long)get_page_count_cmd.ExecuteScalar() - freelist_count) * page_size;

                if (db_size > max_db_size)
                {
                    ulong mi2 = OutputHandler.SendMessage("Checking DB deleting", OutputHandler.MessageType.debug, null, null);

                    // Stops at 75% of the limit, 23,592,960 bytes, or when a delete removes
                    // nothing because the table is empty; freed pages join the freelist and so
                    // drop out of db_size.
                    while (db_size > max_db_size * 0.75) //delete records until size will be < 75% of max_db_size
                    {
                        if (delete_cmd.ExecuteNonQuery() == 0)
                            break;
                        delete_fields_cmd.ExecuteNonQuery();

                        freelist_count = (long)get_freelist_count_cmd.ExecuteScalar();
                        record_count = (long)get_count_cmd.ExecuteScalar();
                        db_size = ((long)get_page_count_cmd.ExecuteScalar() - freelist_count) * page_size;
                    }

                    DateTime start = DateTime.Now;
                    // VACUUM rebuilds the file so freed pages are returned and it shrinks; it runs
                    // only after a trim, and its duration is logged.
                    vacuum_cmd.ExecuteNonQuery();

                    var elapsed = DateTime.Now - start;
                    ulong mi3 = OutputHandler.SendMessage("Checking DB vacuumed (time in ms: " + elapsed.TotalMilliseconds.ToString() + ")", OutputHandler.MessageType.debug, null, null);
                }
            }
            catch { }
        }
    }
}
