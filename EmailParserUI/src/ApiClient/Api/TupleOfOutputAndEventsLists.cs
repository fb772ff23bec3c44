using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Api
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Api", Name = "TupleOfOutputAndEventsLists")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class TupleOfOutputAndEventsLists : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private ObservableCollection<EmailParserUI.ApiClient.Model.EventTuple> event_listField;

        [OptionalField()]
        private ObservableCollection<EmailParserUI.ApiClient.Model.OutputMessage> output_listField;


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
        public ObservableCollection<EmailParserUI.ApiClient.Model.EventTuple> event_list
        {
            get
            {
                return this.event_listField;
            }
            set
            {
                if (!object.ReferenceEquals(this.event_listField, value))
                {
                    this.event_listField = value;
                    this.RaisePropertyChanged("event_list");
                }
            }
        }

        [DataMember]
        public ObservableCollection<EmailParserUI.ApiClient.Model.OutputMessage> output_list
        {
            get
            {
                return this.output_listField;
            }
            set
            {
                if (!object.ReferenceEquals(this.output_listField, value))
                {
                    this.output_listField = value;
                    this.RaisePropertyChanged("output_list");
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
