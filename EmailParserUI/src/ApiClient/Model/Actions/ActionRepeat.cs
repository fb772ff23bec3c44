namespace EmailParserUI.ApiClient.Model.Actions {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name=
        "ActionRepeat")]
    [System.SerializableAttribute()]
    public class ActionRepeat : EmailParserUI.ApiClient.Model.Actions.Action {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.ObjectModel.ObservableCollection<string> iterate_on_these_fieldsField;
        
        public ActionRepeat() {
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> iterate_on_these_fields {
            get {
                return this.iterate_on_these_fieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.iterate_on_these_fieldsField, value) != true)) {
                    this.iterate_on_these_fieldsField = value;
                    this.RaisePropertyChanged("iterate_on_these_fields");
                }
            }
        }
    }
}
