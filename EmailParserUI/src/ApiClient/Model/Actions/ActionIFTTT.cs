namespace EmailParserUI.ApiClient.Model.Actions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name="ActionIFTTT")]
    public class ActionIFTTT : Action
    {
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.ObjectModel.ObservableCollection<string> fields_to_sendField;

        [System.Runtime.Serialization.OptionalField()]
        private string ifttt_event_nameField;

        [System.Runtime.Serialization.OptionalField()]
        private string ifttt_webhook_keyField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> fields_to_send
        {
            get
            {
                return this.fields_to_sendField;
            }
            set
            {
                if ((object.ReferenceEquals(this.fields_to_sendField, value) != true))
                {
                    this.fields_to_sendField = value;
                    this.RaisePropertyChanged("fields_to_send");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ifttt_event_name
        {
            get
            {
                return this.ifttt_event_nameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ifttt_event_nameField, value) != true))
                {
                    this.ifttt_event_nameField = value;
                    this.RaisePropertyChanged("ifttt_event_name");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ifttt_webhook_key
        {
            get
            {
                return this.ifttt_webhook_keyField;
            }
            set
            {
                if ((object.ReferenceEquals(this.ifttt_webhook_keyField, value) != true))
                {
                    this.ifttt_webhook_keyField = value;
                    this.RaisePropertyChanged("ifttt_webhook_key");
                }
            }
        }
    }
}
