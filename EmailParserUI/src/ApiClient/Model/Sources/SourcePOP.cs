using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Sources
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Sources", Name = "SourcePOP")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SourcePOP : Source
    {
        [OptionalField()]
        private string passwordField;

        [OptionalField()]
        private bool secure_connectionField;

        [OptionalField()]
        private string server_addressField;

        [OptionalField()]
        private int server_portField;

        [OptionalField()]
        private bool use_default_portField;

        [OptionalField()]
        private string user_nameField;


        [DataMember]
        public string password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                if (!object.ReferenceEquals(this.passwordField, value))
                {
                    this.passwordField = value;
                    this.RaisePropertyChanged("password");
                }
            }
        }

        [DataMember]
        public bool secure_connection
        {
            get
            {
                return this.secure_connectionField;
            }
            set
            {
                if (!this.secure_connectionField.Equals(value))
                {
                    this.secure_connectionField = value;
                    this.RaisePropertyChanged("secure_connection");
                }
            }
        }

        [DataMember]
        public string server_address
        {
            get
            {
                return this.server_addressField;
            }
            set
            {
                if (!object.ReferenceEquals(this.server_addressField, value))
                {
                    this.server_addressField = value;
                    this.RaisePropertyChanged("server_address");
                }
            }
        }

        [DataMember]
        public int server_port
        {
            get
            {
                return this.server_portField;
            }
            set
            {
                if (!this.server_portField.Equals(value))
                {
                    this.server_portField = value;
                    this.RaisePropertyChanged("server_port");
                }
            }
        }

        [DataMember]
        public bool use_default_port
        {
            get
            {
                return this.use_default_portField;
            }
            set
            {
                if (!this.use_default_portField.Equals(value))
                {
                    this.use_default_portField = value;
                    this.RaisePropertyChanged("use_default_port");
                }
            }
        }

        [DataMember]
        public string user_name
        {
            get
            {
                return this.user_nameField;
            }
            set
            {
                if (!object.ReferenceEquals(this.user_nameField, value))
                {
                    this.user_nameField = value;
                    this.RaisePropertyChanged("user_name");
                }
            }
        }
    }
}
