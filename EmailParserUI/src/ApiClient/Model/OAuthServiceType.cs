using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "OAuthServiceType", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
    public enum OAuthServiceType : int
    {
        [EnumMember()]
        GMail = 0,

        [EnumMember()]
        GoogleSheets = 1,

        [EnumMember()]
        MicrosoftGraph = 2,

        [EnumMember()]
        Other = 3,
    }
}
