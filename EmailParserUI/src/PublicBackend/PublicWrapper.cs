/*
 * Wraps a WCF channel to the email-parser backend so the UI can call account, licence and settings
 * operations synchronously. Initialize must run first: it builds one HTTPS channel with short
 * timeouts and stores it in a static field that every other method uses. Calls that change or read
 * a signed-in account first sign in through Cognito's SRP flow with the user's email and password,
 * then pass the resulting access token with the request. No token is cached, so each such call
 * does a fresh sign-in. Errors from the channel reach the caller unchanged.
 */
using Amazon;
using Amazon.CognitoIdentityProvider;
using Amazon.Extensions.CognitoAuthentication;
using Amazon.Runtime;
using EmailParserUI.EmailParserBackendOnlinePublic;
using System;
using System.Net;
using System.ServiceModel;

namespace EmailParserUI.PublicBackend
{
    /// <summary>
    /// https://stackoverflow.com/questions/17041918/wcf-and-async-await
    /// </summary>
    public static class PublicWrapper
    {


        static ChannelFactory<EmailParserBackendOnlinePublicContract> _channelFactory;
        /// <summary>
        /// The single shared proxy used by every call; it stays null until Initialize runs, so
        /// calling any backend method first throws a NullReferenceException.
        /// </summary>
        static EmailParserBackendOnlinePublicContract _service;

        /// <summary>
        /// Calling it again builds a new factory and channel and overwrites both fields.
        /// </summary>
        public static void Initialize()
        {
            DebugModeHelper.ShowDebugMessage("[JV]"+System.Reflection.MethodBase.GetCurrentMethod().Name);

            try
            {
                // ServicePointManager is process-wide, so this limits every HttpWebRequest-based
                // connection in the application to TLS 1.2, not only this channel.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                // The transport security set below makes the binding use HTTPS with no client
                // credential, so identity travels only in the token arguments of each call.
                BasicHttpBinding binding = new BasicHttpBinding();
                EndpointAddress address = new EndpointAddress("https://emailparser.example/backend/TransportSecurityAuthenticatedService");

                
                
                // Open, close, send and receive each get 10 seconds, so a slow backend shows up as
                // a TimeoutException after 10 s instead of waiting on the WCF defaults.
                binding.OpenTimeout = new TimeSpan(0, 0, 10);
                binding.CloseTimeout = new TimeSpan(0, 0, 10);
                binding.SendTimeout = new TimeSpan(0, 0, 10);
                binding.ReceiveTimeout = new TimeSpan(0, 0, 10);

                (binding as BasicHttpBinding).ReaderQuotas.MaxArrayLength = 1024 * 1024 * 1; //1mb
                (binding as BasicHttpBinding).ReaderQuotas.MaxStringContentLength = 1024 * 1024 * 5; //5mb 
                (binding as BasicHttpBinding).MaxReceivedMessageSize = 1024 * 1024 * 5;//5mb 

                (binding as BasicHttpBinding).Security.Mode = BasicHttpSecurityMode.Transport;
                (binding as BasicHttpBinding).Security.Transport.ClientCredentialType = HttpClientCredentialType.None;




                    // The reader quotas above cap arrays at 1,048,576 bytes, and strings and whole
                    // messages at 5,242,880 bytes (1024*1024*5); a larger reply fails on receipt.
                    _channelFactory = new ChannelFactory<EmailParserBackendOnlinePublicContract>(binding, address);
                    _service = _channelFactory.CreateChannel();
                
              
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Signs in to the Cognito user pool with the given credentials and returns the access
        /// token, blocking the calling thread until the sign-in finishes.
        /// </summary>
        static string GetAwsAuthenticationToken(string username, string password)
        {
            DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);
            try
            {
                var cognitoPoolRegion = RegionEndpoint.EUCentral1;
                // Anonymous credentials are enough because a user-pool sign-in is an
                // unauthenticated API call; the pool region is fixed to eu-central-1.
                var cognitoPoolUserClient = new AmazonCognitoIdentityProviderClient(new AnonymousAWSCredentials(), cognitoPoolRegion);
                var cognitoPool = new CognitoUserPool("YOUR_COGNITO_USER_POOL_ID", "YOUR_COGNITO_CLIENT_ID", cognitoPoolUserClient, "YOUR_COGNITO_CLIENT_SECRET");
                // The email address serves as both the user id and the username.
                var cuUser = new CognitoUser(username, "YOUR_COGNITO_CLIENT_ID", cognitoPool, cognitoPoolUserClient, "YOUR_COGNITO_CLIENT_SECRET", username);

                
                // SRP proves the password to the pool without sending it in plain form.
                var internalAuth = cuUser.StartWithSrpAuthAsync(new InitiateSrpAuthRequest()
                {
                    Password = password                 
                });

                // Wait blocks until the async sign-in completes; a failure surfaces here as an
                // AggregateException and is handled by the catch below.
                internalAuth.Wait();

                // If the sign-in returns no AuthenticationResult, this line throws and the caller
                // gets the same generic message.
                var accessToken = internalAuth.Result.AuthenticationResult.AccessToken;

                return accessToken;
            }
            catch(Exception)
            {
                // Every failure, including network errors, becomes this one message and the
                // original exception is dropped.
                throw new Exception("Please insert a valid email address and password.");
            }

        }

        internal static void CreateUser(string full_name, string company, string email_address, string password)
        {
            
            try
            {
                DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                // The contract's fifth argument, extra_data, is always sent empty.
                _service.CreateUser(full_name, company, email_address, password, "");


            }
            catch
            {
                throw;
            }
        }

        internal static void ConfirmUser(string email_address, string confirmation_code)
        {
            
            try
            {
                DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                // No access token is sent; only the email and the code reach the backend.
                _service.ConfirmUser(email_address, confirmation_code);


            }
            catch
            {
                throw;
            }
        }




        internal static void SendPasswordResetMail(string email_address)
        {
            
            try
            {
                DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                // Like ConfirmUser and ResetPassword, this needs no sign-in.
                _service.SendPasswordResetMail(email_address);
            }
            catch
            {
                throw;
            }
        }


        internal static void ResetPassword(string code, string new_password, string email_address)
        {
            
            try
            {
                DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                // Arguments follow the contract's order: the code first, then the new password,
                // then the email.
                _service.ResetPassword(code, new_password, email_address);
            }
            catch
            {
                throw;
            }
        }

        internal static void ChangePassword(string email_address, string existing_password, string new_password)
        {
            
            try
            {
                DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                // The token is fetched with the existing password while the arguments are
                // evaluated, so a wrong existing password fails with the generic sign-in message
                // before the backend is contacted.
                _service.ChangePassword(email_address, existing_password, new_password, GetAwsAuthenticationToken(email_address, existing_password));
            }
            catch
            {
                throw;
            }
        }
        internal static void DeleteUser(string email_address, string password)
        {
            
            try
            {
                DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                // The password is both sent to the backend and used to obtain the token, so a
                // wrong password fails at sign-in first.
                _service.DeleteUser(email_address, password, GetAwsAuthenticationToken(email_address, password));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the backend's tuple unchanged; Item1 is on_trial, subscribed or expired.
        /// </summary>
        internal static Tuple<LicenseStatus, int> GetLicenseStatus(string email_address, string password)
        {
            
            try
            {
                DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                return _service.GetLicenseStatus(email_address, GetAwsAuthenticationToken(email_address, password));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This is the only read that needs no sign-in, so it works as soon as Initialize has run.
        /// </summary>
        internal static int GetBackendVersion()
        {
            
            try
            {
                DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                return _service.GetBackendVersion();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Each call performs a new Cognito sign-in before the request.
        /// </summary>
        internal static string GetSubscriptionManagingURL(string email_address, string password)
        {
            
            try
            {
                DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                return _service.GetSubscriptionManagingURL(email_address, GetAwsAuthenticationToken(email_address, password));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Works like GetSubscriptionManagingURL: a fresh token, then the backend's string is
        /// returned as given.
        /// </summary>
        internal static string GetSubscribeURL(string email_address, string password)
        {
            
            try
            {
                DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                return _service.GetSubscribeURL(email_address, GetAwsAuthenticationToken(email_address, password));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Like the URL getters, this signs in anew and returns the backend's answer without
        /// change.
        /// </summary>
        internal static bool HasNoSettings(string email_address, string password)
        {

            try
            {
                DebugModeHelper.ShowDebugMessage("[JV]" + System.Reflection.MethodBase.GetCurrentMethod().Name);

                return _service.HasNoSettings(email_address, GetAwsAuthenticationToken(email_address, password));
            }
            catch
            {
                throw;
            }
        }
    }
}
