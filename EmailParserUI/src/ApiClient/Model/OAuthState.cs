using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "OAuthState", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
    public enum OAuthState : int
    {
        [EnumMember()]
        not_authorized = 0,

        [EnumMember()]
        waiting_from_authorization_in_browser = 1,

        [EnumMember()]
        busy_checking_authorization = 2,

        [EnumMember()]
        no_refresh_token = 3,

        [EnumMember()]
        authorized = 4,

        [EnumMember()]
        error = 5,
    }
}
