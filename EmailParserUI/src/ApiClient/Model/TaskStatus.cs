using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "TaskStatus", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model")]
    public enum TaskStatus : int
    {
        [EnumMember()]
        Queued = 0,

        [EnumMember()]
        Enqueued = 1,

        [EnumMember()]
        Running = 2,

        [EnumMember()]
        Finished = 3,

        [EnumMember()]
        Errored = 4,
    }
}
