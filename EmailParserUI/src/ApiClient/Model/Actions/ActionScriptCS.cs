namespace EmailParserUI.ApiClient.Model.Actions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name="ActionScriptCS")]
    public class ActionScriptCS : Action
    {
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.ObjectModel.ObservableCollection<string> referenced_assembliesField;

        [System.Runtime.Serialization.OptionalField()]
        private string scriptField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> referenced_assemblies
        {
            get
            {
                return this.referenced_assembliesField;
            }
            set
            {
                if ((object.ReferenceEquals(this.referenced_assembliesField, value) != true))
                {
                    this.referenced_assembliesField = value;
                    this.RaisePropertyChanged("referenced_assemblies");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string script
        {
            get
            {
                return this.scriptField;
            }
            set
            {
                if ((object.ReferenceEquals(this.scriptField, value) != true))
                {
                    this.scriptField = value;
                    this.RaisePropertyChanged("script");
                }
            }
        }
    }
}
