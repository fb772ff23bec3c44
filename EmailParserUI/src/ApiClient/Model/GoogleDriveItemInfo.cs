using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "GoogleDriveItemInfo")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class GoogleDriveItemInfo : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private string file_idField;

        [OptionalField()]
        private string file_nameField;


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
        public string file_id
        {
            get
            {
                return this.file_idField;
            }
            set
            {
                if (!object.ReferenceEquals(this.file_idField, value))
                {
                    this.file_idField = value;
                    this.RaisePropertyChanged("file_id");
                }
            }
        }

        [DataMember]
        public string file_name
        {
            get
            {
                return this.file_nameField;
            }
            set
            {
                if (!object.ReferenceEquals(this.file_nameField, value))
                {
                    this.file_nameField = value;
                    this.RaisePropertyChanged("file_name");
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
