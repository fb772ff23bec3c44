namespace EmailParserUI.ApiClient.Model.Actions {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name=
        "ActionMoveEmail")]
    [System.SerializableAttribute()]
    public class ActionMoveEmail : EmailParserUI.ApiClient.Model.Actions.Action {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string destination_folderField;
        
        public ActionMoveEmail() {
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string destination_folder {
            get {
                return this.destination_folderField;
            }
            set {
                if ((object.ReferenceEquals(this.destination_folderField, value) != true)) {
                    this.destination_folderField = value;
                    this.RaisePropertyChanged("destination_folder");
                }
            }
        }
    }
}
