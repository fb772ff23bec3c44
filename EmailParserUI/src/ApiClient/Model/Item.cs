using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "Item")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [KnownType(typeof(EmailParserUI.ApiClient.Model.Sources.Source))]
    [KnownType(typeof(EmailParserUI.ApiClient.Model.Filters.Filter))]
    [KnownType(typeof(EmailParserUI.ApiClient.Model.Parsers.Parser))]
    [KnownType(typeof(EmailParserUI.ApiClient.Model.Fields.Field))]
    [KnownType(typeof(EmailParserUI.ApiClient.Model.Actions.Action))]
    public class Item : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private bool enabledField;

        [OptionalField()]
        private int group_numberField;

        [OptionalField()]
        private int idField;

        [OptionalField()]
        private string nameField;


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
        public bool enabled
        {
            get
            {
                return this.enabledField;
            }
            set
            {
                if (!this.enabledField.Equals(value))
                {
                    this.enabledField = value;
                    this.RaisePropertyChanged("enabled");
                }
            }
        }

        [DataMember]
        public int group_number
        {
            get
            {
                return this.group_numberField;
            }
            set
            {
                if (!this.group_numberField.Equals(value))
                {
                    this.group_numberField = value;
                    this.RaisePropertyChanged("group_number");
                }
            }
        }

        [DataMember]
        public int id
        {
            get
            {
                return this.idField;
            }
            set
            {
                if (!this.idField.Equals(value))
                {
                    this.idField = value;
                    this.RaisePropertyChanged("id");
                }
            }
        }

        [DataMember]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                if (!object.ReferenceEquals(this.nameField, value))
                {
                    this.nameField = value;
                    this.RaisePropertyChanged("name");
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
