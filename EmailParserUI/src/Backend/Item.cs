namespace EmailParserUI.Backend {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend", Name="Item")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionParseField))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionTXT))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailSource))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionRepeat))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionHub))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionStaticFields))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailSourceEmpty))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailSourceGmail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailSourceHub))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailSourceExchange))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailSourceIMAP))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailSourcePOP))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailSourceFileSystemFolder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionHttpRequest))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionPowerShell))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionZapier))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionRunShellCommand))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionScript))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionRunExternalProgram))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionSendEmail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionAttachmentSaver))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionEmailSaver))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionSQLAccess))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionEmailDeleter))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionEmailForward))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionMoveEmail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionAccess))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldRegExp))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldStartsWithContinuesUntil))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldEmpty))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldScript))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldFilteringAndReplacing))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldHTMLTag))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Field))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionBifurcator))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Parser))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailFilter))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionInsertToGoogleSheet))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionCSV))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionExcelOnline))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionODBC))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionMySQL))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionMsSQL))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionExcelFind))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionEmpty))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(Action))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(FieldAttachmentReader))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionExcelUpdate))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionExcelDelete))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ActionExcel))]
    public class Item : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool enabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string nameField;
        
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
        public int id {
            get {
                return this.idField;
            }
            set {
                if ((this.idField.Equals(value) != true)) {
                    this.idField = value;
                    this.RaisePropertyChanged("id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                if ((object.ReferenceEquals(this.nameField, value) != true)) {
                    this.nameField = value;
                    this.RaisePropertyChanged("name");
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
    }
}
