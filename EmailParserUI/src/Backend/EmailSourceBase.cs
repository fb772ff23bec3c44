namespace EmailParserUI.Backend {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EmailSourceBase", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.EmailSources")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.EmailSourceEmpty))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.EmailSourceExchange))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.EmailSourceGmail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.EmailSourcePOP))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.EmailSourceOutlookFolder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.EmailSourceIMAP))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.EmailSourceFileSystemFolder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.EmailSourceHub))]
    public class EmailSourceBase : Item {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string email_addressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.ObjectModel.ObservableCollection<EmailFilter> email_filtersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool enabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime ignore_emails_older_thanField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ignore_emails_older_than_is_enabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool process_newer_messages_firstField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int process_up_to_n_emails_each_timeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string email_address {
            get {
                return this.email_addressField;
            }
            set {
                if ((object.ReferenceEquals(this.email_addressField, value) != true)) {
                    this.email_addressField = value;
                    this.RaisePropertyChanged("email_address");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<EmailFilter> email_filters {
            get {
                return this.email_filtersField;
            }
            set {
                if ((object.ReferenceEquals(this.email_filtersField, value) != true)) {
                    this.email_filtersField = value;
                    this.RaisePropertyChanged("email_filters");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool enabled {
            get {
                return this.enabledField;
            }
            set {
                if ((this.enabledField.Equals(value) != true)) {
                    this.enabledField = value;
                    this.RaisePropertyChanged("enabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime ignore_emails_older_than {
            get {
                return this.ignore_emails_older_thanField;
            }
            set {
                if ((this.ignore_emails_older_thanField.Equals(value) != true)) {
                    this.ignore_emails_older_thanField = value;
                    this.RaisePropertyChanged("ignore_emails_older_than");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ignore_emails_older_than_is_enabled {
            get {
                return this.ignore_emails_older_than_is_enabledField;
            }
            set {
                if ((this.ignore_emails_older_than_is_enabledField.Equals(value) != true)) {
                    this.ignore_emails_older_than_is_enabledField = value;
                    this.RaisePropertyChanged("ignore_emails_older_than_is_enabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool process_newer_messages_first {
            get {
                return this.process_newer_messages_firstField;
            }
            set {
                if ((this.process_newer_messages_firstField.Equals(value) != true)) {
                    this.process_newer_messages_firstField = value;
                    this.RaisePropertyChanged("process_newer_messages_first");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int process_up_to_n_emails_each_time {
            get {
                return this.process_up_to_n_emails_each_timeField;
            }
            set {
                if ((this.process_up_to_n_emails_each_timeField.Equals(value) != true)) {
                    this.process_up_to_n_emails_each_timeField = value;
                    this.RaisePropertyChanged("process_up_to_n_emails_each_time");
                }
            }
        }
    }
}
