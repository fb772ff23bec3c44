namespace EmailParserUI.Backend
{
    using System.Runtime.Serialization;
    using System;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionSendEmail")]
    [System.SerializableAttribute()]
    public class ActionSendEmail : EmailParserUI.Backend.Action {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SMTP_passwordField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EmailParserUI.Backend.ActionSendEmail.SMTPSecurityProtocolSendEmail SMTP_securityField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SMTP_serverField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int SMTP_server_portField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool SMTP_use_default_portField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SMTP_user_nameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string attach_files_atField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string bccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string body_htmlField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string body_plain_textField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string subjectField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string toField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SMTP_password {
            get {
                return this.SMTP_passwordField;
            }
            set {
                if ((object.ReferenceEquals(this.SMTP_passwordField, value) != true)) {
                    this.SMTP_passwordField = value;
                    this.RaisePropertyChanged("SMTP_password");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EmailParserUI.Backend.ActionSendEmail.SMTPSecurityProtocolSendEmail SMTP_security {
            get {
                return this.SMTP_securityField;
            }
            set {
                if ((this.SMTP_securityField.Equals(value) != true)) {
                    this.SMTP_securityField = value;
                    this.RaisePropertyChanged("SMTP_security");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SMTP_server {
            get {
                return this.SMTP_serverField;
            }
            set {
                if ((object.ReferenceEquals(this.SMTP_serverField, value) != true)) {
                    this.SMTP_serverField = value;
                    this.RaisePropertyChanged("SMTP_server");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SMTP_server_port {
            get {
                return this.SMTP_server_portField;
            }
            set {
                if ((this.SMTP_server_portField.Equals(value) != true)) {
                    this.SMTP_server_portField = value;
                    this.RaisePropertyChanged("SMTP_server_port");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool SMTP_use_default_port {
            get {
                return this.SMTP_use_default_portField;
            }
            set {
                if ((this.SMTP_use_default_portField.Equals(value) != true)) {
                    this.SMTP_use_default_portField = value;
                    this.RaisePropertyChanged("SMTP_use_default_port");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SMTP_user_name {
            get {
                return this.SMTP_user_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.SMTP_user_nameField, value) != true)) {
                    this.SMTP_user_nameField = value;
                    this.RaisePropertyChanged("SMTP_user_name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string attach_files_at {
            get {
                return this.attach_files_atField;
            }
            set {
                if ((object.ReferenceEquals(this.attach_files_atField, value) != true)) {
                    this.attach_files_atField = value;
                    this.RaisePropertyChanged("attach_files_at");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string bcc {
            get {
                return this.bccField;
            }
            set {
                if ((object.ReferenceEquals(this.bccField, value) != true)) {
                    this.bccField = value;
                    this.RaisePropertyChanged("bcc");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string body_html {
            get {
                return this.body_htmlField;
            }
            set {
                if ((object.ReferenceEquals(this.body_htmlField, value) != true)) {
                    this.body_htmlField = value;
                    this.RaisePropertyChanged("body_html");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string body_plain_text {
            get {
                return this.body_plain_textField;
            }
            set {
                if ((object.ReferenceEquals(this.body_plain_textField, value) != true)) {
                    this.body_plain_textField = value;
                    this.RaisePropertyChanged("body_plain_text");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string cc {
            get {
                return this.ccField;
            }
            set {
                if ((object.ReferenceEquals(this.ccField, value) != true)) {
                    this.ccField = value;
                    this.RaisePropertyChanged("cc");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string from {
            get {
                return this.fromField;
            }
            set {
                if ((object.ReferenceEquals(this.fromField, value) != true)) {
                    this.fromField = value;
                    this.RaisePropertyChanged("from");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string subject {
            get {
                return this.subjectField;
            }
            set {
                if ((object.ReferenceEquals(this.subjectField, value) != true)) {
                    this.subjectField = value;
                    this.RaisePropertyChanged("subject");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string to {
            get {
                return this.toField;
            }
            set {
                if ((object.ReferenceEquals(this.toField, value) != true)) {
                    this.toField = value;
                    this.RaisePropertyChanged("to");
                }
            }
        }
        
        [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionSendEmail.SMTPSecurityProtocolSendEmail")]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        public enum SMTPSecurityProtocolSendEmail {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            None = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            SSL = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            TLS = 2,
        }
    }
}
