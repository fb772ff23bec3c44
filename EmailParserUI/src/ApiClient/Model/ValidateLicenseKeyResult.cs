using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "License.LicenseCodeValidationResult", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
    public enum ValidateLicenseKeyResult : int
    {
        [EnumMember()]
        valid = 0,

        [EnumMember()]
        invalid = 1,

        [EnumMember()]
        valid_but_expired = 2,
    }
}
