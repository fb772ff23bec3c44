namespace EmailParserUI.Backend {
    using System.Runtime.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend", Name="EmailHistoryWindowParameters")]
    [System.SerializableAttribute()]
    public class EmailHistoryWindowParameters : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double contents_column_sizeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SortOrder contents_sort_orderField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool during_activatedField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int email_source_idField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime lower_limitField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double received_at_column_sizeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SortOrder received_at_sort_orderField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private double sender_address_column_sizeField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private SortOrder sender_address_sort_orderField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private TimePeriod time_periodField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime upper_limitField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool where_activatedField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private WhereCondition where_conditionField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string where_condition_textField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double contents_column_size {
            get {
                return this.contents_column_sizeField;
            }
            set {
                if ((this.contents_column_sizeField.Equals(value) != true)) {
                    this.contents_column_sizeField = value;
                    this.RaisePropertyChanged("contents_column_size");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SortOrder contents_sort_order {
            get {
                return this.contents_sort_orderField;
            }
            set {
                if ((this.contents_sort_orderField.Equals(value) != true)) {
                    this.contents_sort_orderField = value;
                    this.RaisePropertyChanged("contents_sort_order");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool during_activated {
            get {
                return this.during_activatedField;
            }
            set {
                if ((this.during_activatedField.Equals(value) != true)) {
                    this.during_activatedField = value;
                    this.RaisePropertyChanged("during_activated");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int email_source_id {
            get {
                return this.email_source_idField;
            }
            set {
                if ((this.email_source_idField.Equals(value) != true)) {
                    this.email_source_idField = value;
                    this.RaisePropertyChanged("email_source_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime lower_limit {
            get {
                return this.lower_limitField;
            }
            set {
                if ((this.lower_limitField.Equals(value) != true)) {
                    this.lower_limitField = value;
                    this.RaisePropertyChanged("lower_limit");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double received_at_column_size {
            get {
                return this.received_at_column_sizeField;
            }
            set {
                if ((this.received_at_column_sizeField.Equals(value) != true)) {
                    this.received_at_column_sizeField = value;
                    this.RaisePropertyChanged("received_at_column_size");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SortOrder received_at_sort_order {
            get {
                return this.received_at_sort_orderField;
            }
            set {
                if ((this.received_at_sort_orderField.Equals(value) != true)) {
                    this.received_at_sort_orderField = value;
                    this.RaisePropertyChanged("received_at_sort_order");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double sender_address_column_size {
            get {
                return this.sender_address_column_sizeField;
            }
            set {
                if ((this.sender_address_column_sizeField.Equals(value) != true)) {
                    this.sender_address_column_sizeField = value;
                    this.RaisePropertyChanged("sender_address_column_size");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SortOrder sender_address_sort_order {
            get {
                return this.sender_address_sort_orderField;
            }
            set {
                if ((this.sender_address_sort_orderField.Equals(value) != true)) {
                    this.sender_address_sort_orderField = value;
                    this.RaisePropertyChanged("sender_address_sort_order");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public TimePeriod time_period {
            get {
                return this.time_periodField;
            }
            set {
                if ((this.time_periodField.Equals(value) != true)) {
                    this.time_periodField = value;
                    this.RaisePropertyChanged("time_period");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime upper_limit {
            get {
                return this.upper_limitField;
            }
            set {
                if ((this.upper_limitField.Equals(value) != true)) {
                    this.upper_limitField = value;
                    this.RaisePropertyChanged("upper_limit");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool where_activated {
            get {
                return this.where_activatedField;
            }
            set {
                if ((this.where_activatedField.Equals(value) != true)) {
                    this.where_activatedField = value;
                    this.RaisePropertyChanged("where_activated");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WhereCondition where_condition {
            get {
                return this.where_conditionField;
            }
            set {
                if ((this.where_conditionField.Equals(value) != true)) {
                    this.where_conditionField = value;
                    this.RaisePropertyChanged("where_condition");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string where_condition_text {
            get {
                return this.where_condition_textField;
            }
            set {
                if ((object.ReferenceEquals(this.where_condition_textField, value) != true)) {
                    this.where_condition_textField = value;
                    this.RaisePropertyChanged("where_condition_text");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        [System.Runtime.Serialization.DataContractAttribute(Name="EmailHistoryWindowParameters.SortOrder", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend")]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        public enum SortOrder : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            None = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Ascending = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Descending = 2,
        }
        
        [System.Runtime.Serialization.DataContractAttribute(Name="EmailHistoryWindowParameters.TimePeriod", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend")]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        public enum TimePeriod : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            None = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Today = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Last7Days = 2,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Last30Days = 3,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Between = 4,
        }
        
        [System.Runtime.Serialization.DataContractAttribute(Name="EmailHistoryWindowParameters.WhereCondition", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend")]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        public enum WhereCondition : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            None = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            SenderAddressContains = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            SubjectContains = 2,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            EmailBodyContains = 3,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            EmailBodyHTMLContains = 4,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            ProcessingResultContains = 5,
        }
    }
}
