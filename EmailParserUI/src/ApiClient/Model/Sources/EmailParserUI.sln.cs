namespace EmailParserUI.ApiClient.Model.Sources {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SourceEmpty", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Sources")]
    [System.SerializableAttribute()]
    public class SourceEmpty : EmailParserUI.ApiClient.Model.Sources.Source {
    }
}
