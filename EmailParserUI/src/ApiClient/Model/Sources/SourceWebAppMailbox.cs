namespace EmailParserUI.ApiClient.Model.Sources {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Sources", Name="SourceWebAppMailbox")]
    [System.SerializableAttribute()]
    public class SourceWebAppMailbox : EmailParserUI.ApiClient.Model.Sources.Source {
    }
}
