namespace EmailParserUI.Backend
{
    using System.Runtime.Serialization;
    using System;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionPowerShell")]
    [System.SerializableAttribute()]
    public class ActionPowerShell : EmailParserUI.Backend.Action {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string script_contentField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string script_content {
            get {
                return this.script_contentField;
            }
            set {
                if ((object.ReferenceEquals(this.script_contentField, value) != true)) {
                    this.script_contentField = value;
                    this.RaisePropertyChanged("script_content");
                }
            }
        }
    }
}
