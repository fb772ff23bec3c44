/*
 * Stand-in for the Drive v3 and Sheets v4 REST APIs (see GoogleApisServer.cs): Drive files are
 * folders with a file.json; a spreadsheet's sheets are CSV files in its folder, in the order of the
 * file's "sheets" list (the sheets it doesn't list follow in name order), and hold each cell as the
 * text given.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GoogleApis
{
    public partial class GoogleApisServer
    {
        const string spreadsheet_type = "application/vnd.google-apps.spreadsheet";

        // --------------------------------------------------
        // Drive
        // --------------------------------------------------

        JObject Drive(string method, string drive, string[] path, NameValueCollection query, JObject json)
        {
            if (path.Length == 3 && method == "GET")
                return ListFiles(drive, query);
            if (path.Length == 3 && method == "POST")
            {
                string folder = Path.Combine(drive, Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                var meta = new JObject { ["name"] = (string)json["name"] ?? "Untitled", ["mimeType"] = (string)json["mimeType"] ?? "application/octet-stream", ["trashed"] = false };
                File.WriteAllText(Path.Combine(folder, "file.json"), meta.ToString());
                if ((string)meta["mimeType"] == spreadsheet_type)
                    File.WriteAllText(Path.Combine(folder, "Sheet1.csv"), "");
                return DriveFile(folder);
            }
            if (path.Length == 4)
            {
                string folder = Path.Combine(drive, SafeName(path[3], "file id"));
                string meta_file = Path.Combine(folder, "file.json");
                if (!File.Exists(meta_file))
                    throw new GoogleError(404, "NOT_FOUND", "File not found: " + path[3] + ".");
                // A GET of one file id finds no case here and ends in the 404 below, unlike Drive
                // v3, whose files.get returns that file's metadata.
                switch (method)
                {
                    case "PATCH":
                        var meta = JObject.Parse(File.ReadAllText(meta_file));
                        // Only the name is taken from a PATCH in this stub; Drive v3 files.update
                        // can also set other metadata such as trashed, which is ignored here.
                        if (json["name"] != null)
                            meta["name"] = json["name"];
                        File.WriteAllText(meta_file, meta.ToString());
                        return DriveFile(folder);
                    case "DELETE":
                        Directory.Delete(folder, true);
                        return null;
                }
            }
            throw new GoogleError(404, "NOT_FOUND", "The stand-in serves no " + method + " of drive/v3/" + string.Join("/", path.Skip(2)));
        }

        /// <summary>The files that q picks, in name order: conditions joined by "and", each of mimeType = 'x' or trashed = true|false.</summary>
        JObject ListFiles(string drive, NameValueCollection query)
        {
            var conditions = new List<Func<JObject, bool>>();
            string q = (query["q"] ?? "").Trim();
            // Drive v3's q also knows name, parents, contains, or, not and more; this stub rejects
            // all but these two conditions with 400.
            foreach (string condition in q.Length == 0 ? new string[0] : Regex.Split(q, "\\s+and\\s+", RegexOptions.IgnoreCase))
            {
                Match match = Regex.Match(condition.Trim(), "^(mimeType\\s*=\\s*'((?:[^'\\\\]|\\\\.)*)'|trashed\\s*=\\s*(true|false))$");
                if (!match.Success)
                    throw new GoogleError(400, "INVALID_ARGUMENT", "Invalid Value: the stand-in's search knows mimeType = and trashed =, not " + condition);
                bool mime_type = match.Groups[2].Success;
                string value = mime_type ? Regex.Replace(match.Groups[2].Value, "\\\\(.)", "$1") : match.Groups[3].Value;
                conditions.Add(file => (mime_type ? (string)file["mimeType"] : (bool)file["trashed"] ? "true" : "false") == value);
            }

            // The orderBy parameter is ignored: files always come in ordinal name order, where
            // Drive v3 sorts as orderBy asks.
            var found = Folders(drive).Where(folder => File.Exists(Path.Combine(folder, "file.json"))).Select(DriveFile)
                .Where(file => conditions.All(condition => condition(file))).OrderBy(file => (string)file["name"], StringComparer.Ordinal).ToList();
            int start = int.TryParse(query["pageToken"], out int token) ? token : 0;
            // No upper bound on pageSize here, unlike Drive v3, which caps it at 1000.
            int size = int.TryParse(query["pageSize"], out int page_size) ? page_size : 100;
            var result = new JObject { ["kind"] = "drive#fileList", ["incompleteSearch"] = false, ["files"] = new JArray(found.Skip(start).Take(size)) };
            if (start + size < found.Count)
                result["nextPageToken"] = (start + size).ToString();
            return result;
        }

        static JObject DriveFile(string folder)
        {
            var meta = JObject.Parse(File.ReadAllText(Path.Combine(folder, "file.json")));
            DateTime modified = Directory.GetFiles(folder).Max(file => File.GetLastWriteTimeUtc(file));
            return new JObject
            {
                ["kind"] = "drive#file",
                ["id"] = Path.GetFileName(folder),
                ["name"] = meta["name"],
                ["mimeType"] = meta["mimeType"],
                ["trashed"] = meta["trashed"] ?? false,
                ["modifiedTime"] = modified.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture)
            };
        }

        // --------------------------------------------------
        // Sheets
        // --------------------------------------------------

        JObject Sheets(string method, string drive, string[] path, NameValueCollection query, JObject json)
        {
            string[] id_and_command = path[2].Split(new[] { ':' }, 2);
            string id = SafeName(id_and_command[0], "spreadsheet id");
            string folder = Path.Combine(drive, id);
            if (!File.Exists(Path.Combine(folder, "file.json")) || (string)DriveFile(folder)["mimeType"] != spreadsheet_type)
                throw new GoogleError(404, "NOT_FOUND", "Requested entity was not found.");
            string command = id_and_command.Length > 1 ? id_and_command[1] : "";

            // The spreadsheet returned here holds only its id, title and the sheets' properties,
            // far less than Sheets v4 returns, such as locale, grid properties and spreadsheetUrl.
            if (path.Length == 3 && method == "GET" && command == "")
                return new JObject
                {
                    ["spreadsheetId"] = id,
                    ["properties"] = new JObject { ["title"] = DriveFile(folder)["name"] },
                    ["sheets"] = new JArray(SheetNames(folder).Select(SheetProperties))
                };
            if (path.Length == 3 && method == "POST" && command == "batchUpdate")
            {
                var replies = new JArray();
                foreach (JObject request in json["requests"] ?? new JArray())
                {
                    if (request["addSheet"] == null)
                        throw new GoogleError(400, "INVALID_ARGUMENT", "The stand-in's batchUpdate knows only addSheet, not " + request);
                    var names = SheetNames(folder);
                    string title = SafeName((string)request["addSheet"]["properties"]?["title"] ?? "Sheet" + (names.Count + 1), "sheet name");
                    if (names.Contains(title))
                        throw new GoogleError(400, "INVALID_ARGUMENT", $"Invalid requests[0].addSheet: A sheet with the name \"{title}\" already exists. Please enter another name.");
                    File.WriteAllText(Path.Combine(folder, title + ".csv"), "");
                    var meta = JObject.Parse(File.ReadAllText(Path.Combine(folder, "file.json")));
                    meta["sheets"] = new JArray(names.Concat(new[] { title }));
                    File.WriteAllText(Path.Combine(folder, "file.json"), meta.ToString());
                    // The sheetId here is the sheet's position, and a sheetId in the request is
                    // ignored; Sheets v4 gives a new sheet a random id unless the request sets
                    // one.
                    replies.Add(new JObject { ["addSheet"] = SheetProperties(title, names.Count) });
                }
                return new JObject { ["spreadsheetId"] = id, ["replies"] = replies };
            }
            if (path.Length == 5 && path[3] == "values" && method == "POST" && path[4].EndsWith(":append"))
                return Append(id, new SheetRange(folder, path[4].Substring(0, path[4].Length - 7)), query, json);
            throw new GoogleError(404, "NOT_FOUND", "The stand-in serves no " + method + " of v4/spreadsheets/" + string.Join("/", path.Skip(2)));
        }

        /// <summary>Writes the rows below the sheet's last row that holds a value, from the range's first column on.</summary>
        static JObject Append(string id, SheetRange range, NameValueCollection query, JObject json)
        {
            if (query["valueInputOption"] != "RAW")
                throw new GoogleError(400, "INVALID_ARGUMENT", "The stand-in appends with valueInputOption RAW only");
            if (((string)json["majorDimension"] ?? "ROWS") != "ROWS")
                throw new GoogleError(400, "INVALID_ARGUMENT", "The stand-in appends rows only (majorDimension ROWS)");
            // The range's row, insertDataOption and includeValuesInResponse are ignored in this
            // stub; Sheets v4 looks for a table within the given range and appends after that
            // table.
            var rows = ReadCsv(range.file);
            while (rows.Count > 0 && rows[rows.Count - 1].All(cell => cell == ""))
                rows.RemoveAt(rows.Count - 1);
            int first = rows.Count;
            // Numbers and booleans are kept as text here, booleans as TRUE or FALSE, where Sheets
            // v4 with RAW stores them as numbers and booleans.
            var values = (json["values"] as JArray ?? new JArray()).Select(row => ((JArray)row).Select(CellText).ToList()).ToList();
            foreach (var row in values)
                rows.Add(Enumerable.Repeat("", range.first_column).Concat(row).ToList());
            WriteCsv(range.file, rows);

            var updates = new JObject { ["spreadsheetId"] = id };
            int width = values.Count == 0 ? 0 : values.Max(row => row.Count);
            if (width > 0)
            {
                updates["updatedRange"] = $"{range.quoted_sheet}!{SheetRange.Column(range.first_column)}{first + 1}:{SheetRange.Column(range.first_column + width - 1)}{first + values.Count}";
                updates["updatedRows"] = values.Count;
                updates["updatedColumns"] = width;
                updates["updatedCells"] = values.Sum(row => row.Count);
            }
            var result = new JObject { ["spreadsheetId"] = id, ["updates"] = updates };
            if (first > 0)
                result["tableRange"] = $"{range.quoted_sheet}!A1:{SheetRange.Column(Math.Max(rows.Take(first).Max(row => row.Count), 1) - 1)}{first}";
            return result;
        }

        static string CellText(JToken cell)
        {
            switch (cell.Type)
            {
                case JTokenType.Null: return "";
                case JTokenType.Boolean: return (bool)cell ? "TRUE" : "FALSE";
                case JTokenType.String: return (string)cell;
                default: return Convert.ToString(((JValue)cell).Value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>The sheets in the order that file.json lists, then those it doesn't list, in name order.</summary>
        static List<string> SheetNames(string folder)
        {
            var files = Directory.GetFiles(folder, "*.csv").Select(Path.GetFileNameWithoutExtension).OrderBy(name => name, StringComparer.Ordinal).ToList();
            var listed = JObject.Parse(File.ReadAllText(Path.Combine(folder, "file.json")))["sheets"]?.Values<string>() ?? new string[0];
            return listed.Where(files.Contains).Concat(files.Except(listed)).ToList();
        }

        static JObject SheetProperties(string title, int index)
        {
            return new JObject { ["properties"] = new JObject { ["sheetId"] = index, ["title"] = title, ["index"] = index, ["sheetType"] = "GRID" } };
        }

        /// <summary>The range that an append names: SHEET!A1 or 'A sheet'!A1; the rows are written from its column on.</summary>
        class SheetRange
        {
            public string file, quoted_sheet;
            public int first_column;

            public SheetRange(string folder, string range)
            {
                int bang = range.LastIndexOf('!');
                string sheet = bang >= 0 ? range.Substring(0, bang) : "";
                if (sheet.Length > 1 && sheet.StartsWith("'") && sheet.EndsWith("'"))
                    sheet = sheet.Substring(1, sheet.Length - 2).Replace("''", "'");
                Match match = Regex.Match(range.Substring(bang + 1), "^([A-Za-z]*)[0-9]*$");
                if (!SheetNames(folder).Contains(sheet) || !match.Success)
                    throw new GoogleError(400, "INVALID_ARGUMENT", "Unable to parse range: " + range);
                file = Path.Combine(folder, sheet + ".csv");
                quoted_sheet = Regex.IsMatch(sheet, "^[A-Za-z0-9_]+$") ? sheet : "'" + sheet.Replace("'", "''") + "'";
                if (match.Groups[1].Length > 0) first_column = ColumnIndex(match.Groups[1].Value);
            }

            static int ColumnIndex(string letters)
            {
                return letters.ToUpperInvariant().Aggregate(0, (index, letter) => index * 26 + letter - 'A' + 1) - 1;
            }

            public static string Column(int index)
            {
                string letters = "";
                for (index++; index > 0; index = (index - 1) / 26)
                    letters = (char)('A' + (index - 1) % 26) + letters;
                return letters;
            }
        }

        // --------------------------------------------------
        // CSV: cells with a comma, quote or line break are quoted, quotes doubled
        // --------------------------------------------------

        static List<List<string>> ReadCsv(string file)
        {
            var rows = new List<List<string>>();
            string text = File.ReadAllText(file);
            var row = new List<string>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted && c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                    cell.Append(text[++i]);
                else if (c == '"')
                    quoted = !quoted;
                else if (quoted || (c != ',' && c != '\n' && c != '\r'))
                    cell.Append(c);
                else
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                    if (c == ',')
                        continue;
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    rows.Add(row);
                    row = new List<string>();
                }
            }
            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row);
            }
            return rows;
        }

        static void WriteCsv(string file, List<List<string>> rows)
        {
            var text = new StringBuilder();
            foreach (var row in rows)
                text.Append(string.Join(",", row.Select(cell => cell.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + cell.Replace("\"", "\"\"") + "\"" : cell))).Append("\r\n");
            File.WriteAllText(file, text.ToString());
        }
    }
}
