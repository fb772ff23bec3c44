using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "LambdaFunctionInfo")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class LambdaFunctionInfo : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private string function_arnField;

        [OptionalField()]
        private string function_nameField;


        [Browsable(false)]
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }

        [DataMember]
        public string function_arn
        {
            get
            {
                return this.function_arnField;
            }
            set
            {
                if (!object.ReferenceEquals(this.function_arnField, value))
                {
                    this.function_arnField = value;
                    this.RaisePropertyChanged("function_arn");
                }
            }
        }

        [DataMember]
        public string function_name
        {
            get
            {
                return this.function_nameField;
            }
            set
            {
                if (!object.ReferenceEquals(this.function_nameField, value))
                {
                    this.function_nameField = value;
                    this.RaisePropertyChanged("function_name");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null))
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
