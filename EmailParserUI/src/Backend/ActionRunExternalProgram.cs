namespace EmailParserUI.Backend
{
    using System.Runtime.Serialization;
    using System;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionRunExternalProgram")]
    [System.SerializableAttribute()]
    public class ActionRunExternalProgram : EmailParserUI.Backend.Action {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string parametersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string program_pathField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parameters {
            get {
                return this.parametersField;
            }
            set {
                if ((object.ReferenceEquals(this.parametersField, value) != true)) {
                    this.parametersField = value;
                    this.RaisePropertyChanged("parameters");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string program_path {
            get {
                return this.program_pathField;
            }
            set {
                if ((object.ReferenceEquals(this.program_pathField, value) != true)) {
                    this.program_pathField = value;
                    this.RaisePropertyChanged("program_path");
                }
            }
        }
    }
}
