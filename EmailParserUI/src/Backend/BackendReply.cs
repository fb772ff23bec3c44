/*
 * Defines the data contracts exchanged with a local parsing service: the envelope every reply
 * arrives in, plus the settings object for an action that reads one row from a spreadsheet. The
 * envelope holds an integer error code, a message and, in most variants, a typed reply payload.
 * Each reply class repeats the same pattern on its own: private backing fields, setters that raise
 * PropertyChanged only when the stored reference or value changes, and lock-free event accessors
 * so bindings can subscribe from any thread. ActionExcelRead takes the same setter pattern but
 * relies on ActionBase to raise its events. Warning 1591 is disabled so the build does not report
 * every public member here that lacks an XML doc comment.
 */
#pragma warning disable 1591

namespace EmailParserUI.Backend {
    using System.Runtime.Serialization;
    using System;
    
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="BackendReply", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend")]
    [global::System.SerializableAttribute()]
    public class BackendReply : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// BackendReply is the reply shape without a payload, carrying only error_code and message.
        /// The extension data holder keeps any data members the service sends that this contract
        /// does not declare, so serializing the object again returns them unchanged. It is marked
        /// NonSerialized so the [Serializable] runtime-serialization path skips it; only the data
        /// contract path round-trips that extra data.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// An int defaults to 0, so an instance built in code reports 0 until a value is assigned
        /// or deserialized.
        /// </summary>
        private int error_codeField;
        
        private string messageField;
        
        /// <summary>
        /// Delegate behind the custom PropertyChanged accessors. It is null while there are no
        /// subscribers. Delegates are immutable, so this field is only ever replaced as a whole and
        /// never changed in place.
        /// </summary>
        private global::System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        /// <summary>
        /// Required by IExtensibleDataObject. The serializer reads and writes it directly, and
        /// Browsable(false) hides it from property grids. Setting it raises no change notification.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int error_code {
            get {
                return this.error_codeField;
            }
            // IsRequired makes deserialization fail when a reply lacks the error_code element. The
            // setter compares by value: with the field at 0, assigning 0 returns silently, while
            // assigning 3 stores 3 and then raises PropertyChanged with "error_code". That name
            // must match the property name for bindings to refresh.
            set {
                if ((this.error_codeField.Equals(value) != true)) {
                    this.error_codeField = value;
                    this.RaisePropertyChanged("error_code");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string message {
            get {
                return this.messageField;
            }
            // Compares references, not text. Two distinct string instances holding the same
            // characters count as a change and raise "message". Assigning the very same instance,
            // or null over null, raises nothing.
            set {
                if ((object.ReferenceEquals(this.messageField, value) != true)) {
                    this.messageField = value;
                    this.RaisePropertyChanged("message");
                }
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            // Subscribes without a lock. It snapshots the current delegate, builds a combined
            // delegate from that snapshot, and CompareExchange installs the result only if the
            // field still holds the snapshot. If another thread replaced the field in between, the
            // loop retries from that newer delegate, so no concurrent subscription is lost.
            add {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedEvent;
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler2;
                do {
                    propertyChangedHandler2 = propertyChangedHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler3 = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Combine(propertyChangedHandler2, value)));
                    // CompareExchange returns what the field held just before the attempt. The
                    // loop condition treats equality with the snapshot as success.
                    propertyChangedHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, propertyChangedHandler3, propertyChangedHandler2);
                }
                while ((object.ReferenceEquals(propertyChangedHandler, propertyChangedHandler2) != true));
            }
            // Mirrors add but uses Delegate.Remove, which drops the last matching occurrence of
            // the handler. If the handler was never added, the result equals the snapshot, the
            // exchange writes back the same value and the loop ends after one pass. Removing the
            // only handler leaves the field null.
            remove {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedEvent;
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler2;
                do {
                    propertyChangedHandler2 = propertyChangedHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler3 = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Remove(propertyChangedHandler2, value)));
                    propertyChangedHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, propertyChangedHandler3, propertyChangedHandler2);
                }
                while ((object.ReferenceEquals(propertyChangedHandler, propertyChangedHandler2) != true));
            }
        }
        
        /// <summary>
        /// Copies the field into a local before the null check. A concurrent removal of the last
        /// handler between the check and the call then cannot cause a NullReferenceException.
        /// Handlers run synchronously on the caller's thread, in subscription order.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="BackendReplyOfTupleOfbooleanstringint5F2dSckg", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend")]
    [global::System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class BackendReplyOfTupleOfbooleanstringint5F2dSckg : object, System.Runtime.Serialization.IExtensibleDataObject, global::System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Same envelope as BackendReply plus a reply of type Tuple&lt;bool, string, int&gt;. The
        /// DataContract name spells out the element types in that order, so this class cannot stand
        /// in for the variant further down whose tuple is ordered bool, int, string. Extension data
        /// is handled exactly as in BackendReply.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int error_codeField;
        
        private string messageField;
        
        /// <summary>
        /// Tuple is immutable, so changing any element means assigning a new Tuple. The reference
        /// comparison in the setter always sees that as a change.
        /// </summary>
        private System.Tuple<bool, string, int> replyField;
        
        private global::System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int error_code {
            get {
                return this.error_codeField;
            }
            set {
                // Same value comparison as in BackendReply: assigning the stored number again
                // raises nothing.
                if ((this.error_codeField.Equals(value) != true)) {
                    this.error_codeField = value;
                    this.RaisePropertyChanged("error_code");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string message {
            get {
                return this.messageField;
            }
            set {
                if ((object.ReferenceEquals(this.messageField, value) != true)) {
                    this.messageField = value;
                    this.RaisePropertyChanged("message");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Tuple<bool, string, int> reply {
            get {
                return this.replyField;
            }
            set {
                // Required like the other members, so a reply without a reply element fails to
                // deserialize. A new tuple with identical values, for example (true, "x", 1)
                // replacing another (true, "x", 1), still raises "reply" because only references
                // are compared.
                if ((object.ReferenceEquals(this.replyField, value) != true)) {
                    this.replyField = value;
                    this.RaisePropertyChanged("reply");
                }
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            // Same compare-and-swap subscription loop as in BackendReply. Each reply object owns
            // its own handler field, so subscribers of one object never see another object's
            // changes.
            add {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedEvent;
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler2;
                do {
                    propertyChangedHandler2 = propertyChangedHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler3 = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Combine(propertyChangedHandler2, value)));
                    propertyChangedHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, propertyChangedHandler3, propertyChangedHandler2);
                }
                while ((object.ReferenceEquals(propertyChangedHandler, propertyChangedHandler2) != true));
            }
            remove {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedEvent;
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler2;
                do {
                    propertyChangedHandler2 = propertyChangedHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler3 = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Remove(propertyChangedHandler2, value)));
                    propertyChangedHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, propertyChangedHandler3, propertyChangedHandler2);
                }
                while ((object.ReferenceEquals(propertyChangedHandler, propertyChangedHandler2) != true));
            }
        }
        
        /// <summary>
        /// Copy-then-invoke, as in BackendReply. The value is already stored when this runs, so
        /// handlers read the new value through the getter.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="BackendReplyOfArrayOfItemr5a4a6Nt", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend")]
    [global::System.SerializableAttribute()]
    public class BackendReplyOfArrayOfItemr5a4a6Nt : object, System.Runtime.Serialization.IExtensibleDataObject, global::System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Envelope whose reply is a list of Item values, exposed as
        /// ObservableCollection&lt;Item&gt;. A list control bound to reply therefore updates when
        /// items are added to or removed from that collection.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int error_codeField;
        
        private string messageField;
        
        /// <summary>
        /// The getter hands out this same collection instance. Edits made by a caller change this
        /// reply's contents directly.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<Item> replyField;
        
        private global::System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int error_code {
            get {
                return this.error_codeField;
            }
            set {
                if ((this.error_codeField.Equals(value) != true)) {
                    this.error_codeField = value;
                    this.RaisePropertyChanged("error_code");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string message {
            get {
                return this.messageField;
            }
            set {
                if ((object.ReferenceEquals(this.messageField, value) != true)) {
                    this.messageField = value;
                    this.RaisePropertyChanged("message");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Collections.ObjectModel.ObservableCollection<Item> reply {
            get {
                return this.replyField;
            }
            set {
                // Notifies only when a different collection instance is assigned. Adding, removing
                // or replacing elements inside the current collection raises that collection's
                // CollectionChanged, never "reply". Assigning null over a set collection stores
                // null and raises "reply".
                if ((object.ReferenceEquals(this.replyField, value) != true)) {
                    this.replyField = value;
                    this.RaisePropertyChanged("reply");
                }
            }
        }
        
        /// <summary>
        /// Lock-free subscription, identical in logic to the loop in BackendReply.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedEvent;
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler2;
                do {
                    propertyChangedHandler2 = propertyChangedHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler3 = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Combine(propertyChangedHandler2, value)));
                    propertyChangedHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, propertyChangedHandler3, propertyChangedHandler2);
                }
                while ((object.ReferenceEquals(propertyChangedHandler, propertyChangedHandler2) != true));
            }
            // Removing a handler that was never added leaves the invocation list as it was, after
            // a single pass.
            remove {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedEvent;
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler2;
                do {
                    propertyChangedHandler2 = propertyChangedHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler3 = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Remove(propertyChangedHandler2, value)));
                    propertyChangedHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, propertyChangedHandler3, propertyChangedHandler2);
                }
                while ((object.ReferenceEquals(propertyChangedHandler, propertyChangedHandler2) != true));
            }
        }
        
        /// <summary>
        /// Copy-then-invoke. If a handler throws, later handlers do not run and the exception
        /// leaves the setter that called this, with the new value already stored.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ActionExcelRead", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions")]
    [global::System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ActionExcelRead : ActionBase {
        
        /// <summary>
        /// Settings for the spreadsheet-read action. It derives from ActionBase and calls that base
        /// class's RaisePropertyChanged, so the event itself lives in the base. OptionalField lets
        /// [Serializable] runtime deserialization accept a stream in which this field is absent,
        /// leaving it null instead of failing.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string excel_file_pathField;
        
        /// <summary>
        /// Optional in the same way as excel_file_pathField: a stream without it leaves the sheet
        /// name null.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string excel_sheet_nameField;
        
        /// <summary>
        /// Kept as text rather than a number. Nothing here parses or range-checks it, so values
        /// such as "7", "0" or "abc" are all stored and sent exactly as given.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string row_numberField;
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string excel_file_path {
            get {
                return this.excel_file_pathField;
            }
            // Unlike the reply members, these DataMembers are not required. A message that omits
            // one deserializes with the property left null. The setter compares references and
            // raises "excel_file_path" through the base class.
            set {
                if ((object.ReferenceEquals(this.excel_file_pathField, value) != true)) {
                    this.excel_file_pathField = value;
                    this.RaisePropertyChanged("excel_file_path");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string excel_sheet_name {
            get {
                return this.excel_sheet_nameField;
            }
            // Same reference check. The sheet name is not validated here, so any string, including
            // null, is stored unchanged.
            set {
                if ((object.ReferenceEquals(this.excel_sheet_nameField, value) != true)) {
                    this.excel_sheet_nameField = value;
                    this.RaisePropertyChanged("excel_sheet_name");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string row_number {
            get {
                return this.row_numberField;
            }
            // Raises "row_number" only when a different string instance is assigned. A literal "5"
            // replaced by a separately built string with the same digit still counts as a change.
            set {
                if ((object.ReferenceEquals(this.row_numberField, value) != true)) {
                    this.row_numberField = value;
                    this.RaisePropertyChanged("row_number");
                }
            }
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="BackendReplyOfItemr5a4a6Nt", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend")]
    [global::System.SerializableAttribute()]
    public class BackendReplyOfItemr5a4a6Nt : object, System.Runtime.Serialization.IExtensibleDataObject, global::System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Envelope carrying a single Item as its reply. Extension data handling and the
        /// notification pattern are the same as in BackendReply.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int error_codeField;
        
        private string messageField;
        
        /// <summary>
        /// Holds one Item reference. Changing members of the current Item does not raise "reply" on
        /// this envelope; only assigning a different Item does.
        /// </summary>
        private Item replyField;
        
        private global::System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int error_code {
            get {
                return this.error_codeField;
            }
            set {
                // Value comparison: no event fires when the incoming code equals the stored one.
                if ((this.error_codeField.Equals(value) != true)) {
                    this.error_codeField = value;
                    this.RaisePropertyChanged("error_code");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string message {
            get {
                return this.messageField;
            }
            set {
                if ((object.ReferenceEquals(this.messageField, value) != true)) {
                    this.messageField = value;
                    this.RaisePropertyChanged("message");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Item reply {
            get {
                return this.replyField;
            }
            set {
                // Required in the contract, so the reply element must be present when
                // deserializing. On an object created in code the property stays null until
                // something is assigned.
                if ((object.ReferenceEquals(this.replyField, value) != true)) {
                    this.replyField = value;
                    this.RaisePropertyChanged("reply");
                }
            }
        }
        
        /// <summary>
        /// Same lock-free add loop. A failed CompareExchange just restarts from the delegate that
        /// won.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedEvent;
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler2;
                do {
                    propertyChangedHandler2 = propertyChangedHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler3 = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Combine(propertyChangedHandler2, value)));
                    propertyChangedHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, propertyChangedHandler3, propertyChangedHandler2);
                }
                while ((object.ReferenceEquals(propertyChangedHandler, propertyChangedHandler2) != true));
            }
            remove {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedEvent;
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler2;
                do {
                    propertyChangedHandler2 = propertyChangedHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler3 = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Remove(propertyChangedHandler2, value)));
                    propertyChangedHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, propertyChangedHandler3, propertyChangedHandler2);
                }
                while ((object.ReferenceEquals(propertyChangedHandler, propertyChangedHandler2) != true));
            }
        }
        
        /// <summary>
        /// Copy-then-invoke over this object's own handler list.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="BackendReplyOfTupleOfbooleanintstring5F2dSckg", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend")]
    [global::System.SerializableAttribute()]
    public class BackendReplyOfTupleOfbooleanintstring5F2dSckg : object, System.Runtime.Serialization.IExtensibleDataObject, global::System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// Same shape as BackendReplyOfTupleOfbooleanstringint5F2dSckg, but the tuple's second and
        /// third types are swapped to int, then string. The contract names differ, so a reply
        /// serialized as one cannot be read as the other.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private int error_codeField;
        
        private string messageField;
        
        /// <summary>
        /// Read the parts as Item1 (bool), Item2 (int) and Item3 (string). Code shared with the
        /// other tuple variant must not assume Item2 has the same type there.
        /// </summary>
        private System.Tuple<bool, int, string> replyField;
        
        private global::System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int error_code {
            get {
                return this.error_codeField;
            }
            set {
                // Stores the code and notifies only when the number actually changes.
                if ((this.error_codeField.Equals(value) != true)) {
                    this.error_codeField = value;
                    this.RaisePropertyChanged("error_code");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string message {
            get {
                return this.messageField;
            }
            set {
                if ((object.ReferenceEquals(this.messageField, value) != true)) {
                    this.messageField = value;
                    this.RaisePropertyChanged("message");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Tuple<bool, int, string> reply {
            get {
                return this.replyField;
            }
            set {
                // Reference comparison. Whenever a freshly built tuple replaces the current one,
                // "reply" is raised, even if the element values match.
                if ((object.ReferenceEquals(this.replyField, value) != true)) {
                    this.replyField = value;
                    this.RaisePropertyChanged("reply");
                }
            }
        }
        
        /// <summary>
        /// Same compare-and-swap subscription as in BackendReply. Concurrent adds from several
        /// threads all end up in the invocation list.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedEvent;
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler2;
                do {
                    propertyChangedHandler2 = propertyChangedHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler3 = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Combine(propertyChangedHandler2, value)));
                    propertyChangedHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, propertyChangedHandler3, propertyChangedHandler2);
                }
                while ((object.ReferenceEquals(propertyChangedHandler, propertyChangedHandler2) != true));
            }
            // Delegate.Remove removes the last occurrence of a handler, so a handler added twice
            // needs two removals before it stops being called.
            remove {
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler = this.PropertyChangedEvent;
                global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler2;
                do {
                    propertyChangedHandler2 = propertyChangedHandler;
                    global::System.ComponentModel.PropertyChangedEventHandler propertyChangedHandler3 = ((global::System.ComponentModel.PropertyChangedEventHandler)(global::System.Delegate.Remove(propertyChangedHandler2, value)));
                    propertyChangedHandler = global::System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, propertyChangedHandler3, propertyChangedHandler2);
                }
                while ((object.ReferenceEquals(propertyChangedHandler, propertyChangedHandler2) != true));
            }
        }
        
        /// <summary>
        /// The local copy keeps the null check and the invocation on the same delegate. A handler
        /// that throws stops later handlers, and the exception reaches the setter's caller after
        /// the field was updated.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChangedEvent;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

#pragma warning restore 1591
