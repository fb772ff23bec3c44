namespace EmailParserUI.ApiClient.Model.Actions {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name=
        "ActionEmailSaver")]
    [System.SerializableAttribute()]
    public class ActionEmailSaver : EmailParserUI.ApiClient.Model.Actions.Action {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EmailParserUI.ApiClient.Model.Actions.ActionEmailSaver.EmailFormat save_as_formatField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string save_emails_toField;
        
        public ActionEmailSaver() {
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EmailParserUI.ApiClient.Model.Actions.ActionEmailSaver.EmailFormat save_as_format {
            get {
                return this.save_as_formatField;
            }
            set {
                if ((this.save_as_formatField.Equals(value) != true)) {
                    this.save_as_formatField = value;
                    this.RaisePropertyChanged("save_as_format");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string save_emails_to {
            get {
                return this.save_emails_toField;
            }
            set {
                if ((object.ReferenceEquals(this.save_emails_toField, value) != true)) {
                    this.save_emails_toField = value;
                    this.RaisePropertyChanged("save_emails_to");
                }
            }
        }
        
        [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name=
            "ActionEmailSaver.EmailFormat")]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        public enum EmailFormat {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            EML = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            MSG = 1,
        }
    }
}
