/*
 * Stand-in for the Gmail v1 REST API (see GoogleApisServer.cs): labels and messages of one
 * account, kept as label folders of .eml files.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GoogleApis
{
    public partial class GoogleApisServer
    {
        /// <summary>
        /// Only these eight system labels are listed; Gmail v1 also lists others such as CHAT and
        /// the CATEGORY_ labels.
        /// </summary>
        static readonly string[] system_labels = { "INBOX", "SENT", "DRAFT", "SPAM", "TRASH", "UNREAD", "STARRED", "IMPORTANT" };
        const string archived_folder = ".archived";

        JObject Gmail(string method, string gmail, string[] path, NameValueCollection query, JObject json)
        {
            string[] rest = path.Skip(4).ToArray();
            string route = string.Join("/", rest);

            if (method == "GET" && route == "labels")
            {
                var names = system_labels.Union(Folders(gmail).Select(Path.GetFileName).Where(name => !name.StartsWith(".")));
                return new JObject
                {
                    ["labels"] = new JArray(names.Select(name => new JObject
                    {
                        ["id"] = LabelId(name),
                        ["name"] = name,
                        ["type"] = system_labels.Contains(name) ? "system" : "user"
                    }))
                };
            }
            if (method == "GET" && route == "messages")
                return ListMessages(gmail, query);
            if (rest.Length >= 2 && rest[0] == "messages")
            {
                string id = SafeName(rest[1], "message id");
                if (!AllMessages(gmail).TryGetValue(id, out List<string> folders))
                    throw new GoogleError(404, "NOT_FOUND", "Requested entity was not found.");
                string action = rest.Length == 3 ? method + " " + rest[2] : rest.Length == 2 ? method : "";
                switch (action)
                {
                    case "GET":
                        if (query["format"] != "raw")
                            throw new GoogleError(400, "INVALID_ARGUMENT", "The stand-in serves messages in format raw, not " + (query["format"] ?? "full"));
                        return Message(id, folders, true);
                    case "POST modify":
                        var wanted = folders.Select(LabelOfFolder).Where(label => label != null)
                            .Union(json["addLabelIds"]?.Values<string>() ?? new string[0])
                            .Except(json["removeLabelIds"]?.Values<string>() ?? new string[0]);
                        return Message(id, PlaceMessage(gmail, id, folders, wanted.Select(label => LabelFolder(gmail, label))), false);
                    case "POST trash":
                        return Message(id, PlaceMessage(gmail, id, folders, new[] { Path.Combine(gmail, "TRASH") }), false);
                }
            }
            throw new GoogleError(404, "NOT_FOUND", "The stand-in serves no " + method + " of gmail/v1/users/me/" + route);
        }

        JObject ListMessages(string gmail, NameValueCollection query)
        {
            var label_ids = (query.GetValues("labelIds") ?? new string[0]).SelectMany(ids => ids.Split(',')).ToList();
            var wanted_folders = label_ids.Select(label => LabelFolder(gmail, label)).ToList();
            // includeSpamTrash is ignored in this stub: SPAM and TRASH mail shows only when
            // labelIds names one of them, while Gmail v1 also includes it when that parameter is
            // true.
            bool spam_trash = label_ids.Contains("SPAM") || label_ids.Contains("TRASH");
            var search = SearchTerms(query["q"] ?? "");

            var found = AllMessages(gmail)
                .Where(message => wanted_folders.All(folder => message.Value.Contains(folder)))
                .Where(message => spam_trash || !message.Value.Select(Path.GetFileName).Any(name => name == "SPAM" || name == "TRASH"))
                .Where(message => search.All(term => term(message.Key, message.Value)))
                .OrderByDescending(message => InternalDate(message.Value[0], message.Key)).ThenBy(message => message.Key, StringComparer.Ordinal)
                .Select(message => message.Key).ToList();

            int start = int.TryParse(query["pageToken"], out int token) ? token : 0;
            int size = Math.Min(int.TryParse(query["maxResults"], out int max) ? max : 100, 500);
            var result = new JObject();
            var page = found.Skip(start).Take(size).ToList();
            if (page.Count > 0)
                result["messages"] = new JArray(page.Select(id => new JObject { ["id"] = id, ["threadId"] = id }));
            if (start + size < found.Count)
                result["nextPageToken"] = (start + size).ToString();
            result["resultSizeEstimate"] = found.Count;
            return result;
        }

        /// <summary>The search words that q may hold here: label:NAME and in:NAME (a label by its name; blanks may be written as hyphens).</summary>
        static List<Func<string, List<string>, bool>> SearchTerms(string q)
        {
            var terms = new List<Func<string, List<string>, bool>>();
            // Any word without label: or in: is refused, where Gmail v1 takes its whole search
            // syntax, such as from:, subject: and plain words.
            foreach (Match word in Regex.Matches(q, "(\\S+?):(\"[^\"]*\"|\\S+)|\\S+"))
            {
                string key = word.Groups[1].Value.ToLowerInvariant();
                string value = word.Groups[2].Value.Trim('"');
                if (key == "label" || key == "in")
                    terms.Add((id, folders) => folders.Any(folder => string.Equals(Path.GetFileName(folder).Replace(' ', '-'), value.Replace(' ', '-'), StringComparison.OrdinalIgnoreCase)));
                else
                    throw new GoogleError(400, "INVALID_ARGUMENT", "The stand-in searches only with label: and in:, not " + word.Value);
            }
            return terms;
        }

        JObject Message(string id, List<string> folders, bool raw_text)
        {
            string file = Path.Combine(folders[0], id + ".eml");
            byte[] raw = File.ReadAllBytes(file);
            // historyId is fixed at "1" in this stub; Gmail v1 raises it as the mailbox changes.
            var message = new JObject
            {
                ["id"] = id,
                ["threadId"] = id,
                ["labelIds"] = new JArray(folders.Select(LabelOfFolder).Where(label => label != null)),
                ["sizeEstimate"] = raw.Length,
                ["historyId"] = "1",
                ["internalDate"] = InternalDate(folders[0], id).ToString()
            };
            if (raw_text)
                message["raw"] = Convert.ToBase64String(raw).Replace('+', '-').Replace('/', '_');
            return message;
        }

        /// <summary>Puts the message's file into the folders wanted and takes it out of the others; with none, into .archived.</summary>
        static List<string> PlaceMessage(string gmail, string id, List<string> folders, IEnumerable<string> wanted)
        {
            var target = wanted.Distinct().ToList();
            if (target.Count == 0)
                target.Add(Path.Combine(gmail, archived_folder));
            string source = Path.Combine(folders[0], id + ".eml");
            byte[] raw = File.ReadAllBytes(source);
            DateTime date = File.GetLastWriteTimeUtc(source);
            foreach (string folder in target.Except(folders))
            {
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, id + ".eml"), raw);
                File.SetLastWriteTimeUtc(Path.Combine(folder, id + ".eml"), date);
            }
            foreach (string folder in folders.Except(target))
                File.Delete(Path.Combine(folder, id + ".eml"));
            return target;
        }

        /// <summary>Each message id with the folders that hold its file.</summary>
        static Dictionary<string, List<string>> AllMessages(string gmail)
        {
            var messages = new Dictionary<string, List<string>>();
            foreach (string folder in Folders(gmail))
                foreach (string file in Directory.GetFiles(folder, "*.eml"))
                {
                    string id = Path.GetFileNameWithoutExtension(file);
                    if (!messages.ContainsKey(id))
                        messages[id] = new List<string>();
                    messages[id].Add(folder);
                }
            return messages;
        }

        static string[] Folders(string parent)
        {
            return Directory.Exists(parent) ? Directory.GetDirectories(parent).OrderBy(folder => folder, StringComparer.Ordinal).ToArray() : new string[0];
        }

        static long InternalDate(string folder, string id)
        {
            return new DateTimeOffset(File.GetLastWriteTimeUtc(Path.Combine(folder, id + ".eml"))).ToUnixTimeMilliseconds();
        }

        /// <summary>System labels keep their names as ids; a user label's id is "Label_" and its name's UTF-8 bytes in hex.</summary>
        static string LabelId(string name)
        {
            // Gmail v1 gives a user label an id of its own, Label_ and a number, that does not
            // follow its name as this one does.
            return system_labels.Contains(name) ? name : "Label_" + BitConverter.ToString(Encoding.UTF8.GetBytes(name)).Replace("-", "");
        }

        static string LabelOfFolder(string folder)
        {
            string name = Path.GetFileName(folder);
            return name.StartsWith(".") ? null : LabelId(name);
        }

        /// <summary>The folder of a label id; a system label's folder may be missing yet, a user label's must be there.</summary>
        static string LabelFolder(string gmail, string label_id)
        {
            if (system_labels.Contains(label_id))
                return Path.Combine(gmail, label_id);
            string hex = label_id.StartsWith("Label_") ? label_id.Substring(6) : "";
            if (hex.Length > 0 && hex.Length % 2 == 0 && Regex.IsMatch(hex, "^[0-9A-F]+$"))
            {
                byte[] bytes = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();
                string name = Encoding.UTF8.GetString(bytes);
                if (!name.StartsWith(".") && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && Directory.Exists(Path.Combine(gmail, name)))
                    return Path.Combine(gmail, name);
            }
            throw new GoogleError(400, "INVALID_ARGUMENT", "Invalid label: " + label_id);
        }
    }
}
