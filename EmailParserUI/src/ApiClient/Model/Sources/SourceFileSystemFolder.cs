using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Sources
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Sources", Name = "SourceFileSystemFolder")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SourceFileSystemFolder : Source
    {
        [OptionalField()]
        private string folder_pathField;


        [DataMember]
        public string folder_path
        {
            get
            {
                return this.folder_pathField;
            }
            set
            {
                if (!object.ReferenceEquals(this.folder_pathField, value))
                {
                    this.folder_pathField = value;
                    this.RaisePropertyChanged("folder_path");
                }
            }
        }
    }
}
