using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "EventTuple")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class EventTuple : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private Event evField;

        [OptionalField()]
        private ulong history_idField;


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
        public Event ev
        {
            get
            {
                return this.evField;
            }
            set
            {
                if (!object.ReferenceEquals(this.evField, value))
                {
                    this.evField = value;
                    this.RaisePropertyChanged("ev");
                }
            }
        }

        [DataMember]
        public ulong history_id
        {
            get
            {
                return this.history_idField;
            }
            set
            {
                if (!this.history_idField.Equals(value))
                {
                    this.history_idField = value;
                    this.RaisePropertyChanged("history_id");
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
