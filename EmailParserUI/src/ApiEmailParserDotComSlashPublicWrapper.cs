/*
 * Calls the account and licensing endpoints of an online service with synchronous RestSharp GET
 * requests, URL-encoding every parameter into the query string. Each public method builds its URL
 * from GetRunningOnlineSubscriptionEndpoint, sets the process-wide TLS protocols for https
 * addresses, and executes the request. Any unsuccessful response is turned into an exception by
 * FormatServerError. Calls that carry a "u" parameter first get a Cognito access token from
 * GetAccessTokenForUser, which adds an extra authentication round trip that can fail before any
 * request is sent. Values that are returned are JSON-deserialized from the response body.
 */
using EmailParserUI.Backend;
using System;
using EmailParserUI.Properties;
using RestSharp;
using Newtonsoft.Json;
using System.Net;
using Amazon.Extensions.CognitoAuthentication;
using Amazon.CognitoIdentityProvider;
using Amazon.Runtime;

namespace EmailParserUI
{
	// Wrapper for Email Parser public endpoints.
	public static class ApiEmailParserDotComSlashPublicWrapper
	{
		/// <summary>
		/// Runs Cognito SRP authentication with the email as the username and returns the access
		/// token. It blocks on the async call with Wait, and Task.Wait wraps failures in an
		/// AggregateException, so the catch below looks at inner exceptions rather than the caught
		/// one.
		/// </summary>
		private static string GetAccessTokenForUser(string email, string passwrd)
		{
			DebugModeHelper.ShowDebugMessage("[DEBUG]: getting fresh access token");

			try
			{
				var region = Amazon.RegionEndpoint.EUCentral1;
				string clientId = "YOUR_COGNITO_APP_CLIENT_ID";
				string clientSecret = "YOUR_COGNITO_APP_CLIENT_SECRET";
				string userPoolId = "YOUR_COGNITO_USER_POOL_ID";
				var provider = new AmazonCognitoIdentityProviderClient(new AnonymousAWSCredentials(), region);
				var userPool = new CognitoUserPool(userPoolId, clientId, provider, clientSecret);
				// The email is used both as the user id and as the username, and the client secret
				// is given to both the pool and the user objects.
				var user = new CognitoUser(email, clientId, userPool, provider, clientSecret, email);
				var authRequest = new InitiateSrpAuthRequest() { Password = passwrd };
				var resp = user.StartWithSrpAuthAsync(authRequest);
				// Wait blocks the calling thread for the whole SRP exchange, and any failure
				// surfaces here as an AggregateException.
				resp.Wait();
				return resp.Result.AuthenticationResult.AccessToken;
			}
			catch(Exception ex)
			{
				// A WebException nested two levels down means the server could not be reached, and
				// its message is appended to a connection error.
				if(ex.InnerException != null)
				{
					if(ex.InnerException.InnerException != null)
					{
						if(ex.InnerException.InnerException is System.Net.WebException)
						{
							throw new Exception("Cannot connect to Email Parser server. " + (ex.InnerException.InnerException as System.Net.WebException).Message);
						}
					}
				}

				// An unknown user and a wrong password produce the same message, so callers cannot
				// tell the two apart.
				if(ex.InnerException != null && ex.InnerException is Amazon.CognitoIdentityProvider.Model.UserNotFoundException)
				{
					throw new Exception("Invalid email address or password.");
				}
				if(ex.InnerException != null)
				{
					if(ex.InnerException is Amazon.CognitoIdentityProvider.Model.NotAuthorizedException)
					{
						throw new Exception("Invalid email address or password.");
					}
				}
				// Any other failure, including the AggregateException itself, is rethrown with its
				// original stack trace.
				throw;
			}
		}
		
		/// <summary>
		/// A blank or whitespace CustomOnlineEnpoint setting falls back to the built-in address.
		/// Otherwise the setting is used verbatim, so it must end with a slash, because callers
		/// append "public/?type=..." directly.
		/// </summary>
		private static string GetRunningOnlineSubscriptionEndpoint()
		{
			if(string.IsNullOrWhiteSpace(Settings.Default.CustomOnlineEnpoint))
			{
				return "https://api.online-service.example/";
			}
			else
			{
				return Settings.Default.CustomOnlineEnpoint;
			}
		}

		/// <summary>
		/// Sends create_new_user with the name fields and the reference. The reference defaults to
		/// an empty string and is still sent as an empty parameter. The method returns silently on
		/// success and throws the formatted server error otherwise.
		/// </summary>
		internal static void RegisterUser(string email, string passwrd, string first_name, string last_name, string reference = "")
		{
			try
			{
				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call - create_new_user");

				string theRestClientURl = GetRunningOnlineSubscriptionEndpoint() + "public/?type=create_new_user&email=" + WebUtility.UrlEncode(email) + "&password=" + WebUtility.UrlEncode(passwrd) + "&first_name=" + WebUtility.UrlEncode(first_name) + "&last_name=" + WebUtility.UrlEncode(last_name) + "&reference=" + WebUtility.UrlEncode(reference);

				// The check ignores case, and the assignment replaces
				// ServicePointManager.SecurityProtocol for every later connection in the process,
				// not just this request.
				if(theRestClientURl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				{
					// Enable TLS 1.0, 1.1 and 1.2.
					System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				}

				var client = new RestClient(theRestClientURl);

				var request = new RestRequest(Method.GET);
				request.AddHeader("cache-control", "no-cache");

				// Execute does not throw on transport or HTTP errors; IsSuccessful is false for
				// both, which is why each method checks it instead of relying on exceptions.
				var restResult = client.Execute(request);
				if (!restResult.IsSuccessful)
				{
					throw FormatServerError(restResult);
				}
				return;
			}
			catch
			{
				// Rethrows without change, so the caller gets the original exception and stack.
				throw;
			}
		}

		/// <summary>
		/// Sends delete_subscriber_FINAL with the email and password. Unlike ConfirmUserEmail, no
		/// Cognito token is requested first.
		/// </summary>
		internal static void DeleteCognitoUserPool(string email, string passwrd)
		{
			try
			{
				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call - delete_subscriber_FINAL");

				string theRestClientURl = GetRunningOnlineSubscriptionEndpoint() + "public/?type=delete_subscriber_FINAL&email=" + WebUtility.UrlEncode(email) + "&password=" + WebUtility.UrlEncode(passwrd);

				if(theRestClientURl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				{
				// Enable TLS 1.0, 1.1 and 1.2.
				System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				}

				var client = new RestClient(theRestClientURl);

				var request = new RestRequest(Method.GET);
				request.AddHeader("cache-control", "no-cache");

				var restResult = client.Execute(request);
				if (!restResult.IsSuccessful)
				{
					throw FormatServerError(restResult);
				}
				return;
			}
			catch
			{
				throw;
			}
		}
		
		internal static void ConfirmUserEmail(string email, string passwrd)
		{
			try
			{
				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call - confirm_email");

				// The token is fetched while the URL is built, so a wrong password or an
				// unreachable auth service fails here with GetAccessTokenForUser's message, and
				// the endpoint is never called.
				string theRestClientURl = GetRunningOnlineSubscriptionEndpoint() + "public/?type=confirm_email&email=" + WebUtility.UrlEncode(email) + "&password=" + WebUtility.UrlEncode(passwrd) + "&u=" + WebUtility.UrlEncode(GetAccessTokenForUser(email, passwrd));

				if(theRestClientURl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				{
				// Enable TLS 1.0, 1.1 and 1.2.
				System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				}

				var client = new RestClient(theRestClientURl);

				var request = new RestRequest(Method.GET);
				request.AddHeader("cache-control", "no-cache");

				var restResult = client.Execute(request);
				if (!restResult.IsSuccessful)
				{
					throw FormatServerError(restResult);
				}
				return;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Needs only the email, and no local authentication takes place.
		/// </summary>
		internal static void StartPasswordResetProcess(string email)
		{
			try
			{
				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call - start_password_change_process");

				string theRestClientURl = GetRunningOnlineSubscriptionEndpoint() + "public/?type=start_password_change_process&email=" + WebUtility.UrlEncode(email);

				if(theRestClientURl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				{
					// Enable TLS 1.0, 1.1 and 1.2.
					System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				}

				var client = new RestClient(theRestClientURl);

				var request = new RestRequest(Method.GET);
				request.AddHeader("cache-control", "no-cache");

				var restResult = client.Execute(request);
				if (!restResult.IsSuccessful)
				{
					throw FormatServerError(restResult);
				}
				return;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Sends the confirmation code together with the new password, and no token is requested.
		/// </summary>
		internal static void CompleteNewPasswordProcess(string email, string confirmation_code, string passwrd)
		{
			try
			{
				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call - complete_password_change_process");

				string theRestClientURl = GetRunningOnlineSubscriptionEndpoint() + "public/?type=complete_password_change_process&email=" + WebUtility.UrlEncode(email) + "&confirmation_code=" + WebUtility.UrlEncode(confirmation_code) + "&password=" + WebUtility.UrlEncode(passwrd);

				if(theRestClientURl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				{
					// Enable TLS 1.0, 1.1 and 1.2.
					System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				}

				var client = new RestClient(theRestClientURl);

				var request = new RestRequest(Method.GET);
				request.AddHeader("cache-control", "no-cache");

				var restResult = client.Execute(request);
				if (!restResult.IsSuccessful)
				{
					throw FormatServerError(restResult);
				}
				return;
			}
			catch
			{
				throw;
			}
		}

		internal static void CompletePasswordChange(string email, string passwrd, string new_password)
		{
			try
			{
				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call - change_password");

				// The current password is checked through the token step before the request. If it
				// is wrong, the call fails there, and otherwise both the old and the new password
				// go into the query.
				string theRestClientURl = GetRunningOnlineSubscriptionEndpoint() + "public/?type=change_password&email=" + WebUtility.UrlEncode(email) + "&password=" + WebUtility.UrlEncode(passwrd) + "&new_password=" + WebUtility.UrlEncode(new_password) + "&u=" + WebUtility.UrlEncode(GetAccessTokenForUser(email, passwrd));

				if(theRestClientURl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				{
					// Enable TLS 1.0, 1.1 and 1.2.
					System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				}

				var client = new RestClient(theRestClientURl);

				var request = new RestRequest(Method.GET);
				request.AddHeader("cache-control", "no-cache");

				var restResult = client.Execute(request);
				if (!restResult.IsSuccessful)
				{
					throw FormatServerError(restResult);
				}
				return;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Only the email and the token are sent, and the password serves just to obtain the token.
		/// </summary>
		internal static Tuple<LicenseLicenseStatus, int> GetLicenseStatus(string email, string passwrd)
		{
			try
			{
				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call - get_license_status");

				string theRestClientURl = GetRunningOnlineSubscriptionEndpoint() + "public/?type=get_license_status&email=" + WebUtility.UrlEncode(email) +  "&u=" + WebUtility.UrlEncode(GetAccessTokenForUser(email, passwrd));

				if (theRestClientURl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				{
					// Enable TLS 1.0, 1.1 and 1.2.
					System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				}

				var client = new RestClient(theRestClientURl);

				var request = new RestRequest(Method.GET);
				request.AddHeader("cache-control", "no-cache");

				var restResult = client.Execute(request);
				if (!restResult.IsSuccessful)
				{
					throw FormatServerError(restResult);
				}
				// The body must match Newtonsoft's Tuple shape, an object with Item1 holding the
				// license status and Item2 holding an integer.
				return JsonConvert.DeserializeObject<Tuple<LicenseLicenseStatus, int>>(restResult.Content);
			}
			catch
			{
				throw;
			}
		}

		internal static string GetLicenseKey(string email, string passwrd)
		{
			try
			{
				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call - get_license_key");

				string theRestClientURl = GetRunningOnlineSubscriptionEndpoint() + "public/?type=get_license_key&email=" + WebUtility.UrlEncode(email) +  "&u=" + WebUtility.UrlEncode(GetAccessTokenForUser(email, passwrd));

				if (theRestClientURl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				{
					// Enable TLS 1.0, 1.1 and 1.2.
					System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				}

				var client = new RestClient(theRestClientURl);

				var request = new RestRequest(Method.GET);
				request.AddHeader("cache-control", "no-cache");

				var restResult = client.Execute(request);
				if (!restResult.IsSuccessful)
				{
					throw FormatServerError(restResult);
				}
				// The body is parsed as a JSON string, so the server must send a quoted value. A
				// JSON null body returns null.
				return JsonConvert.DeserializeObject<string>(restResult.Content);
			}
			catch
			{
				throw;
			}
		}

		internal static string GetLicenseExpiryDate(string email, string passwrd)
		{
			try
			{
				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call - get_license_expiry_date");

				string theRestClientURl = GetRunningOnlineSubscriptionEndpoint() + "public/?type=get_license_expiry_date&email=" + WebUtility.UrlEncode(email) +  "&u=" + WebUtility.UrlEncode(GetAccessTokenForUser(email, passwrd));

				if (theRestClientURl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				{
					// Enable TLS 1.0, 1.1 and 1.2.
					System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				}

				var client = new RestClient(theRestClientURl);

				var request = new RestRequest(Method.GET);
				request.AddHeader("cache-control", "no-cache");
				var restResult = client.Execute(request);
				if (!restResult.IsSuccessful)
				{
					throw FormatServerError(restResult);
				}
				// The expiry is returned as the deserialized string, and no date parsing happens
				// here.
				return JsonConvert.DeserializeObject<string>(restResult.Content);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Makes an anonymous call with no credentials or token.
		/// </summary>
		internal static int GetMinClientBuildResponse()
		{
			try
			{
				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call - get_min_build_number");

				string theRestClientURl = GetRunningOnlineSubscriptionEndpoint() + "public/?type=get_min_build_number";

				if (theRestClientURl.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
				{
					// Enable TLS 1.0, 1.1 and 1.2.
					System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
				}

				var client = new RestClient(theRestClientURl);

				var request = new RestRequest(Method.GET);
				request.AddHeader("cache-control", "no-cache");

				// Logs the request URL here and the raw body after success, so the body can be
				// inspected when deserialization fails.
				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call to this endpoint: " + GetRunningOnlineSubscriptionEndpoint() + "public/?type=get_min_build_number");

				var restResult = client.Execute(request);
				if (!restResult.IsSuccessful)
				{
					throw FormatServerError(restResult);
				}

				DebugModeHelper.ShowDebugMessage("[DEBUG]: API call result: " + restResult.Content);

				// The body must be a JSON integer such as 42, or deserialization throws.
				return JsonConvert.DeserializeObject<int>(restResult.Content);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Builds the message from the response body followed by ". ", then the transport error
		/// message, and skips blank parts. For example, a body "Bad user" with no transport error
		/// gives "Bad user. ", and with neither part the message is empty.
		/// </summary>
		private static Exception FormatServerError(IRestResponse restResult)
		{
			string errorDescription = "";
			if (!string.IsNullOrWhiteSpace(restResult.Content))
			{
				errorDescription += restResult.Content + ". ";
			}
			if (restResult.ErrorException != null)
			{
				if (!string.IsNullOrWhiteSpace(restResult.ErrorException.Message))
				{
					errorDescription += restResult.ErrorException.Message;
				}
			}
			return new Exception(errorDescription);
		}
	} // End Wrapper for Email Parser public endpoints.
}
