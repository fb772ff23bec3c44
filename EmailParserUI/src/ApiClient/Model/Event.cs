using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "Service.Event")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class Event : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private int ep_item_idField;

        [OptionalField()]
        private string event_extra_infoField;

        [OptionalField()]
        private EventType event_typeField;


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
        public int ep_item_id
        {
            get
            {
                return this.ep_item_idField;
            }
            set
            {
                if (!this.ep_item_idField.Equals(value))
                {
                    this.ep_item_idField = value;
                    this.RaisePropertyChanged("ep_item_id");
                }
            }
        }

        [DataMember]
        public string event_extra_info
        {
            get
            {
                return this.event_extra_infoField;
            }
            set
            {
                if (!object.ReferenceEquals(this.event_extra_infoField, value))
                {
                    this.event_extra_infoField = value;
                    this.RaisePropertyChanged("event_extra_info");
                }
            }
        }

        [DataMember]
        public EventType event_type
        {
            get
            {
                return this.event_typeField;
            }
            set
            {
                if (!this.event_typeField.Equals(value))
                {
                    this.event_typeField = value;
                    this.RaisePropertyChanged("event_type");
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
