using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "LicenseInfo")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class LicenseInfo : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private LicenseStatus license_statusField;

        [OptionalField()]
        private string licensed_toField;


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
        public LicenseStatus license_status
        {
            get
            {
                return this.license_statusField;
            }
            set
            {
                if (!this.license_statusField.Equals(value))
                {
                    this.license_statusField = value;
                    this.RaisePropertyChanged("license_status");
                }
            }
        }

        [DataMember]
        public string licensed_to
        {
            get
            {
                return this.licensed_toField;
            }
            set
            {
                if (!object.ReferenceEquals(this.licensed_toField, value))
                {
                    this.licensed_toField = value;
                    this.RaisePropertyChanged("licensed_to");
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
