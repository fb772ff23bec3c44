using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Sources
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Sources", Name = "SourceExchange")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class SourceExchange : Source
    {
        [OptionalField()]
        private string exchange_web_service_urlField;

        [OptionalField()]
        private string inbox_folderField;

        [OptionalField()]
        private string passwordField;

        [OptionalField()]
        private bool use_default_credentialsField;

        [OptionalField()]
        private string user_nameField;


        [DataMember]
        public string exchange_web_service_url
        {
            get
            {
                return this.exchange_web_service_urlField;
            }
            set
            {
                if (!object.ReferenceEquals(this.exchange_web_service_urlField, value))
                {
                    this.exchange_web_service_urlField = value;
                    this.RaisePropertyChanged("exchange_web_service_url");
                }
            }
        }

        [DataMember]
        public string inbox_folder
        {
            get
            {
                return this.inbox_folderField;
            }
            set
            {
                if (!object.ReferenceEquals(this.inbox_folderField, value))
                {
                    this.inbox_folderField = value;
                    this.RaisePropertyChanged("inbox_folder");
                }
            }
        }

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
        public bool use_default_credentials
        {
            get
            {
                return this.use_default_credentialsField;
            }
            set
            {
                if (!this.use_default_credentialsField.Equals(value))
                {
                    this.use_default_credentialsField = value;
                    this.RaisePropertyChanged("use_default_credentials");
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
