namespace EmailParserUI.Backend {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Parsers", Name="Field")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldStartsWithContinuesUntil))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldAttachmentReader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldScript))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldFilteringAndReplacing))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldHTMLTag))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldRegExp))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldEmpty))]
    public class Field : EmailParserUI.Backend.Item {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int belongs_to_the_parser_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool convert_html_to_plain_textField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string get_field_fromField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool has_multiple_valuesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ignore_caseField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool remove_empty_linesField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool remove_line_breaks_from_inputField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string test_input_textField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool trim_outputField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int belongs_to_the_parser_id {
            get {
                return this.belongs_to_the_parser_idField;
            }
            set {
                if ((this.belongs_to_the_parser_idField.Equals(value) != true)) {
                    this.belongs_to_the_parser_idField = value;
                    this.RaisePropertyChanged("belongs_to_the_parser_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool convert_html_to_plain_text {
            get {
                return this.convert_html_to_plain_textField;
            }
            set {
                if ((this.convert_html_to_plain_textField.Equals(value) != true)) {
                    this.convert_html_to_plain_textField = value;
                    this.RaisePropertyChanged("convert_html_to_plain_text");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string get_field_from {
            get {
                return this.get_field_fromField;
            }
            set {
                if ((object.ReferenceEquals(this.get_field_fromField, value) != true)) {
                    this.get_field_fromField = value;
                    this.RaisePropertyChanged("get_field_from");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool has_multiple_values {
            get {
                return this.has_multiple_valuesField;
            }
            set {
                if ((this.has_multiple_valuesField.Equals(value) != true)) {
                    this.has_multiple_valuesField = value;
                    this.RaisePropertyChanged("has_multiple_values");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ignore_case {
            get {
                return this.ignore_caseField;
            }
            set {
                if ((this.ignore_caseField.Equals(value) != true)) {
                    this.ignore_caseField = value;
                    this.RaisePropertyChanged("ignore_case");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool remove_empty_lines {
            get {
                return this.remove_empty_linesField;
            }
            set {
                if ((this.remove_empty_linesField.Equals(value) != true)) {
                    this.remove_empty_linesField = value;
                    this.RaisePropertyChanged("remove_empty_lines");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool remove_line_breaks_from_input {
            get {
                return this.remove_line_breaks_from_inputField;
            }
            set {
                if ((this.remove_line_breaks_from_inputField.Equals(value) != true)) {
                    this.remove_line_breaks_from_inputField = value;
                    this.RaisePropertyChanged("remove_line_breaks_from_input");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string test_input_text {
            get {
                return this.test_input_textField;
            }
            set {
                if ((object.ReferenceEquals(this.test_input_textField, value) != true)) {
                    this.test_input_textField = value;
                    this.RaisePropertyChanged("test_input_text");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool trim_output {
            get {
                return this.trim_outputField;
            }
            set {
                if ((this.trim_outputField.Equals(value) != true)) {
                    this.trim_outputField = value;
                    this.RaisePropertyChanged("trim_output");
                }
            }
        }
    }
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Parsers", Name="Parser")]
    [System.SerializableAttribute()]
    public class Parser : EmailParserUI.Backend.Item {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int applied_to_emails_from_emailsource_or_filter_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool contains_multiple_field_valuesField;

        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool convert_result_to_plain_textField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.ObjectModel.ObservableCollection<EmailParserUI.Backend.Field> fieldsField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int applied_to_emails_from_emailsource_or_filter_id {
            get {
                return this.applied_to_emails_from_emailsource_or_filter_idField;
            }
            set {
                if ((this.applied_to_emails_from_emailsource_or_filter_idField.Equals(value) != true)) {
                    this.applied_to_emails_from_emailsource_or_filter_idField = value;
                    this.RaisePropertyChanged("applied_to_emails_from_emailsource_or_filter_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool contains_multiple_field_values {
            get {
                return this.contains_multiple_field_valuesField;
            }
            set {
                if ((this.contains_multiple_field_valuesField.Equals(value) != true)) {
                    this.contains_multiple_field_valuesField = value;
                    this.RaisePropertyChanged("contains_multiple_field_values");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool convert_result_to_plain_text {
            get {
                return this.convert_result_to_plain_textField;
            }
            set {
                if ((this.convert_result_to_plain_textField.Equals(value) != true)) {
                    this.convert_result_to_plain_textField = value;
                    this.RaisePropertyChanged("convert_result_to_plain_text");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<EmailParserUI.Backend.Field> fields {
            get {
                return this.fieldsField;
            }
            set {
                if ((object.ReferenceEquals(this.fieldsField, value) != true)) {
                    this.fieldsField = value;
                    this.RaisePropertyChanged("fields");
                }
            }
        }
    }
}
