using System.Collections.Generic;
using System.Runtime.Serialization;
using EmailParserBackend.Static;

namespace EmailParserBackend
{
    /// <summary>
    /// The UI's five flat item lists: every filter of every source is one list, as is every field of
    /// every parser.
    /// </summary>
    [DataContract]
    public enum ListType
    {
        [EnumMember] sources,
        [EnumMember] filters,
        [EnumMember] parsers,
        [EnumMember] fields,
        [EnumMember] actions
    }

    [DataContract]
    public class ItemIdStatusPair
    {
        [DataMember] public int item_id;
        [DataMember] public string status;
    }

    [DataContract]
    public class MovePair
    {
        [DataMember] public int old_index;
        [DataMember] public int new_index;
    }

    [DataContract]
    public class SwapPair
    {
        [DataMember] public int first_index;
        [DataMember] public int second_index;
    }

    /// <summary>The last history ids of the output and of the events that OutputHandler holds.</summary>
    [DataContract]
    public class PairOfHistoryIds
    {
        [DataMember] public ulong events_history_id;
        [DataMember] public ulong output_history_id;
    }

    [DataContract]
    public class EventTuple
    {
        [DataMember] public ulong history_id;
        [DataMember] public Service.Event ev;
    }

    [DataContract]
    public class OutputMessage
    {
        [DataMember] public ulong history_id;
        [DataMember] public string content;
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Api")]
    public class TupleOfOutputAndEventsLists
    {
        [DataMember] public List<EventTuple> event_list;
        [DataMember] public List<OutputMessage> output_list;
    }

    [DataContract]
    public class LicenseInfo
    {
        [DataMember] public License.LicenseStatus license_status;
        [DataMember] public string licensed_to;
    }
}
