using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading;

namespace EmailParserBackend
{
    /// <summary>
    /// The WCF service that Program hosts for the UI, one instance behind every endpoint. This part holds
    /// the state that Program's tasks share and the types that items send as events; the operations are
    /// in the other parts of the class.
    /// </summary>
    [ServiceContract]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class Service
    {
        /// <summary>Set once to end the process; stays set for every waiter.</summary>
        public ManualResetEvent exit_process_flag = new ManualResetEvent(false);

        /// <summary>Set to ask for the settings to be saved; the save task resets it.</summary>
        public ManualResetEvent settings_not_saved_flag = new ManualResetEvent(false);

        /// <summary>Held while an operation changes or saves the settings.</summary>
        public object mutex_operation_in_progress = new object();

        /// <summary>Ends the process: Main and every background task wait on this flag.</summary>
        [OperationContract]
        public void Exit()
        {
            exit_process_flag.Set();
        }

        [DataContract]
        public class Event
        {
            [DataMember] public int ep_item_id;
            [DataMember] public EventType event_type;
            [DataMember] public string event_extra_info;
        }

        [DataContract]
        public enum EventType
        {
            [EnumMember] item_status_changed,
            [EnumMember] item_is_running,
            [EnumMember] email_processing,
            [EnumMember] email_processed,
            [EnumMember] no_running_items,
            [EnumMember] email_source_queue_changed,
            [EnumMember] inbox_email_list_changed
        }

        [DataContract]
        public enum EmailSortOrder
        {
            [EnumMember] none,
            [EnumMember] by_date_ascending,
            [EnumMember] by_date_descending,
            [EnumMember] by_sender_address_ascending,
            [EnumMember] by_sender_address_descending
        }
    }
}
