using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "ItemIdStatusPair")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class ItemIdStatusPair : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private int item_idField;

        [OptionalField()]
        private string statusField;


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
        public int item_id
        {
            get
            {
                return this.item_idField;
            }
            set
            {
                if (!this.item_idField.Equals(value))
                {
                    this.item_idField = value;
                    this.RaisePropertyChanged("item_id");
                }
            }
        }

        [DataMember]
        public string status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                if (!object.ReferenceEquals(this.statusField, value))
                {
                    this.statusField = value;
                    this.RaisePropertyChanged("status");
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
