using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Fields
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "FieldHTMLTag.HTMLCaptureMethod", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields")]
    public enum HTMLCaptureMethod : int
    {
        [EnumMember()]
        CSS = 0,

        [EnumMember()]
        XPath = 1,

        [EnumMember()]
        TagProperties = 2,
    }
}
