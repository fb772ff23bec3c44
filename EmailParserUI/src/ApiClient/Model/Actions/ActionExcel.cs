namespace EmailParserUI.ApiClient.Model.Actions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name="ActionExcel")]
    public class ActionExcel : Action
    {
        [System.Runtime.Serialization.OptionalField()]
        private System.Collections.ObjectModel.ObservableCollection<string> columnsField;

        [System.Runtime.Serialization.OptionalField()]
        private string excel_file_pathField;

        [System.Runtime.Serialization.OptionalField()]
        private string excel_sheet_nameField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.ObservableCollection<string> columns
        {
            get
            {
                return this.columnsField;
            }
            set
            {
                if ((object.ReferenceEquals(this.columnsField, value) != true))
                {
                    this.columnsField = value;
                    this.RaisePropertyChanged("columns");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string excel_file_path
        {
            get
            {
                return this.excel_file_pathField;
            }
            set
            {
                if ((object.ReferenceEquals(this.excel_file_pathField, value) != true))
                {
                    this.excel_file_pathField = value;
                    this.RaisePropertyChanged("excel_file_path");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string excel_sheet_name
        {
            get
            {
                return this.excel_sheet_nameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.excel_sheet_nameField, value) != true))
                {
                    this.excel_sheet_nameField = value;
                    this.RaisePropertyChanged("excel_sheet_name");
                }
            }
        }
    }
}
