using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "FieldNameList")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class FieldNameList : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private string email_and_parser_item_nameField;

        [OptionalField()]
        private ObservableCollection<string> field_listField;

        [OptionalField()]
        private int item_idField;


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
        public string email_and_parser_item_name
        {
            get
            {
                return this.email_and_parser_item_nameField;
            }
            set
            {
                if (!object.ReferenceEquals(this.email_and_parser_item_nameField, value))
                {
                    this.email_and_parser_item_nameField = value;
                    this.RaisePropertyChanged("email_and_parser_item_name");
                }
            }
        }

        [DataMember]
        public ObservableCollection<string> field_list
        {
            get
            {
                return this.field_listField;
            }
            set
            {
                if (!object.ReferenceEquals(this.field_listField, value))
                {
                    this.field_listField = value;
                    this.RaisePropertyChanged("field_list");
                }
            }
        }

        [DataMember]
        public int item_id
        {
            get
            {
                return this.item_idField;
            }
            set
            {
                if (!this.item_idField.Equals(value))
                {
                    this.item_idField = value;
                    this.RaisePropertyChanged("item_id");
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
