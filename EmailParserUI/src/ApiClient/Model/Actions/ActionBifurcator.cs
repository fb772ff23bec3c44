namespace EmailParserUI.ApiClient.Model.Actions {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name=
        "ActionBifurcator")]
    [System.SerializableAttribute()]
    public class ActionBifurcator : EmailParserUI.ApiClient.Model.Actions.Action {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EmailParserUI.ApiClient.Model.Actions.BifurcatorCondition conditionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string left_sideField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EmailParserUI.ApiClient.Model.Actions.BifurcatorLeftSideType left_side_typeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string right_sideField;
        
        public ActionBifurcator() {
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EmailParserUI.ApiClient.Model.Actions.BifurcatorCondition condition {
            get {
                return this.conditionField;
            }
            set {
                if ((this.conditionField.Equals(value) != true)) {
                    this.conditionField = value;
                    this.RaisePropertyChanged("condition");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string left_side {
            get {
                return this.left_sideField;
            }
            set {
                if ((object.ReferenceEquals(this.left_sideField, value) != true)) {
                    this.left_sideField = value;
                    this.RaisePropertyChanged("left_side");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EmailParserUI.ApiClient.Model.Actions.BifurcatorLeftSideType left_side_type {
            get {
                return this.left_side_typeField;
            }
            set {
                if ((this.left_side_typeField.Equals(value) != true)) {
                    this.left_side_typeField = value;
                    this.RaisePropertyChanged("left_side_type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string right_side {
            get {
                return this.right_sideField;
            }
            set {
                if ((object.ReferenceEquals(this.right_sideField, value) != true)) {
                    this.right_sideField = value;
                    this.RaisePropertyChanged("right_side");
                }
            }
        }
    }
}
