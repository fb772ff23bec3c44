namespace EmailParserUI.Backend
{
    using System.Runtime.Serialization;
    using System;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionInsertToGoogleSheet")]
    [System.SerializableAttribute()]
    public class ActionInsertToGoogleSheet : EmailParserUI.Backend.Action {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Collections.ObjectModel.ObservableCollection<string> columnsField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string email_addressField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string google_drive_file_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string google_drive_file_nameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string sheet_nameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> columns {
            get {
                return this.columnsField;
            }
            set {
                if ((object.ReferenceEquals(this.columnsField, value) != true)) {
                    this.columnsField = value;
                    this.RaisePropertyChanged("columns");
                }
            }
        }
        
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
        public string google_drive_file_id {
            get {
                return this.google_drive_file_idField;
            }
            set {
                if ((object.ReferenceEquals(this.google_drive_file_idField, value) != true)) {
                    this.google_drive_file_idField = value;
                    this.RaisePropertyChanged("google_drive_file_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string google_drive_file_name {
            get {
                return this.google_drive_file_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.google_drive_file_nameField, value) != true)) {
                    this.google_drive_file_nameField = value;
                    this.RaisePropertyChanged("google_drive_file_name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sheet_name {
            get {
                return this.sheet_nameField;
            }
            set {
                if ((object.ReferenceEquals(this.sheet_nameField, value) != true)) {
                    this.sheet_nameField = value;
                    this.RaisePropertyChanged("sheet_name");
                }
            }
        }
    }
}
