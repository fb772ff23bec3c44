namespace EmailParserUI.ApiClient.Model.Actions
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name="ActionAwsLambda")]
    public class ActionAwsLambda : Action
    {
        [System.Runtime.Serialization.OptionalField()]
        private string aws_account_access_keyField;

        [System.Runtime.Serialization.OptionalField()]
        private string aws_account_secret_keyField;

        [System.Runtime.Serialization.OptionalField()]
        private string aws_regionField;

        [System.Runtime.Serialization.OptionalField()]
        private string function_nameField;

        [System.Runtime.Serialization.OptionalField()]
        private string js_scriptField;

        [System.Runtime.Serialization.OptionalField()]
        private bool run_js_scriptField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string aws_account_access_key
        {
            get
            {
                return this.aws_account_access_keyField;
            }
            set
            {
                if ((object.ReferenceEquals(this.aws_account_access_keyField, value) != true))
                {
                    this.aws_account_access_keyField = value;
                    this.RaisePropertyChanged("aws_account_access_key");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string aws_account_secret_key
        {
            get
            {
                return this.aws_account_secret_keyField;
            }
            set
            {
                if ((object.ReferenceEquals(this.aws_account_secret_keyField, value) != true))
                {
                    this.aws_account_secret_keyField = value;
                    this.RaisePropertyChanged("aws_account_secret_key");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string aws_region
        {
            get
            {
                return this.aws_regionField;
            }
            set
            {
                if ((object.ReferenceEquals(this.aws_regionField, value) != true))
                {
                    this.aws_regionField = value;
                    this.RaisePropertyChanged("aws_region");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string function_name
        {
            get
            {
                return this.function_nameField;
            }
            set
            {
                if ((object.ReferenceEquals(this.function_nameField, value) != true))
                {
                    this.function_nameField = value;
                    this.RaisePropertyChanged("function_name");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string js_script
        {
            get
            {
                return this.js_scriptField;
            }
            set
            {
                if ((object.ReferenceEquals(this.js_scriptField, value) != true))
                {
                    this.js_scriptField = value;
                    this.RaisePropertyChanged("js_script");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool run_js_script
        {
            get
            {
                return this.run_js_scriptField;
            }
            set
            {
                if ((this.run_js_scriptField.Equals(value) != true))
                {
                    this.run_js_scriptField = value;
                    this.RaisePropertyChanged("run_js_script");
                }
            }
        }
    }
}
