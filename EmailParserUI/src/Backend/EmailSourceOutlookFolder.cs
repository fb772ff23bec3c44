namespace EmailParserUI.Backend {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="EmailSourceOutlookFolder", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.EmailSources")]
    [System.SerializableAttribute()]
    public class EmailSourceOutlookFolder : EmailSourceBase {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PST_file_pathField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string outlook_folderField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PST_file_path {
            get {
                return this.PST_file_pathField;
            }
            set {
                if ((object.ReferenceEquals(this.PST_file_pathField, value) != true)) {
                    this.PST_file_pathField = value;
                    this.RaisePropertyChanged("PST_file_path");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string outlook_folder {
            get {
                return this.outlook_folderField;
            }
            set {
                if ((object.ReferenceEquals(this.outlook_folderField, value) != true)) {
                    this.outlook_folderField = value;
                    this.RaisePropertyChanged("outlook_folder");
                }
            }
        }
    }
}
