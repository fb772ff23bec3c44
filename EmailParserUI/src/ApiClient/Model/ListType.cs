using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ListType", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
    public enum ListType : int
    {
        [EnumMember()]
        sources = 0,

        [EnumMember()]
        filters = 1,

        [EnumMember()]
        parsers = 2,

        [EnumMember()]
        fields = 3,

        [EnumMember()]
        actions = 4,
    }
}
