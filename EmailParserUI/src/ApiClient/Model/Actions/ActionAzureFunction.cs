namespace EmailParserUI.ApiClient.Model.Actions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name="ActionAzureFunction")]
    public class ActionAzureFunction : Action
    {
    }
}
