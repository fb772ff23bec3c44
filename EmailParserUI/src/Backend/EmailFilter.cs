namespace EmailParserUI.Backend {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.EmailSources", Name="EmailFilter")]
    [System.SerializableAttribute()]
    public class EmailFilter : EmailParserUI.Backend.Item {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EmailParserUI.Backend.EmailFilter.AdditionalFilterCondition additional_filters_conditionField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool apply_additional_filtersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool apply_bodyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool apply_ccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool apply_fromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool apply_received_afterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool apply_received_beforeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool apply_script_filterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool apply_subjectField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool apply_toField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string bodyField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ccField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool evaluate_conditions_as_regexpField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int filters_email_from_the_email_source_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string fromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.ObjectModel.ObservableCollection<int> ids_of_additional_filtersField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime received_afterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime received_beforeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string script_filterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.ObjectModel.ObservableCollection<string> script_referenced_assembliesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string subjectField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string toField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EmailParserUI.Backend.EmailFilter.AdditionalFilterCondition additional_filters_condition {
            get {
                return this.additional_filters_conditionField;
            }
            set {
                if ((this.additional_filters_conditionField.Equals(value) != true)) {
                    this.additional_filters_conditionField = value;
                    this.RaisePropertyChanged("additional_filters_condition");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool apply_additional_filters {
            get {
                return this.apply_additional_filtersField;
            }
            set {
                if ((this.apply_additional_filtersField.Equals(value) != true)) {
                    this.apply_additional_filtersField = value;
                    this.RaisePropertyChanged("apply_additional_filters");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool apply_body {
            get {
                return this.apply_bodyField;
            }
            set {
                if ((this.apply_bodyField.Equals(value) != true)) {
                    this.apply_bodyField = value;
                    this.RaisePropertyChanged("apply_body");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool apply_cc {
            get {
                return this.apply_ccField;
            }
            set {
                if ((this.apply_ccField.Equals(value) != true)) {
                    this.apply_ccField = value;
                    this.RaisePropertyChanged("apply_cc");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool apply_from {
            get {
                return this.apply_fromField;
            }
            set {
                if ((this.apply_fromField.Equals(value) != true)) {
                    this.apply_fromField = value;
                    this.RaisePropertyChanged("apply_from");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool apply_received_after {
            get {
                return this.apply_received_afterField;
            }
            set {
                if ((this.apply_received_afterField.Equals(value) != true)) {
                    this.apply_received_afterField = value;
                    this.RaisePropertyChanged("apply_received_after");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool apply_received_before {
            get {
                return this.apply_received_beforeField;
            }
            set {
                if ((this.apply_received_beforeField.Equals(value) != true)) {
                    this.apply_received_beforeField = value;
                    this.RaisePropertyChanged("apply_received_before");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool apply_script_filter {
            get {
                return this.apply_script_filterField;
            }
            set {
                if ((this.apply_script_filterField.Equals(value) != true)) {
                    this.apply_script_filterField = value;
                    this.RaisePropertyChanged("apply_script_filter");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool apply_subject {
            get {
                return this.apply_subjectField;
            }
            set {
                if ((this.apply_subjectField.Equals(value) != true)) {
                    this.apply_subjectField = value;
                    this.RaisePropertyChanged("apply_subject");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool apply_to {
            get {
                return this.apply_toField;
            }
            set {
                if ((this.apply_toField.Equals(value) != true)) {
                    this.apply_toField = value;
                    this.RaisePropertyChanged("apply_to");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string body {
            get {
                return this.bodyField;
            }
            set {
                if ((object.ReferenceEquals(this.bodyField, value) != true)) {
                    this.bodyField = value;
                    this.RaisePropertyChanged("body");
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
        public bool evaluate_conditions_as_regexp {
            get {
                return this.evaluate_conditions_as_regexpField;
            }
            set {
                if ((this.evaluate_conditions_as_regexpField.Equals(value) != true)) {
                    this.evaluate_conditions_as_regexpField = value;
                    this.RaisePropertyChanged("evaluate_conditions_as_regexp");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int filters_email_from_the_email_source_id {
            get {
                return this.filters_email_from_the_email_source_idField;
            }
            set {
                if ((this.filters_email_from_the_email_source_idField.Equals(value) != true)) {
                    this.filters_email_from_the_email_source_idField = value;
                    this.RaisePropertyChanged("filters_email_from_the_email_source_id");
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
        public System.Collections.ObjectModel.ObservableCollection<int> ids_of_additional_filters {
            get {
                return this.ids_of_additional_filtersField;
            }
            set {
                if ((object.ReferenceEquals(this.ids_of_additional_filtersField, value) != true)) {
                    this.ids_of_additional_filtersField = value;
                    this.RaisePropertyChanged("ids_of_additional_filters");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime received_after {
            get {
                return this.received_afterField;
            }
            set {
                if ((this.received_afterField.Equals(value) != true)) {
                    this.received_afterField = value;
                    this.RaisePropertyChanged("received_after");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime received_before {
            get {
                return this.received_beforeField;
            }
            set {
                if ((this.received_beforeField.Equals(value) != true)) {
                    this.received_beforeField = value;
                    this.RaisePropertyChanged("received_before");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string script_filter {
            get {
                return this.script_filterField;
            }
            set {
                if ((object.ReferenceEquals(this.script_filterField, value) != true)) {
                    this.script_filterField = value;
                    this.RaisePropertyChanged("script_filter");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> script_referenced_assemblies {
            get {
                return this.script_referenced_assembliesField;
            }
            set {
                if ((object.ReferenceEquals(this.script_referenced_assembliesField, value) != true)) {
                    this.script_referenced_assembliesField = value;
                    this.RaisePropertyChanged("script_referenced_assemblies");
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
        
        [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.EmailSources", Name="EmailFilter.AdditionalFilterCondition")]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        public enum AdditionalFilterCondition : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Must_pass_any_of_the_following_filters = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Must_pass_all_of_the_following_filters = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Must_be_blocked_by_any_of_the_following_filters = 2,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Must_be_blocked_by_all_of_the_following_filters = 3,
        }
    }
}
