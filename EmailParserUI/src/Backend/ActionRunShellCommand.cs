namespace EmailParserUI.Backend
{
    using System.Runtime.Serialization;
    using System;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionRunShellCommand")]
    [System.SerializableAttribute()]
    public class ActionRunShellCommand : EmailParserUI.Backend.Action {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string shell_commandField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string shell_command {
            get {
                return this.shell_commandField;
            }
            set {
                if ((object.ReferenceEquals(this.shell_commandField, value) != true)) {
                    this.shell_commandField = value;
                    this.RaisePropertyChanged("shell_command");
                }
            }
        }
    }
}
