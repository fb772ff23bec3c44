using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "Office365FolderInfo")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class Office365FolderInfo : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private string display_nameField;

        [OptionalField()]
        private string entity_idField;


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
        public string display_name
        {
            get
            {
                return this.display_nameField;
            }
            set
            {
                if (!object.ReferenceEquals(this.display_nameField, value))
                {
                    this.display_nameField = value;
                    this.RaisePropertyChanged("display_name");
                }
            }
        }

        [DataMember]
        public string entity_id
        {
            get
            {
                return this.entity_idField;
            }
            set
            {
                if (!object.ReferenceEquals(this.entity_idField, value))
                {
                    this.entity_idField = value;
                    this.RaisePropertyChanged("entity_id");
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
