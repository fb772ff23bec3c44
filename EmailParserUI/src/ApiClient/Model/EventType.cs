using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Service.EventType", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
    public enum EventType : int
    {
        [EnumMember()]
        item_status_changed = 0,

        [EnumMember()]
        item_is_running = 1,

        [EnumMember()]
        email_processing = 2,

        [EnumMember()]
        email_processed = 3,

        [EnumMember()]
        no_running_items = 4,

        [EnumMember()]
        email_source_queue_changed = 5,

        [EnumMember()]
        inbox_email_list_changed = 6,
    }
}
