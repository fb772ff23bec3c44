using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "PairOfHistoryIds")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class PairOfHistoryIds : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private ulong events_history_idField;

        [OptionalField()]
        private ulong output_history_idField;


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
        public ulong events_history_id
        {
            get
            {
                return this.events_history_idField;
            }
            set
            {
                if (!this.events_history_idField.Equals(value))
                {
                    this.events_history_idField = value;
                    this.RaisePropertyChanged("events_history_id");
                }
            }
        }

        [DataMember]
        public ulong output_history_id
        {
            get
            {
                return this.output_history_idField;
            }
            set
            {
                if (!this.output_history_idField.Equals(value))
                {
                    this.output_history_idField = value;
                    this.RaisePropertyChanged("output_history_id");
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
