using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "MovePair")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class MovePair : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private int new_indexField;

        [OptionalField()]
        private int old_indexField;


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
        public int new_index
        {
            get
            {
                return this.new_indexField;
            }
            set
            {
                if (!this.new_indexField.Equals(value))
                {
                    this.new_indexField = value;
                    this.RaisePropertyChanged("new_index");
                }
            }
        }

        [DataMember]
        public int old_index
        {
            get
            {
                return this.old_indexField;
            }
            set
            {
                if (!this.old_indexField.Equals(value))
                {
                    this.old_indexField = value;
                    this.RaisePropertyChanged("old_index");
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
