using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "BriefEmail")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class BriefEmail : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private int email_source_idField;

        [OptionalField()]
        private string fromField;

        [OptionalField()]
        private bool is_processedField;

        [OptionalField()]
        private System.DateTime sent_date_timeField;

        [OptionalField()]
        private string subjectField;

        [OptionalField()]
        private string toField;

        [OptionalField()]
        private string uidField;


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
        public int email_source_id
        {
            get
            {
                return this.email_source_idField;
            }
            set
            {
                if (!this.email_source_idField.Equals(value))
                {
                    this.email_source_idField = value;
                    this.RaisePropertyChanged("email_source_id");
                }
            }
        }

        [DataMember]
        public string from
        {
            get
            {
                return this.fromField;
            }
            set
            {
                if (!object.ReferenceEquals(this.fromField, value))
                {
                    this.fromField = value;
                    this.RaisePropertyChanged("from");
                }
            }
        }

        [DataMember]
        public bool is_processed
        {
            get
            {
                return this.is_processedField;
            }
            set
            {
                if (!this.is_processedField.Equals(value))
                {
                    this.is_processedField = value;
                    this.RaisePropertyChanged("is_processed");
                }
            }
        }

        [DataMember]
        public System.DateTime sent_date_time
        {
            get
            {
                return this.sent_date_timeField;
            }
            set
            {
                if (!this.sent_date_timeField.Equals(value))
                {
                    this.sent_date_timeField = value;
                    this.RaisePropertyChanged("sent_date_time");
                }
            }
        }

        [DataMember]
        public string subject
        {
            get
            {
                return this.subjectField;
            }
            set
            {
                if (!object.ReferenceEquals(this.subjectField, value))
                {
                    this.subjectField = value;
                    this.RaisePropertyChanged("subject");
                }
            }
        }

        [DataMember]
        public string to
        {
            get
            {
                return this.toField;
            }
            set
            {
                if (!object.ReferenceEquals(this.toField, value))
                {
                    this.toField = value;
                    this.RaisePropertyChanged("to");
                }
            }
        }

        [DataMember]
        public string uid
        {
            get
            {
                return this.uidField;
            }
            set
            {
                if (!object.ReferenceEquals(this.uidField, value))
                {
                    this.uidField = value;
                    this.RaisePropertyChanged("uid");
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
