namespace EmailParserUI.ApiClient.Model.Actions {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name=
        "ActionHub")]
    [System.SerializableAttribute()]
    public class ActionHub : EmailParserUI.ApiClient.Model.Actions.Action {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.ObjectModel.ObservableCollection<int> run_after_these_itemsField;
        
        public ActionHub() {
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<int> run_after_these_items {
            get {
                return this.run_after_these_itemsField;
            }
            set {
                if ((object.ReferenceEquals(this.run_after_these_itemsField, value) != true)) {
                    this.run_after_these_itemsField = value;
                    this.RaisePropertyChanged("run_after_these_items");
                }
            }
        }
    }
}
