/*
 * Keeps program output as HTML fragments, and state-change events, in two static in-memory lists
 * that readers query by history id. SendMessage drops debug messages unless debug mode is on,
 * renders the rest through ComposeHTMLOutputMessage and its two table helpers, stores the result
 * and writes it to the log, all under one lock. SendEvent first reports the event as a debug
 * message and then stores it. The getters return items from a given history id and the newest id
 * known, so a reader can poll for what it has not yet seen.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using EmailParserBackend.EmailSources;
using System.Net;
using static EmailParserBackend.Service;
using static A.IS;

namespace EmailParserBackend.Static
{
    public static class OutputHandler
    {
        /// <summary>
        /// Holds the rendered HTML of every message that passed the debug filter; the id returned
        /// by AddItem is what SendMessage hands back to callers.
        /// </summary>
        private static OutputList<string> output = new OutputList<string>(512);
        private static OutputList<Event> events = new OutputList<Event>(512);
        /// <summary>
        /// Serializes composing, storing and logging so the order of ids in output matches the
        /// order of log entries; the events list is not guarded by it.
        /// </summary>
        private static object sendMessageLock = new object();

        /// <summary>
        /// Reads the debug flag once from the application settings; any exception while reading
        /// leaves debug mode off.
        /// </summary>
        static OutputHandler()
        {
            try
            {
                is_debug_mode_enabled = Properties.Settings.Default.IsDebugModeEnabled;
            }
            catch (Exception ex)
            {
                is_debug_mode_enabled = false;
            }
        }

        public enum MessageType 
        {
            debug,
            table_extracted_fields,
            general,
            processing_email_header,
            title,
            start_and_finished,
            error,
            general_fading_background
        }
        /// <summary>
        /// Public and writable, so it can be changed after the static constructor runs; SendMessage
        /// checks it on each debug call.
        /// </summary>
        public static bool is_debug_mode_enabled;

        /// <summary>
        /// Returns the new output id, or 0 when a debug message is suppressed or anything throws,
        /// so a 0 result can mean either case.
        /// </summary>
        public static ulong SendMessage(string msg,MessageType message_type = MessageType.general,  FieldValueList field_value_list = null, string[][] value_table = null, Email email_to_show = null, int related_item_id = -1, string related_item_name = "",bool msg_is_already_html_encoded = false)
        {
            try
            {
                ulong id;
                lock (sendMessageLock)
                {
                    if (message_type == MessageType.debug)
                    {
                        // Suppressed debug messages are neither stored, logged nor printed.
                        if (!is_debug_mode_enabled) return 0;
                    }
                    // Only debug messages reach the console, prefixed with the same local-time tag
                    // used in their HTML.
                    if (message_type == MessageType.debug) Console.WriteLine(GetDateTagForOutput()+msg); // only show in debug mode on console

                    // The related item id and name arrive in ComposeHTMLOutputMessage as
                    // contract_dsd_id and contract_dsd_title.
                    string message = ComposeHTMLOutputMessage(msg, message_type, field_value_list, value_table, email_to_show, related_item_id, related_item_name, msg_is_already_html_encoded);
                    
                    id = output.AddItem(message);

                    LogHandler.WriteToLog(message);
                }

                return id; 
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public static ulong SendEvent(Event update_event)
        {
            try
            {
               // This call takes sendMessageLock, but the AddItem below runs after the lock has
               // been released.
               if (update_event.event_extra_info == null) SendMessage("list updated:" + update_event.event_type.ToString(), MessageType.debug);
               else SendMessage("list updated:" + update_event.event_type.ToString() + " " + update_event.event_extra_info, MessageType.debug);
                // Returns the event's history id, or 0 if logging or storing throws.
                return events.AddItem(update_event);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Forwards directly to the list, so the meaning of history_id is whatever
        /// OutputList.GetItemsFrom applies.
        /// </summary>
        public static IEnumerable<Tuple<ulong, string>> GetOutput(ulong history_id)
        {
            return output.GetItemsFrom(history_id);
        }

        public static IEnumerable<Tuple<ulong, Event>> GetEvents(ulong history_id)
        {
            return events.GetItemsFrom(history_id);
        }

        public static ulong GetLastKnownEventId()
        {
            return events.GetLastHistoryId();
        }

        public static ulong GetLastKnownOutputId()
        {
            return output.GetLastHistoryId();
        }

        /// <summary>
        /// Each case wraps the text between a fixed prefix and suffix; when msg is not already
        /// encoded it is HTML-encoded, and for most cases two further replacements are applied
        /// after encoding.
        /// </summary>
        private static string ComposeHTMLOutputMessage(string msg, MessageType type = MessageType.general,FieldValueList field_value_list = null, string[][] value_table = null, EmailParserBackend.EmailSources.Email email_to_show = null, int contract_dsd_id = -1, string contract_dsd_title = "",bool msg_is_already_html_encoded = false)
        {
            string res = "";
            string to_show;
            switch (type)
            {
                case MessageType.title:
                    // The id is printed as given, so the default of -1 appears as -1; when msg is
                    // already encoded the id and title are left out entirely.
                    if (!msg_is_already_html_encoded) to_show = WebUtility.HtmlEncode(msg).Replace(S(13835), S(13838)).Replace(S(13849), S(1738)) + S(13852) + contract_dsd_id.ToString() + S(13931) + WebUtility.HtmlEncode(contract_dsd_title).Replace(S(13835), S(13838)).Replace(S(13849), S(1738)) + S(8315);
                    else to_show = msg;
                    res += S(13938) + to_show + S(12872);
                    break;
                case MessageType.error:
                    if (!msg_is_already_html_encoded) to_show = WebUtility.HtmlEncode(msg).Replace(S(13835), S(13838)).Replace(S(13849), S(1738));
                    else to_show = msg;
                    res += S(13973) + to_show + S(12872);
                    break;
                case MessageType.general_fading_background:
                    // Only HTML-encoded, without the two replacements the other text cases apply.
                    if (!msg_is_already_html_encoded) to_show = WebUtility.HtmlEncode(msg);
                    else to_show = msg;
                    res += S(14008) + to_show + S(14059);
                    break;
                case MessageType.processing_email_header: 
                    // Without an email the result stays empty, and SendMessage still stores and
                    // logs that empty string.
                    if (email_to_show!=null)
                    {
                        if (!msg_is_already_html_encoded) to_show = WebUtility.HtmlEncode(msg);
                        else to_show = msg;
                        res += S(14072) + to_show + S(14059);
                    }
                    break;
                case MessageType.table_extracted_fields:
                    // Both blocks can run, so a field list and a plain table passed together are
                    // appended one after the other; with neither, the result is empty.
                    if (field_value_list != null) // html coded parameter list
                        res += ComposeMessageForFieldValueList(field_value_list, email_to_show);
                    if (value_table != null) // just a normal table
                        res += ComposeMessageForTableValues(value_table);
                    break;
                case MessageType.start_and_finished:
                    if (!msg_is_already_html_encoded) to_show = WebUtility.HtmlEncode(msg).Replace(S(13835), S(13838)).Replace(S(13849), S(1738));
                    else to_show = msg;
                    res += S(14123) + to_show + S(12872);
                    break;
                case MessageType.debug:
                    if (!msg_is_already_html_encoded) to_show = WebUtility.HtmlEncode(msg).Replace(S(13835), S(13838)).Replace(S(13849), S(1738));
                    else to_show = msg;
                    // The date tag is encoded separately and placed between its own prefix and the
                    // message.
                    res += S(14208) + WebUtility.HtmlEncode(GetDateTagForOutput())+ S(14275) + to_show + S(12872);
                    break;
                default:   // general message
                    if (!msg_is_already_html_encoded) to_show = WebUtility.HtmlEncode(msg).Replace(S(13835), S(13838)).Replace(S(13849), S(1738));
                    else to_show = msg;
                    res += S(14318) + to_show + S(12872);
                    break;
            }
            return res;
        }

        /// <summary>
        /// Builds a plain-text form of the same message types with msg left unencoded;
        /// general_fading_background produces an empty string.
        /// </summary>
        private static string ComposeRawMessage(string msg, MessageType type = MessageType.general, FieldValueList field_value_list = null, string[][] value_table = null, EmailParserBackend.EmailSources.Email email_to_show = null, int contract_dsd_id = -1, string contract_dsd_title = "", bool msg_is_already_html_encoded = false)
        {
            System.Text.StringBuilder res = new System.Text.StringBuilder();
            switch (type)
            {
                case MessageType.title:
                    res.Append(S(14357) + msg + S(1738) + contract_dsd_title + S(14398));
                    break;
                case MessageType.error:
                    res.Append(S(14357)+msg + S(14398));
                    break;
                case MessageType.processing_email_header:
                    res.Append(S(14441) + S(14446)+S(14569) + msg + S(14630));
                    break;
                case MessageType.table_extracted_fields:
                    // Each key may hold several values, and each value becomes its own key and
                    // value entry.
                    var pairs = field_value_list.ToNameValueCollection();
                    foreach (var key in pairs.Keys)
                        foreach (var i_value in pairs.GetValues((string)key))
                        {
                            // Values are cut to 40 characters before the two removals, so a
                            // 55-character value contributes at most 40.
                            if (i_value.Length <= 40) 
                                res.Append((string)key + S(6814) + i_value.Replace(S(13849), "").Replace(S(13835), "") + S(13835));
                            else
                                res.Append((string)key + S(6814) + i_value.Substring(0, 40).Replace(S(13849), "").Replace(S(13835), "") + S(13835));
                        }
                    break;
                case MessageType.start_and_finished:
                    res.Append(S(14441) + S(14446) + S(14569) + msg + S(13835) + S(14446));
                    break;
                case MessageType.debug:
                    res.Append(msg);
                    res.Append(S(13835));
                    break;
                case MessageType.general_fading_background:
                    break;
                default:   // general message
                    res.Append(msg);
                    res.Append(S(13835));
                    break;
            }
            return res.ToString();
        }

        /// <summary>
        /// Produces one table row per value: the first row of a field shows its name, linked when
        /// the email has an associated source id, and later rows of that field carry a filler cell
        /// instead.
        /// </summary>
        private static string ComposeMessageForFieldValueList(FieldValueList fields, EmailParserBackend.EmailSources.Email source)
        {
            string s_begin_body = S(14755);
            string s_end_body = S(14808);
            string s_begin_left_th = S(14825);
            string s_end_left_th = S(14882);
            string s_begin_right_th = S(14893);
            string s_end_right_th = S(14882);
            
            System.Text.StringBuilder res = new System.Text.StringBuilder();
            res.Append(s_begin_body);
            foreach (var key in fields.GetFieldNames())
            {
                List<string> values = fields.GetValues(key);
                // Built for every field from the source email and the escaped field name, so
                // source must be non-null even when no link is shown.
                string url = S(14952) + source.associated_email_source_id.ToString() + S(12679) + Uri.EscapeDataString(source.fields.GetValue(S(8630))) + S(15013) + Uri.EscapeDataString(key) + S(5349);
                for (int i = 0; i < values.Count(); i++)
                {
                    res.Append(S(15038));
                    if (i == 0)
                    {
                        if (source.associated_email_source_id > 0) res.Append(s_begin_left_th + S(15047) + url + S(5355) + WebUtility.HtmlEncode(key) + S(8315) + s_end_left_th);
                        else res.Append(s_begin_left_th + WebUtility.HtmlEncode(key) + s_end_left_th);
                    }
                    else res.Append(s_begin_left_th + S(15064) + s_end_left_th);
                    res.Append(s_begin_right_th);
                    // Empty values get a fixed filler; values over 60 characters keep their first
                    // 59, encoded, plus a marker, so a 75-character value shows 59 characters and
                    // the marker.
                    if (values[i].Length==0) res.Append(S(15077));
                    else if (values[i].Length > 60) res.Append(WebUtility.HtmlEncode(values[i].Substring(0, 59)) + S(15154));
                    else res.Append(WebUtility.HtmlEncode(values[i]));
                    res.Append(s_end_right_th);
                    res.Append(S(15233));
                    // The check follows the append, so rows for i = 0 through 101, 102 values, are
                    // written before the link row replaces the remainder.
                    if (i > 100)
                    {
                        res.Append(S(15244) + url + S(15512));
                        break;
                    }
                }
            }
            res.Append(s_end_body);

            // Removes the two markers from the whole fragment, including text taken from values
            // and the URL.
            res = res.Replace(S(13849), string.Empty).Replace(S(13835), string.Empty);

            return res.ToString();
        }

        /// <summary>
        /// Writes one row per outer array and one cell per string; rows may differ in length
        /// because each row's own length bounds the inner loop.
        /// </summary>
        private static string ComposeMessageForTableValues(string[][] table)
        {
            if (table == null) return "";
            string s_begin_body = S(15627);
            string s_end_body = S(14808);
            string s_begin_left_th = S(15682);
            string s_end_left_th = S(14882);
            
            System.Text.StringBuilder res = new System.Text.StringBuilder();
            res.Append(s_begin_body);
            for (int j= 0;j<table.Length;j++)
            {
                res.Append(S(15038));
                for (int i = 0; i < table[j].Length; i++)
                {
                    res.Append(s_begin_left_th);
                    // Same rules as the field list: a filler for empty cells and the first 59
                    // characters plus a marker for cells over 60.
                    if (table[j][i].Length == 0) res.Append(S(15731));
                    else if (table[j][i].Length > 60) res.Append(WebUtility.HtmlEncode(table[j][i].Substring(0, 59)) + S(15154));
                    else res.Append(WebUtility.HtmlEncode(table[j][i]));
                    res.Append(s_end_left_th);
                }
                res.Append(S(15233));
            }
            res.Append(s_end_body);
            res = res.Replace(S(13849), "").Replace(S(13835), "");

            return res.ToString();
        }

        /// <summary>
        /// Formats the local time between a fixed opening and closing text; used for the console
        /// line and the debug HTML.
        /// </summary>
        private static string GetDateTagForOutput()
        {
            string res = S(15810);
            var dt = DateTime.Now;
            res += dt.ToString(S(15813));
            res += S(15852);
            return res;
        }

    }

}
