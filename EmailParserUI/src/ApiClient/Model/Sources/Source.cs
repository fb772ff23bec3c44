namespace EmailParserUI.ApiClient.Model.Sources {
    using System.Runtime.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Source", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Sources")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.ApiClient.Model.Sources.SourceGmail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.ApiClient.Model.Sources.SourceFileSystemFolder))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.ApiClient.Model.Sources.SourceWebAppMailbox))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.ApiClient.Model.Sources.SourceExchange))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.ApiClient.Model.Sources.SourceOffice365))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.ApiClient.Model.Sources.SourcePOP))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.ApiClient.Model.Sources.SourceEmpty))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.ApiClient.Model.Sources.SourceIMAP))]
    public class Source : Item {
    }
}
