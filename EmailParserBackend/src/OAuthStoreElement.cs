/*
 * Holds one account's OAuth service type, email address, access_token and refreh_token as public
 * fields.
 */
namespace EmailParserBackend {
	public class OAuthStoreElement {
		public OAuthServiceType service_type;
		public string email_address;
		public string access_token;
		public string refreh_token;

		public OAuthStoreElement() {
		}
	}
}
