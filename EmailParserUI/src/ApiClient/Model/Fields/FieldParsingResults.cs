using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Fields
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", Name = "FieldParsingResults")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class FieldParsingResults : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private string error_messageField;

        [OptionalField()]
        private ObservableCollection<string> field_valuesField;

        [OptionalField()]
        private ResultType result_typeField;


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
        public ObservableCollection<string> field_values
        {
            get
            {
                return this.field_valuesField;
            }
            set
            {
                if (!object.ReferenceEquals(this.field_valuesField, value))
                {
                    this.field_valuesField = value;
                    this.RaisePropertyChanged("field_values");
                }
            }
        }

        [DataMember]
        public ResultType result_type
        {
            get
            {
                return this.result_typeField;
            }
            set
            {
                if (!this.result_typeField.Equals(value))
                {
                    this.result_typeField = value;
                    this.RaisePropertyChanged("result_type");
                }
            }
        }

        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [DataContract(Name = "FieldParsingResults.ResultType", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields")]
        public enum ResultType : int
        {
            [EnumMember()]
            NoMatches = 0,

            [EnumMember()]
            SingleMatch = 1,

            [EnumMember()]
            MultipleMatches = 2,

            [EnumMember()]
            Error = 3,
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
