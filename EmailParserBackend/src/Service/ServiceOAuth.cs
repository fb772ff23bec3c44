/*
 * Runs the browser sign-in of a Google account for a Gmail source or a Google Sheets action, and
 * checks whether such an account is signed in. StartOAuthFlow listens on a free loopback port and
 * returns the authorization page; when the browser comes back to that port, OnOAuthRedirect trades
 * the code for tokens, answers with a short HTML page and ends the sign-in. Only one sign-in waits
 * at a time, held in oauth_sign_in: starting another or cancelling closes the old listener. The
 * check runs as a background task and reports waiting_from_authorization_in_browser while a
 * sign-in for the same service and address is open.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using EmailParserBackend.Actions;
using EmailParserBackend.EmailSources;
using EmailParserBackend.Google;
using EmailParserBackend.Static;

namespace EmailParserBackend
{
    /// <summary>Whether the account of a source or action has let this program in.</summary>
    [DataContract]
    public enum OAuthState
    {
        [EnumMember] not_authorized = 0,
        [EnumMember] waiting_from_authorization_in_browser = 1,
        [EnumMember] busy_checking_authorization = 2,
        [EnumMember] no_refresh_token = 3,
        [EnumMember] authorized = 4,
        [EnumMember] error = 5
    }

    public partial class Service
    {
        /// <summary>The sign-in that waits for the browser to come back to this program's local address.</summary>
        class OAuthSignIn
        {
            public GoogleClient client;
            public HttpListener listener;
            public string redirect_uri;
            /// <summary>
            /// A fresh 32-hex-digit value sent with the page; a redirect that does not bring it
            /// back gets the failure page and its code is never used.
            /// </summary>
            public string state;
        }

        /// <summary>
        /// The sign-in now waiting, or null. StopOAuthSignIn clears it only while it still holds
        /// the sign-in being stopped, so an older callback ending late leaves a newer sign-in in
        /// place.
        /// </summary>
        OAuthSignIn oauth_sign_in = null;

        /// <summary>
        /// Starts the sign-in of the account and returns the page that the UI opens in the browser. The page sends
        /// the browser back to a local address of this program with a code, which is traded for the account's tokens.
        /// </summary>
        [OperationContract]
        public string StartOAuthFlow(string gmail_email_adrress, OAuthServiceType service_type)
        {
            if (service_type != OAuthServiceType.GMail && service_type != OAuthServiceType.GoogleSheets)
                throw new FaultException("oauth_service_not_supported:" + service_type);
            // Closes any sign-in still waiting, whose callback then ends, so that a single
            // listener is open.
            CancelOAuthWaitingForAuthorization();

            var port_finder = new TcpListener(IPAddress.Loopback, 0);
            port_finder.Start();
            int port = ((IPEndPoint)port_finder.LocalEndpoint).Port;
            port_finder.Stop();
            var sign_in = new OAuthSignIn()
            {
                client = new GoogleClient(service_type, gmail_email_adrress),
                listener = new HttpListener(),
                redirect_uri = "http://127.0.0.1:" + port + "/",
                state = Guid.NewGuid().ToString("N")
            };
            sign_in.listener.Prefixes.Add(sign_in.redirect_uri);
            sign_in.listener.Start();
            // Stored before BeginGetContext and before returning, so a cancel that comes right
            // after finds this sign-in.
            oauth_sign_in = sign_in;
            // The sign-in travels as the async state, so the callback works on its own listener
            // and state even if oauth_sign_in has changed since.
            sign_in.listener.BeginGetContext(OnOAuthRedirect, sign_in);
            return GoogleClient.AuthorizationUrl(gmail_email_adrress, service_type, sign_in.redirect_uri, sign_in.state);
        }

        void OnOAuthRedirect(IAsyncResult async_result)
        {
            var sign_in = (OAuthSignIn)async_result.AsyncState;
            try
            {
                // Throws when the listener was closed by a cancel or a newer sign-in; the outer
                // catch then ends quietly.
                HttpListenerContext context = sign_in.listener.EndGetContext(async_result);
                string code = context.Request.QueryString["code"];
                // The failure text is the default answer and names the error parameter of the
                // redirect when there is one.
                string page = "The sign-in has failed: " + (context.Request.QueryString["error"] ?? "no code was given");
                if (code != null && context.Request.QueryString["state"] == sign_in.state)
                {
                    try
                    {
                        sign_in.client.ExchangeCode(code, sign_in.redirect_uri);
                        // Asks for a save once the code has been traded without an exception.
                        settings_not_saved_flag.Set();
                        page = "The program can now use " + sign_in.client.email_address + ". You may close this window.";
                    }
                    catch (Exception e)
                    {
                        page = "The sign-in has failed: " + e.Message;
                    }
                }
                // Encoded because the text can carry the error parameter or an exception message.
                byte[] bytes = Encoding.UTF8.GetBytes(WebUtility.HtmlEncode(page));
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch
            {
                // the sign-in was cancelled
            }
            finally
            {
                // One redirect, good or bad, ends the sign-in: the listener closes and
                // oauth_sign_in returns to null if it still holds this one.
                StopOAuthSignIn(sign_in);
            }
        }

        void StopOAuthSignIn(OAuthSignIn sign_in)
        {
            if (sign_in == null)
                return;
            System.Threading.Interlocked.CompareExchange(ref oauth_sign_in, null, sign_in);
            // Any exception from closing is ignored, as the sign-in is over either way.
            try { sign_in.listener.Close(); } catch { }
        }

        [OperationContract]
        public void CancelOAuthWaitingForAuthorization()
        {
            // A null field means nothing waits, and StopOAuthSignIn returns at once.
            StopOAuthSignIn(oauth_sign_in);
        }

        /// <summary>Checks the sign-in of a Gmail source's account (its name) or a Google Sheets action's account.</summary>
        [OperationContract]
        public int BeginTaskCheckOAuthState(int item_id)
        {
            return BeginTask(() =>
            {
                Item item = Settings.GetItemFromId(item_id);
                GoogleClient client;
                // A Gmail source signs in with the address in its name; a Sheets action has its
                // own email_address.
                if (item is EmailSourceGmail)
                    client = new GoogleClient(OAuthServiceType.GMail, item.name);
                else if (item is ActionInsertToGoogleSheet)
                    client = new GoogleClient(OAuthServiceType.GoogleSheets, ((ActionInsertToGoogleSheet)item).email_address);
                else
                    throw new Exception("The item " + item_id + " signs in to no Google account");

                OAuthSignIn sign_in = oauth_sign_in;
                // A sign-in still open for the same service and address, compared without case,
                // wins over the stored credentials.
                if (sign_in != null && sign_in.client.service_type == client.service_type
                    && string.Equals(sign_in.client.email_address, client.email_address, StringComparison.OrdinalIgnoreCase))
                    return OAuthState.waiting_from_authorization_in_browser;
                // The checks go from least to most: no stored credentials, then no refresh token,
                // then a refresh that must succeed.
                OAuthStoreElement credentials = client.GetCredentials();
                if (credentials == null)
                    return OAuthState.not_authorized;
                if (string.IsNullOrEmpty(credentials.refreh_token))
                    return OAuthState.no_refresh_token;
                // An exception here leaves the task without a result, so authorized is returned
                // only after a refresh that went through.
                client.RefreshAccessToken();
                return OAuthState.authorized;
            });
        }

        [OperationContract]
        public ServiceTaskResult<OAuthState> GetTaskRestultCheckOAuthState(int task_id)
        {
            return GetTaskResult<OAuthState>(task_id);
        }
    }
}
