namespace EmailParserUI.ApiClient.Model.Actions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name="ActionPowerShell")]
    public class ActionPowerShell : Action
    {
        [System.Runtime.Serialization.OptionalField()]
        private string script_contentField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string script_content
        {
            get
            {
                return this.script_contentField;
            }
            set
            {
                if ((object.ReferenceEquals(this.script_contentField, value) != true))
                {
                    this.script_contentField = value;
                    this.RaisePropertyChanged("script_content");
                }
            }
        }
    }
}
