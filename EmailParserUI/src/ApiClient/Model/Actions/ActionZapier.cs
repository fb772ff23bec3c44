namespace EmailParserUI.ApiClient.Model.Actions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name="ActionZapier")]
    public class ActionZapier : Action
    {
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.ObjectModel.ObservableCollection<string> fields_to_sendField;

        [System.Runtime.Serialization.OptionalField()]
        private string zapier_webhook_urlField;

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
        public string zapier_webhook_url
        {
            get
            {
                return this.zapier_webhook_urlField;
            }
            set
            {
                if ((object.ReferenceEquals(this.zapier_webhook_urlField, value) != true))
                {
                    this.zapier_webhook_urlField = value;
                    this.RaisePropertyChanged("zapier_webhook_url");
                }
            }
        }
    }
}
