using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Actions
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "BifurcatorLeftSideType", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions")]
    public enum BifurcatorLeftSideType : int
    {
        [EnumMember()]
        Field = 0,

        [EnumMember()]
        Text = 1,
    }
}
