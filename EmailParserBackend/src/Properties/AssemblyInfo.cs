using System.Reflection;
using System.Runtime.Serialization;

// 5.3: the settings format that needs none of the older-format upgrades (Settings.LoadSettingsFromXml).
[assembly: AssemblyVersion("5.3.0.0")]
[assembly: AssemblyTitle("EmailParser")]

// The UI's model meets these classes on the wire under the EmailParserBackend.Model contract namespaces.
[assembly: ContractNamespace("http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", ClrNamespace = "EmailParserBackend")]
[assembly: ContractNamespace("http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", ClrNamespace = "EmailParserBackend.Static")]
[assembly: ContractNamespace("http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", ClrNamespace = "EmailParserBackend.Actions")]
[assembly: ContractNamespace("http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", ClrNamespace = "EmailParserBackend.Parsers")]
[assembly: ContractNamespace("http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Sources", ClrNamespace = "EmailParserBackend.EmailSources")]
