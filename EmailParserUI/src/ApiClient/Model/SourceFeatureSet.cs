#pragma warning disable 1591

namespace EmailParserUI.ApiClient.Model {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model", Name="SourceFeatureSet")]
    [System.SerializableAttribute()]
    public class SourceFeatureSet : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool deletingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool listingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool searchingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool sortingField;

        private System.ComponentModel.PropertyChangedEventHandler propertyChangedField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool deleting {
            get {
                return this.deletingField;
            }
            set {
                if ((this.deletingField.Equals(value) != true)) {
                    this.deletingField = value;
                    this.RaisePropertyChanged("deleting");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool listing {
            get {
                return this.listingField;
            }
            set {
                if ((this.listingField.Equals(value) != true)) {
                    this.listingField = value;
                    this.RaisePropertyChanged("listing");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool searching {
            get {
                return this.searchingField;
            }
            set {
                if ((this.searchingField.Equals(value) != true)) {
                    this.searchingField = value;
                    this.RaisePropertyChanged("searching");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool sorting {
            get {
                return this.sortingField;
            }
            set {
                if ((this.sortingField.Equals(value) != true)) {
                    this.sortingField = value;
                    this.RaisePropertyChanged("sorting");
                }
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged2;
                do {
                    propertyChanged2 = propertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(propertyChanged2, value);
                    propertyChanged = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, value2, propertyChanged2);
                }
                while ((object) propertyChanged != (object)(propertyChanged2));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChangedField;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged2;
                do {
                    propertyChanged2 = propertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(propertyChanged2, value);
                    propertyChanged = System.Threading.Interlocked.CompareExchange(ref this.propertyChangedField, value2, propertyChanged2);
                }
                while ((object) propertyChanged != (object)(propertyChanged2));
            }
        }

		protected void RaisePropertyChanged(string propertyName) {
			System.ComponentModel.PropertyChangedEventHandler handler = this.propertyChangedField;
			if ((handler != null)) {
				handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
        }
    }
}


#pragma warning restore 1591
