using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "TaskResultOfOAuthState")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class TaskResultOfOAuthState : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private string error_messageField;

        [OptionalField()]
        private OAuthState resultField;

        [OptionalField()]
        private TaskStatus statusField;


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
        public string error_message
        {
            get
            {
                return this.error_messageField;
            }
            set
            {
                if (!object.ReferenceEquals(this.error_messageField, value))
                {
                    this.error_messageField = value;
                    this.RaisePropertyChanged("error_message");
                }
            }
        }

        [DataMember]
        public OAuthState result
        {
            get
            {
                return this.resultField;
            }
            set
            {
                if (!this.resultField.Equals(value))
                {
                    this.resultField = value;
                    this.RaisePropertyChanged("result");
                }
            }
        }

        [DataMember]
        public TaskStatus status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                if (!this.statusField.Equals(value))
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
