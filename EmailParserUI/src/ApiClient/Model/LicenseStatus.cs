using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "License.LicenseStatus", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
    public enum LicenseStatus : int
    {
        [EnumMember()]
        evaluation = 0,

        [EnumMember(Value = "expired")]
        license_expired = 1,

        [EnumMember(Value = "registered")]
        licensed = 2,
    }
}
