using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Service.EmailSortOrder", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
    public enum EmailSortOrder : int
    {
        [EnumMember()]
        none = 0,

        [EnumMember()]
        by_date_ascending = 1,

        [EnumMember()]
        by_date_descending = 2,

        [EnumMember()]
        by_sender_address_ascending = 3,

        [EnumMember()]
        by_sender_address_descending = 4,
    }
}
