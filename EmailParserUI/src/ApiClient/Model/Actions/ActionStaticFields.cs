namespace EmailParserUI.ApiClient.Model.Actions {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name=
        "ActionStaticFields")]
    [System.SerializableAttribute()]
    public class ActionStaticFields : EmailParserUI.ApiClient.Model.Actions.Action {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.ObjectModel.ObservableCollection<string> field_namesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.ObjectModel.ObservableCollection<string> field_valuesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool replace_existing_fieldsField;
        
        public ActionStaticFields() {
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> field_names {
            get {
                return this.field_namesField;
            }
            set {
                if ((object.ReferenceEquals(this.field_namesField, value) != true)) {
                    this.field_namesField = value;
                    this.RaisePropertyChanged("field_names");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> field_values {
            get {
                return this.field_valuesField;
            }
            set {
                if ((object.ReferenceEquals(this.field_valuesField, value) != true)) {
                    this.field_valuesField = value;
                    this.RaisePropertyChanged("field_values");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool replace_existing_fields {
            get {
                return this.replace_existing_fieldsField;
            }
            set {
                if ((this.replace_existing_fieldsField.Equals(value) != true)) {
                    this.replace_existing_fieldsField = value;
                    this.RaisePropertyChanged("replace_existing_fields");
                }
            }
        }
    }
}
