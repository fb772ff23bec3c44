using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "SwapPair")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SwapPair : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private int first_indexField;

        [OptionalField()]
        private int second_indexField;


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
        public int first_index
        {
            get
            {
                return this.first_indexField;
            }
            set
            {
                if (!this.first_indexField.Equals(value))
                {
                    this.first_indexField = value;
                    this.RaisePropertyChanged("first_index");
                }
            }
        }

        [DataMember]
        public int second_index
        {
            get
            {
                return this.second_indexField;
            }
            set
            {
                if (!this.second_indexField.Equals(value))
                {
                    this.second_indexField = value;
                    this.RaisePropertyChanged("second_index");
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
