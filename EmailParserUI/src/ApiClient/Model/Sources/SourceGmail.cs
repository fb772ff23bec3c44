using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Sources
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Sources", Name = "SourceGmail")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SourceGmail : Source
    {
        [OptionalField()]
        private string labelField;


        [DataMember]
        public string label
        {
            get
            {
                return this.labelField;
            }
            set
            {
                if (!object.ReferenceEquals(this.labelField, value))
                {
                    this.labelField = value;
                    this.RaisePropertyChanged("label");
                }
            }
        }
    }
}
