/*
 * Sends one HTTP request per run with HttpClient, after filling [#field#] placeholders in the URL,
 * the body and the header values from the fields of the email being processed. The request is sent
 * synchronously by waiting on SendAsync. A non-success status code is thrown as an exception, so
 * Action.Run logs it and the children that run on failure are chosen. Authorization is sent as an
 * Authorization header built from the stored credentials of the chosen type.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Text;
using EmailParserBackend.Static;

namespace EmailParserBackend.Actions
{
    /// <summary>
    /// Sends one HTTP request with [#field#] placeholders replaced in the URL, the headers and the body.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ActionHttpRequest : Action
    {
        /// <summary>
        /// Each member's name is sent as the HTTP method through verb.ToString(); for example
        /// PROPFIND becomes the method PROPFIND.
        /// </summary>
        [DataContract(Name = "ActionHttpRequest.HttpVerb")]
        public enum HttpVerb { [EnumMember] GET, [EnumMember] POST, [EnumMember] PUT, [EnumMember] PATCH, [EnumMember] DELETE, [EnumMember] COPY, [EnumMember] HEAD, [EnumMember] OPTIONS, [EnumMember] LINK, [EnumMember] UNLINK, [EnumMember] PURGE, [EnumMember] LOCK, [EnumMember] UNLOCK, [EnumMember] PROPFIND, [EnumMember] VIEW }

        [DataContract(Name = "ActionHttpRequest.AuthorizationType")]
        public enum AuthorizationType { [EnumMember] NoAuth, [EnumMember] BasicAuth, [EnumMember] BearerToken, [EnumMember] OAuth1, [EnumMember] OAuth2 }

        [DataMember] public String url { get; set; } = "";
        [DataMember] public HttpVerb verb { get; set; }
        /// <summary>
        /// Header names and values are paired by index, and entries beyond the shorter list are
        /// ignored.
        /// </summary>
        [DataMember] public List<String> header_names { get; set; } = new List<String>();
        [DataMember] public List<String> header_values { get; set; } = new List<String>();
        [DataMember] public String body { get; set; } = "";
        [DataMember] public AuthorizationType authorization_type { get; set; }
        [DataMember] public String basic_auth_user { get; set; } = "";
        [DataMember] public String basic_auth_password { get; set; } = "";
        [DataMember] public String bearer_token_auth_token { get; set; } = "";
        [DataMember] public String OAuth2_access_token { get; set; } = "";

        /// <summary>
        /// Replaces null members of a loaded action with empty values so RunSpecific can read them
        /// without null checks.
        /// </summary>
        protected override void CheckAndFixNullPropertiesSpecific()
        {
            if (this.url == null) this.url = "";
            if (this.header_names == null) this.header_names = new List<String>();
            if (this.header_values == null) this.header_values = new List<String>();
            if (this.body == null) this.body = "";
            if (this.basic_auth_user == null) this.basic_auth_user = "";
            if (this.basic_auth_password == null) this.basic_auth_password = "";
            if (this.bearer_token_auth_token == null) this.bearer_token_auth_token = "";
            if (this.OAuth2_access_token == null) this.OAuth2_access_token = "";
        }

        protected override bool RunSpecific()
        {
            FieldValueList fields = EmailProcessor.email_being_processed.fields;
            string url_processed = ReplacePlaceHoldersWithFieldValues(this.url, fields);
            // An empty result fails here, for example a URL made only of a placeholder whose field
            // has no value. A URL that isn't absolute fails in the Uri constructor below, which is
            // also a failure of the action.
            if (String.IsNullOrWhiteSpace(url_processed)) throw new Exception("Invalid URL provided");

            using (HttpClient httpClient = new HttpClient())
            using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(verb.ToString()), new Uri(url_processed)))
            {
                // GET and HEAD carry no body. Every other verb sends the filled body as UTF-8
                // text, even when it is empty.
                if (verb != HttpVerb.GET && verb != HttpVerb.HEAD)
                    request.Content = new StringContent(ReplacePlaceHoldersWithFieldValues(this.body, fields), Encoding.UTF8);

                for (int i = 0; i < header_names.Count && i < header_values.Count; i++)
                {
                    string value = ReplacePlaceHoldersWithFieldValues(header_values[i], fields);
                    // Content headers such as Content-Type are refused on the request headers, so
                    // they go to the content headers instead and replace the default there.
                    // Without a body (GET, HEAD) such a header is dropped.
                    if (!request.Headers.TryAddWithoutValidation(header_names[i], value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(header_names[i]);
                        request.Content.Headers.TryAddWithoutValidation(header_names[i], value);
                    }
                }

                // Basic encodes "user:password" in base64; for example "u" and "p" give "dTpw".
                // Bearer and OAuth2 send their stored token as a bearer token. This runs after the
                // header loop, so it replaces any Authorization header set there.
                switch (authorization_type)
                {
                    case AuthorizationType.BasicAuth:
                        request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(basic_auth_user + ":" + basic_auth_password)));
                        break;
                    case AuthorizationType.BearerToken:
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer_token_auth_token);
                        break;
                    case AuthorizationType.OAuth2:
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", OAuth2_access_token);
                        break;
                }

                OutputHandler.SendMessage("Sending HTTP request: " + verb.ToString() + " " + url_processed, OutputHandler.MessageType.general);
                // Waiting on Result blocks until the response arrives. A network error surfaces as
                // an AggregateException, which Action.Run logs together with its inner messages.
                using (HttpResponseMessage response = httpClient.SendAsync(request).Result)
                {
                    OutputHandler.SendMessage("HTTP response: " + (int)response.StatusCode + " " + response.ReasonPhrase, OutputHandler.MessageType.general);
                    if (!response.IsSuccessStatusCode)
                        throw new Exception("HTTP request could not be completed, reason provided: " + response.StatusCode.ToString());
                }
            }
            return true;
        }

        public override List<String> ActionGetAddedFields()
        {
            return new List<String>();
        }

        public override void ClearCachedPropertiesSpecific()
        {
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
        }
    }
}
