using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using EmailParserBackend.Static;
using Newtonsoft.Json.Linq;

namespace EmailParserBackend.Google
{
    /// <summary>
    /// Google's REST APIs (sign-in tokens, Gmail v1, Drive v3, Sheets v4) for one account, authorised by the token
    /// that Settings.oauth_credentials holds for that address and service. The setting google_apis_base_address
    /// (App.config) sends every call to one other host, such as a local server; when it is empty, Google's own
    /// hosts are used.
    /// </summary>
    public class GoogleClient
    {
        public static string base_address = ConfigurationManager.AppSettings["google_apis_base_address"];
        public static string client_id = ConfigurationManager.AppSettings["google_oauth_client_id"] ?? "";
        public static string client_secret = ConfigurationManager.AppSettings["google_oauth_client_secret"] ?? "";

        public const string spreadsheet_mime_type = "application/vnd.google-apps.spreadsheet";

        static readonly HttpClient http = new HttpClient();

        public readonly OAuthServiceType service_type;
        public readonly string email_address;

        public GoogleClient(OAuthServiceType service_type, string email_address)
        {
            this.service_type = service_type;
            this.email_address = email_address ?? "";
        }

        /// <summary>The address of a path on one of Google's hosts, or on the host the setting names.</summary>
        public static string Address(string google_host, string path)
        {
            return (string.IsNullOrWhiteSpace(base_address) ? google_host : base_address.TrimEnd('/')) + "/" + path;
        }

        /// <summary>The page where the user grants access; it sends the browser to redirect_uri with a code.</summary>
        public static string AuthorizationUrl(string email_address, OAuthServiceType service_type, string redirect_uri, string state)
        {
            string scope = service_type == OAuthServiceType.GMail
                ? "https://www.googleapis.com/auth/gmail.modify"
                : "https://www.googleapis.com/auth/drive.file https://www.googleapis.com/auth/spreadsheets";
            return Address("https://accounts.google.com", "o/oauth2/v2/auth") + "?response_type=code&access_type=offline&prompt=consent"
                + "&client_id=" + Uri.EscapeDataString(client_id) + "&login_hint=" + Uri.EscapeDataString(email_address)
                + "&scope=" + Uri.EscapeDataString(scope) + "&redirect_uri=" + Uri.EscapeDataString(redirect_uri) + "&state=" + Uri.EscapeDataString(state ?? "");
        }

        /// <summary>The stored credentials of this account and service, or null.</summary>
        public OAuthStoreElement GetCredentials()
        {
            lock (Settings.oauth_credentials)
                return Settings.oauth_credentials.LastOrDefault(c => c.service_type == service_type
                    && string.Equals(c.email_address, email_address, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Trades the code of the sign-in page for tokens and stores them for this account and service.</summary>
        public OAuthStoreElement ExchangeCode(string code, string redirect_uri)
        {
            JObject tokens = RequestTokens("grant_type=authorization_code&code=" + Uri.EscapeDataString(code) + "&redirect_uri=" + Uri.EscapeDataString(redirect_uri));
            lock (Settings.oauth_credentials)
            {
                OAuthStoreElement credentials = GetCredentials();
                if (credentials == null)
                {
                    credentials = new OAuthStoreElement() { service_type = service_type, email_address = email_address };
                    Settings.oauth_credentials.Add(credentials);
                }
                credentials.access_token = (string)tokens["access_token"];
                credentials.refreh_token = (string)tokens["refresh_token"] ?? credentials.refreh_token;
                return credentials;
            }
        }

        /// <summary>Gets a new access token with the stored refresh token.</summary>
        public void RefreshAccessToken()
        {
            OAuthStoreElement credentials = GetCredentials();
            if (credentials == null || string.IsNullOrEmpty(credentials.refreh_token))
                throw new Exception("The account " + email_address + " has not authorised this program (" + service_type + ")");
            credentials.access_token = (string)RequestTokens("grant_type=refresh_token&refresh_token=" + Uri.EscapeDataString(credentials.refreh_token))["access_token"];
        }

        static JObject RequestTokens(string form)
        {
            form += "&client_id=" + Uri.EscapeDataString(client_id) + "&client_secret=" + Uri.EscapeDataString(client_secret);
            HttpResponseMessage response = http.PostAsync(Address("https://oauth2.googleapis.com", "token"), new StringContent(form, Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
            JObject tokens = JObject.Parse(response.Content.ReadAsStringAsync().Result);
            if (!response.IsSuccessStatusCode || tokens["access_token"] == null)
                throw new Exception("Google sign-in: " + ((string)tokens["error_description"] ?? (string)tokens["error"] ?? response.StatusCode.ToString()));
            return tokens;
        }

        /// <summary>Sends one API call with the account's token (renewed once when refused) and returns the answer.</summary>
        JObject Send(HttpMethod method, string url, JObject body = null)
        {
            OAuthStoreElement credentials = GetCredentials();
            if (credentials == null)
                throw new Exception("The account " + email_address + " has not authorised this program (" + service_type + ")");
            for (int attempt = 0; ; attempt++)
            {
                var request = new HttpRequestMessage(method, url);
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", credentials.access_token ?? "");
                if (body != null)
                    request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
                HttpResponseMessage response = http.SendAsync(request).Result;
                if (response.StatusCode == HttpStatusCode.Unauthorized && attempt == 0 && !string.IsNullOrEmpty(credentials.refreh_token))
                {
                    RefreshAccessToken();
                    continue;
                }
                string text = response.Content.ReadAsStringAsync().Result;
                JObject answer = string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
                if (!response.IsSuccessStatusCode)
                    throw new Exception("Google API: " + ((string)answer["error"]?["message"] ?? response.StatusCode.ToString()));
                return answer;
            }
        }

        static string Gmail(string path)
        {
            return Address("https://gmail.googleapis.com", "gmail/v1/users/me/" + path);
        }

        static string Drive(string path)
        {
            return Address("https://www.googleapis.com", "drive/v3/" + path);
        }

        static string Sheets(string path)
        {
            return Address("https://sheets.googleapis.com", "v4/spreadsheets/" + path);
        }

        // --------------------------------------------------
        // Gmail
        // --------------------------------------------------

        /// <summary>The account's labels: id and name.</summary>
        public List<Tuple<string, string>> GetGmailLabels()
        {
            return Send(HttpMethod.Get, Gmail("labels"))["labels"].Select(l => Tuple.Create((string)l["id"], (string)l["name"])).ToList();
        }

        /// <summary>The id of a label given by its id or its name (user labels are listed by name, searched by id).</summary>
        public string GetGmailLabelId(string label)
        {
            Tuple<string, string> found = GetGmailLabels().FirstOrDefault(l => l.Item1 == label)
                ?? GetGmailLabels().FirstOrDefault(l => string.Equals(l.Item2, label, StringComparison.OrdinalIgnoreCase));
            if (found == null)
                throw new Exception("The Gmail account " + email_address + " has no label " + label);
            return found.Item1;
        }

        /// <summary>The ids of the messages that carry the label and match the search words (newest first), and their count.</summary>
        public Tuple<List<string>, int> ListGmailMessages(string label_id, string search_query, int skip, int count)
        {
            // page tokens are Google's own, so the pages before the one wanted are read too
            var ids = new List<string>();
            int total = 0;
            string page_token = null;
            do
            {
                string url = Gmail("messages?maxResults=" + Math.Min(skip + count - ids.Count, 500) + "&labelIds=" + Uri.EscapeDataString(label_id)
                    + (string.IsNullOrWhiteSpace(search_query) ? "" : "&q=" + Uri.EscapeDataString(search_query))
                    + (page_token == null ? "" : "&pageToken=" + Uri.EscapeDataString(page_token)));
                JObject page = Send(HttpMethod.Get, url);
                // a page without a "messages" array holds no message
                ids.AddRange((page["messages"] ?? new JArray()).Select(m => (string)m["id"]));
                total = (int?)page["resultSizeEstimate"] ?? ids.Count;
                page_token = (string)page["nextPageToken"];
            } while (page_token != null && ids.Count < skip + count);
            return Tuple.Create(ids.Skip(skip).Take(count).ToList(), Math.Max(total, ids.Count));
        }

        /// <summary>The message's whole MIME text.</summary>
        public byte[] GetGmailRawMessage(string id)
        {
            string raw = (string)Send(HttpMethod.Get, Gmail("messages/" + Uri.EscapeDataString(id) + "?format=raw"))["raw"];
            raw = raw.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(raw.PadRight(raw.Length + (4 - raw.Length % 4) % 4, '='));
        }

        public void ModifyGmailMessageLabels(string id, IEnumerable<string> add_label_ids, IEnumerable<string> remove_label_ids)
        {
            Send(HttpMethod.Post, Gmail("messages/" + Uri.EscapeDataString(id) + "/modify"),
                new JObject { ["addLabelIds"] = new JArray(add_label_ids), ["removeLabelIds"] = new JArray(remove_label_ids) });
        }

        public void TrashGmailMessage(string id)
        {
            Send(HttpMethod.Post, Gmail("messages/" + Uri.EscapeDataString(id) + "/trash"));
        }

        // --------------------------------------------------
        // Drive and Sheets
        // --------------------------------------------------

        /// <summary>The spreadsheets of the account's Drive that are not in the bin: id and name.</summary>
        public List<Tuple<string, string>> ListSpreadsheets()
        {
            string q = "mimeType = '" + spreadsheet_mime_type + "' and trashed = false";
            var files = new List<Tuple<string, string>>();
            string page_token = null;
            do
            {
                JObject page = Send(HttpMethod.Get, Drive("files?pageSize=100&fields=nextPageToken,files(id,name)&q=" + Uri.EscapeDataString(q)
                    + (page_token == null ? "" : "&pageToken=" + Uri.EscapeDataString(page_token))));
                files.AddRange((page["files"] ?? new JArray()).Select(f => Tuple.Create((string)f["id"], (string)f["name"])));
                page_token = (string)page["nextPageToken"];
            } while (page_token != null);
            return files;
        }

        /// <summary>Creates an empty spreadsheet and returns its id.</summary>
        public string CreateSpreadsheet(string name)
        {
            return (string)Send(HttpMethod.Post, Drive("files"), new JObject { ["name"] = name, ["mimeType"] = spreadsheet_mime_type })["id"];
        }

        public void RenameDriveFile(string file_id, string new_name)
        {
            Send(new HttpMethod("PATCH"), Drive("files/" + Uri.EscapeDataString(file_id)), new JObject { ["name"] = new_name });
        }

        public void DeleteDriveFile(string file_id)
        {
            Send(HttpMethod.Delete, Drive("files/" + Uri.EscapeDataString(file_id)));
        }

        /// <summary>Appends the rows below the last row of the sheet, adding the sheet when the spreadsheet lacks it.</summary>
        public void AppendRowsToSheet(string spreadsheet_id, string sheet_name, List<List<string>> rows)
        {
            string id = Uri.EscapeDataString(spreadsheet_id);
            JObject spreadsheet = Send(HttpMethod.Get, Sheets(id));
            if (!(spreadsheet["sheets"] ?? new JArray()).Any(s => (string)s["properties"]?["title"] == sheet_name))
                Send(HttpMethod.Post, Sheets(id + ":batchUpdate"), new JObject
                {
                    ["requests"] = new JArray(new JObject { ["addSheet"] = new JObject { ["properties"] = new JObject { ["title"] = sheet_name } } })
                });
            string range = Uri.EscapeDataString("'" + sheet_name.Replace("'", "''") + "'!A1");
            Send(HttpMethod.Post, Sheets(id + "/values/" + range + ":append?valueInputOption=RAW&insertDataOption=INSERT_ROWS"),
                new JObject { ["majorDimension"] = "ROWS", ["values"] = new JArray(rows.Select(row => new JArray(row))) });
        }
    }
}
