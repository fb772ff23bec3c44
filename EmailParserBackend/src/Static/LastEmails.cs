/*
 * Remembers, per email source id, the last processed email uid and when it was recorded.
 * Initialize loads the map from an XML file under the user's application data folder and attaches
 * the save handler. Updates change the map under the shared lock and start a two-second one-shot
 * timer. When the timer fires, the handler drops sources no longer in Settings.email_sources and
 * rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Timers;
using System.Xml.Serialization;
using EmailParserBackend.EmailSources;
using System.Linq;

namespace EmailParserBackend.Static
{
    public static class LastEmails
    {
        public class Entry
        {
            public int Key;
            public (string, DateTime) Value;

            /// <summary>
            /// XmlSerializer needs this parameterless constructor to create entries while reading
            /// the file.
            /// </summary>
            public Entry()
            {
            }

            public Entry(int key, (string, DateTime) value)
            {
                Key = key;
                Value = value;
            }
        }

        private static Dictionary<int, (string, DateTime)> Messages = new Dictionary<int, (string, DateTime)>();
        private static object Lock = new object();
        private static Timer WriteTimer = new Timer(2000);

        public static void Initialize()
        {
            try
            {
                // The entry assembly's version is part of the path, so each program version keeps
                // its own file.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + A.IS.S(6541) + Assembly.GetEntryAssembly().GetName().Version?.ToString() + A.IS.S(8188);
                if (File.Exists(path))
                {
                    using (TextReader reader = File.OpenText(path))
                    {
                        // LoadTo clears the map before parsing, so an unreadable file leaves it
                        // empty rather than half-filled.
                        LoadTo(reader, Messages);
                    }
                }
            }
            catch
            {
                //ignore
            }
            finally
            {
                // Attached in finally so saving still works when the file is missing or fails to
                // load.
                WriteTimer.Elapsed += OnWriteTimerElapsed;
                // Fires once per Start instead of repeating every two seconds.
                WriteTimer.AutoReset = false;
            }
        }

        public static void UpdateLastKnownEmail(int email_source_id, string last_known_str)
        {
            lock (Lock)
            {
                try
                {
                    // Replaces any earlier entry for this source, stamped with local time.
                    Messages[email_source_id] = (last_known_str, DateTime.Now);
                    WriteTimer.Start();
                }
                catch
                {
                    //ignore
                }
            }
        }

        public static (string last_email_processed_uid, DateTime last_email_processed_datetime)? GetLastEmailsData(EmailSource es)
        {
            lock (Lock)
            {
                if (Messages.ContainsKey(es.id))
                    return Messages[es.id];

                // Null means this source has no recorded email yet.
                return null;
            }
        }

        private static void OnWriteTimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (Lock)
            {
                try
                {
                    IEnumerable<int> sources = Settings.email_sources.Select(source => source.id);

                    // Keys are copied by ToList before removal so the dictionary isn't changed
                    // while it is enumerated; e.g. keys {1, 2, 5} with sources {1, 2} removes 5.
                    foreach (int dead_id in Messages.Keys.Select(key => key).Except(sources).ToList())
                        Messages.Remove(dead_id);
                }
                catch
                {
                    // ignored
                }
                // Kept separate from the pruning try so a pruning failure still saves the map.
                try
                {
                    using (TextWriter writer = File.CreateText(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + A.IS.S(6541) + Assembly.GetEntryAssembly().GetName().Version?.ToString() + A.IS.S(8188)))
                    {
                        SaveTo(writer, Messages);
                    }
                }
                catch
                {
                    //ignore
                }
            }
        }

        private static void SaveTo(TextWriter writer, Dictionary<int, (string, DateTime)> kvps)
        {
            // XmlSerializer cannot serialize a Dictionary, so the map is flattened into a list of
            // Entry objects.
            List<Entry> entries = new List<Entry>(kvps.Count);
            foreach (int key in kvps.Keys)
            {
                entries.Add(new Entry(key, kvps[key]));
            }
            XmlSerializer serializer = new XmlSerializer(typeof(List<Entry>));
            serializer.Serialize(writer, entries);
        }

        private static void LoadTo(TextReader reader, Dictionary<int, (string, DateTime)> kvps)
        {
            kvps.Clear();
            XmlSerializer serializer = new XmlSerializer(typeof(List<Entry>));
            List<Entry> list = (List<Entry>)serializer.Deserialize(reader);
            foreach (Entry entry in list)
            {
                // Indexer assignment means a key repeated in the file keeps its last value.
                kvps[entry.Key] = entry.Value;
            }
        }
    }
}
