using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name = "FileChunk")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class FileChunk : object, IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized()]
        private ExtensionDataObject extensionDataField;

        [OptionalField()]
        private byte[] chunk_byte_arrayField;

        [OptionalField()]
        private long total_file_sizeField;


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
        public byte[] chunk_byte_array
        {
            get
            {
                return this.chunk_byte_arrayField;
            }
            set
            {
                if (!object.ReferenceEquals(this.chunk_byte_arrayField, value))
                {
                    this.chunk_byte_arrayField = value;
                    this.RaisePropertyChanged("chunk_byte_array");
                }
            }
        }

        [DataMember]
        public long total_file_size
        {
            get
            {
                return this.total_file_sizeField;
            }
            set
            {
                if (!this.total_file_sizeField.Equals(value))
                {
                    this.total_file_sizeField = value;
                    this.RaisePropertyChanged("total_file_size");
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
