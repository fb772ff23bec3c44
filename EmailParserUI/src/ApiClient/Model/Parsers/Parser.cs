namespace EmailParserUI.ApiClient.Model.Parsers {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Parser", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Parsers")]
    [System.SerializableAttribute()]
    public class Parser : Item {
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int applied_to_emails_from_emailsource_or_filter_idField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool contains_multiple_field_valuesField;
        
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool convert_result_to_plain_textField;
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
    }
}
