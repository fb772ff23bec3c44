using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "FieldValueList")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class FieldValueList : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private System.Collections.Generic.Dictionary<string, int> field_origin_item_dicField;

        [OptionalField()]
        private System.Collections.Generic.Dictionary<string, ObservableCollection<string>> internal_dictField;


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
        public System.Collections.Generic.Dictionary<string, int> field_origin_item_dic
        {
            get
            {
                return this.field_origin_item_dicField;
            }
            set
            {
                if (!object.ReferenceEquals(this.field_origin_item_dicField, value))
                {
                    this.field_origin_item_dicField = value;
                    this.RaisePropertyChanged("field_origin_item_dic");
                }
            }
        }

        [DataMember]
        public System.Collections.Generic.Dictionary<string, ObservableCollection<string>> internal_dict
        {
            get
            {
                return this.internal_dictField;
            }
            set
            {
                if (!object.ReferenceEquals(this.internal_dictField, value))
                {
                    this.internal_dictField = value;
                    this.RaisePropertyChanged("internal_dict");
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
