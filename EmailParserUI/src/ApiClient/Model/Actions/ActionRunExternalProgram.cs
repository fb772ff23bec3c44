namespace EmailParserUI.ApiClient.Model.Actions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name="ActionRunExternalProgram")]
    public class ActionRunExternalProgram : Action
    {
        [System.Runtime.Serialization.OptionalField()]
        private string parametersField;

        [System.Runtime.Serialization.OptionalField()]
        private string program_pathField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string parameters
        {
            get
            {
                return this.parametersField;
            }
            set
            {
                if ((object.ReferenceEquals(this.parametersField, value) != true))
                {
                    this.parametersField = value;
                    this.RaisePropertyChanged("parameters");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string program_path
        {
            get
            {
                return this.program_pathField;
            }
            set
            {
                if ((object.ReferenceEquals(this.program_pathField, value) != true))
                {
                    this.program_pathField = value;
                    this.RaisePropertyChanged("program_path");
                }
            }
        }
    }
}
