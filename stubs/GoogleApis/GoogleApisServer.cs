/*
 * Stand-in for Google's sign-in and for the parts of the Gmail v1, Sheets v4 and Drive v3 REST APIs
 * that the backend calls, which can't be had here. An HttpListener on 127.0.0.1 serves them under
 * Google's own paths from local files, so the backend is written against the real API shape at a base
 * address that a setting points at this machine:
 *   GET  /o/oauth2/v2/auth?login_hint=ADDRESS&redirect_uri=URI&state=S   sends the browser back with a code
 *   POST /token                                                           tokens for that address
 *   /gmail/v1/users/me/...   labels, messages (list, get raw, modify, trash)
 *   /drive/v3/files...       list, create, rename, delete
 *   /v4/spreadsheets/...     get, batchUpdate addSheet, values append
 * The sign-in is plain: a code and tokens name the address they were given for, and any such token
 * opens that account. Data, one folder per account address:
 *   DATA/ADDRESS/gmail/LABEL/ID.eml   a message carries each label whose folder holds its file; system
 *                                     labels (INBOX, UNREAD, TRASH, ...) are folders with those names,
 *                                     user labels folders with their names; .archived holds mail
 *                                     that has lost its last label
 *   DATA/ADDRESS/drive/ID/file.json   a Drive file's name, mimeType and trashed flag
 *   DATA/ADDRESS/drive/ID/SHEET.csv   a spreadsheet's sheets (in the order of file.json's "sheets",
 *                                     then in name order), one row a line
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace GoogleApis
{
    public partial class GoogleApisServer
    {
        /// <summary>An answer in Google's error shape.</summary>
        public class GoogleError : Exception
        {
            public int code;
            public string status;
            public GoogleError(int code, string status, string message) : base(message)
            {
                this.code = code;
                this.status = status;
            }
        }

        const string token_prefix = "standin.";
        const string code_prefix = "code.";
        readonly HttpListener listener = new HttpListener();
        readonly string data_folder;

        public GoogleApisServer(int port, string data_folder)
        {
            this.data_folder = Path.GetFullPath(data_folder);
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: GoogleApis.exe <port> <data folder>");
                Environment.Exit(-1);
            }
            var server = new GoogleApisServer(int.Parse(args[0]), args[1]);
            server.Start();
            Console.WriteLine($"Google APIs stand-in listening on http://127.0.0.1:{args[0]}/, data in {server.data_folder}");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Answers requests one at a time on a background thread until Stop.</summary>
        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch { break; }
                    Answer(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            int status = 200;
            JObject body;
            try
            {
                string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
                for (int i = 0; i < path.Length; i++)
                    path[i] = Uri.UnescapeDataString(path[i]);
                string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                string route = string.Join("/", path);

                if (route == "o/oauth2/v2/auth")
                {
                    response.Redirect(SignIn(request.QueryString));
                    response.Close();
                    return;
                }
                if (route == "token" && request.HttpMethod == "POST")
                {
                    body = Token(ParseForm(text));
                    if (body["error"] != null)
                        status = 400;
                }
                else
                {
                    string account = Account(request);
                    JObject json = text.Length > 0 ? JObject.Parse(text) : new JObject();
                    if (path.Length >= 4 && path[0] == "gmail" && path[1] == "v1" && path[2] == "users" && path[3] == "me")
                        body = Gmail(request.HttpMethod, Path.Combine(data_folder, account, "gmail"), path, request.QueryString, json);
                    else if (path.Length >= 3 && path[0] == "drive" && path[1] == "v3" && path[2] == "files")
                        body = Drive(request.HttpMethod, Path.Combine(data_folder, account, "drive"), path, request.QueryString, json);
                    else if (path.Length >= 3 && path[0] == "v4" && path[1] == "spreadsheets")
                        body = Sheets(request.HttpMethod, Path.Combine(data_folder, account, "drive"), path, request.QueryString, json);
                    else
                        throw new GoogleError(404, "NOT_FOUND", "The stand-in serves no " + request.HttpMethod + " /" + route);
                }
                if (body == null)
                    status = 204;
            }
            catch (GoogleError error)
            {
                status = error.code;
                body = ErrorBody(error.code, error.status, error.Message);
            }
            catch (Exception error)
            {
                status = error is Newtonsoft.Json.JsonException ? 400 : 500;
                body = ErrorBody(status, status == 400 ? "INVALID_ARGUMENT" : "INTERNAL", error.Message);
            }
            Console.WriteLine($"{request.HttpMethod} {request.RawUrl} -> {status}");
            try
            {
                response.StatusCode = status;
                if (body != null)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
                    response.ContentType = "application/json; charset=UTF-8";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                response.Close();
            }
            catch (Exception error) when (error is ObjectDisposedException || error is HttpListenerException || error is IOException)
            {
                // The client has gone, or the listener has answered the request itself.
            }
        }

        static JObject ErrorBody(int code, string status, string message)
        {
            return new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message, ["status"] = status } };
        }

        // --------------------------------------------------
        // Sign-in
        // --------------------------------------------------

        /// <summary>Consents at once for the address given as login_hint and returns where the browser goes next.</summary>
        static string SignIn(NameValueCollection query)
        {
            string address = query["login_hint"];
            string redirect_uri = query["redirect_uri"];
            if (string.IsNullOrEmpty(address) || string.IsNullOrEmpty(redirect_uri))
                throw new GoogleError(400, "INVALID_ARGUMENT", "The stand-in signs in the address given as login_hint and needs a redirect_uri");
            string separator = redirect_uri.Contains("?") ? "&" : "?";
            return redirect_uri + separator + "code=" + Uri.EscapeDataString(code_prefix + Encode(address))
                + "&state=" + Uri.EscapeDataString(query["state"] ?? "") + "&scope=" + Uri.EscapeDataString(query["scope"] ?? "");
        }

        static JObject Token(NameValueCollection form)
        {
            string grant = form["grant_type"];
            string given = grant == "authorization_code" ? form["code"] : grant == "refresh_token" ? form["refresh_token"] : null;
            string prefix = grant == "authorization_code" ? code_prefix : token_prefix;
            string address = Decode(given, prefix);
            if (address == null)
                return new JObject { ["error"] = "invalid_grant", ["error_description"] = "Bad Request" };
            var tokens = new JObject
            {
                ["access_token"] = token_prefix + Encode(address),
                ["expires_in"] = 3599,
                ["scope"] = form["scope"] ?? "",
                ["token_type"] = "Bearer"
            };
            if (grant == "authorization_code")
                tokens["refresh_token"] = token_prefix + Encode(address);
            return tokens;
        }

        /// <summary>The account that the request's bearer token opens.</summary>
        static string Account(HttpListenerRequest request)
        {
            string authorization = request.Headers["Authorization"] ?? "";
            string token = authorization.StartsWith("Bearer ") ? authorization.Substring(7) : null;
            string address = Decode(token, token_prefix);
            if (address == null || address.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || address.StartsWith("."))
                throw new GoogleError(401, "UNAUTHENTICATED", "Request had invalid authentication credentials.");
            return address;
        }

        static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        static string Decode(string text, string prefix)
        {
            if (text == null || !text.StartsWith(prefix))
                return null;
            try
            {
                string base64 = text.Substring(prefix.Length).Replace('-', '+').Replace('_', '/');
                return Encoding.UTF8.GetString(Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=')));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        static NameValueCollection ParseForm(string text)
        {
            var form = new NameValueCollection();
            foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split(new[] { '=' }, 2);
                form.Add(Uri.UnescapeDataString(parts[0].Replace('+', ' ')), parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : "");
            }
            return form;
        }

        /// <summary>A name taken from a request that may name a file or folder of the data.</summary>
        static string SafeName(string name, string what)
        {
            if (string.IsNullOrEmpty(name) || name.StartsWith(".") || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Contains("\\"))
                throw new GoogleError(400, "INVALID_ARGUMENT", "Invalid " + what + ": " + name);
            return name;
        }
    }
}
