using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "EmailUidsSubset")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class EmailUidsSubset : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private int total_number_of_emailsField;

        [OptionalField()]
        private ObservableCollection<string> uidsField;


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
        public int total_number_of_emails
        {
            get
            {
                return this.total_number_of_emailsField;
            }
            set
            {
                if (!this.total_number_of_emailsField.Equals(value))
                {
                    this.total_number_of_emailsField = value;
                    this.RaisePropertyChanged("total_number_of_emails");
                }
            }
        }

        [DataMember]
        public ObservableCollection<string> uids
        {
            get
            {
                return this.uidsField;
            }
            set
            {
                if (!object.ReferenceEquals(this.uidsField, value))
                {
                    this.uidsField = value;
                    this.RaisePropertyChanged("uids");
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
