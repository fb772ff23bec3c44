namespace EmailParserUI.ApiClient.Model.Actions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name="ActionRunShellCommand")]
    public class ActionRunShellCommand : Action
    {
        [System.Runtime.Serialization.OptionalField()]
        private string shell_commandField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string shell_command
        {
            get
            {
                return this.shell_commandField;
            }
            set
            {
                if ((object.ReferenceEquals(this.shell_commandField, value) != true))
                {
                    this.shell_commandField = value;
                    this.RaisePropertyChanged("shell_command");
                }
            }
        }
    }
}
