using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Actions
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name = "ActionEmpty")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class ActionEmpty : Action
    {

    }
}
