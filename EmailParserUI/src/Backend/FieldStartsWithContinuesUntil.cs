namespace EmailParserUI.Backend {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Parsers", Name="FieldStartsWithContinuesUntil")]
    [System.SerializableAttribute()]
    public class FieldStartsWithContinuesUntil : EmailParserUI.Backend.Field {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool convert_field_value_from_HTML_to_plain_textField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int end_char_posField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string end_delimiterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EmailParserUI.Backend.FieldStartsWithContinuesUntil.DelimiterType end_delimiter_typeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int end_line_posField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool include_delimiters_in_resultField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int start_char_posField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string start_delimiterField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private EmailParserUI.Backend.FieldStartsWithContinuesUntil.DelimiterType start_delimiter_typeField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int start_line_posField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool this_field_may_appear_multiple_times_in_the_same_emailField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool convert_field_value_from_HTML_to_plain_text {
            get {
                return this.convert_field_value_from_HTML_to_plain_textField;
            }
            set {
                if ((this.convert_field_value_from_HTML_to_plain_textField.Equals(value) != true)) {
                    this.convert_field_value_from_HTML_to_plain_textField = value;
                    this.RaisePropertyChanged("convert_field_value_from_HTML_to_plain_text");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int end_char_pos {
            get {
                return this.end_char_posField;
            }
            set {
                if ((this.end_char_posField.Equals(value) != true)) {
                    this.end_char_posField = value;
                    this.RaisePropertyChanged("end_char_pos");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string end_delimiter {
            get {
                return this.end_delimiterField;
            }
            set {
                if ((object.ReferenceEquals(this.end_delimiterField, value) != true)) {
                    this.end_delimiterField = value;
                    this.RaisePropertyChanged("end_delimiter");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EmailParserUI.Backend.FieldStartsWithContinuesUntil.DelimiterType end_delimiter_type {
            get {
                return this.end_delimiter_typeField;
            }
            set {
                if ((this.end_delimiter_typeField.Equals(value) != true)) {
                    this.end_delimiter_typeField = value;
                    this.RaisePropertyChanged("end_delimiter_type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int end_line_pos {
            get {
                return this.end_line_posField;
            }
            set {
                if ((this.end_line_posField.Equals(value) != true)) {
                    this.end_line_posField = value;
                    this.RaisePropertyChanged("end_line_pos");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool include_delimiters_in_result {
            get {
                return this.include_delimiters_in_resultField;
            }
            set {
                if ((this.include_delimiters_in_resultField.Equals(value) != true)) {
                    this.include_delimiters_in_resultField = value;
                    this.RaisePropertyChanged("include_delimiters_in_result");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int start_char_pos {
            get {
                return this.start_char_posField;
            }
            set {
                if ((this.start_char_posField.Equals(value) != true)) {
                    this.start_char_posField = value;
                    this.RaisePropertyChanged("start_char_pos");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string start_delimiter {
            get {
                return this.start_delimiterField;
            }
            set {
                if ((object.ReferenceEquals(this.start_delimiterField, value) != true)) {
                    this.start_delimiterField = value;
                    this.RaisePropertyChanged("start_delimiter");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EmailParserUI.Backend.FieldStartsWithContinuesUntil.DelimiterType start_delimiter_type {
            get {
                return this.start_delimiter_typeField;
            }
            set {
                if ((this.start_delimiter_typeField.Equals(value) != true)) {
                    this.start_delimiter_typeField = value;
                    this.RaisePropertyChanged("start_delimiter_type");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int start_line_pos {
            get {
                return this.start_line_posField;
            }
            set {
                if ((this.start_line_posField.Equals(value) != true)) {
                    this.start_line_posField = value;
                    this.RaisePropertyChanged("start_line_pos");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool this_field_may_appear_multiple_times_in_the_same_email {
            get {
                return this.this_field_may_appear_multiple_times_in_the_same_emailField;
            }
            set {
                if ((this.this_field_may_appear_multiple_times_in_the_same_emailField.Equals(value) != true)) {
                    this.this_field_may_appear_multiple_times_in_the_same_emailField = value;
                    this.RaisePropertyChanged("this_field_may_appear_multiple_times_in_the_same_email");
                }
            }
        }
        
        [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Parsers", Name="FieldStartsWithContinuesUntil.DelimiterType")]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        public enum DelimiterType : int {
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            regular_expression = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            wildcard_expression = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            text = 2,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            any_of_these_chars = 3,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            end_of_line = 4,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            end_of_text = 5,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            none = 6,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            bydefault = 7,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            specific_position = 8,
        }
    }
}
