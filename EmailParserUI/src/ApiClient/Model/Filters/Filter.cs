using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Filters
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Filters", Name = "Filter")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class Filter : Item
    {
        [OptionalField()]
        private AdditionalFilterCondition additional_filters_conditionField;

        [OptionalField()]
        private bool apply_additional_filtersField;

        [OptionalField()]
        private bool apply_bodyField;

        [OptionalField()]
        private bool apply_ccField;

        [OptionalField()]
        private bool apply_fromField;

        [OptionalField()]
        private bool apply_script_filter_csField;

        [OptionalField()]
        private bool apply_subjectField;

        [OptionalField()]
        private bool apply_toField;

        [OptionalField()]
        private string bodyField;

        [OptionalField()]
        private string ccField;

        [OptionalField()]
        private int filters_email_from_the_email_source_idField;

        [OptionalField()]
        private string fromField;

        [OptionalField()]
        private ObservableCollection<int> ids_of_additional_filtersField;

        [OptionalField()]
        private ObservableCollection<string> script_cs_referenced_assembliesField;

        [OptionalField()]
        private string script_filter_csField;

        [OptionalField()]
        private string script_filter_jsField;

        [OptionalField()]
        private string subjectField;

        [OptionalField()]
        private string toField;


        [DataMember]
        public AdditionalFilterCondition additional_filters_condition
        {
            get
            {
                return this.additional_filters_conditionField;
            }
            set
            {
                if (!this.additional_filters_conditionField.Equals(value))
                {
                    this.additional_filters_conditionField = value;
                    this.RaisePropertyChanged("additional_filters_condition");
                }
            }
        }

        [DataMember]
        public bool apply_additional_filters
        {
            get
            {
                return this.apply_additional_filtersField;
            }
            set
            {
                if (!this.apply_additional_filtersField.Equals(value))
                {
                    this.apply_additional_filtersField = value;
                    this.RaisePropertyChanged("apply_additional_filters");
                }
            }
        }

        [DataMember]
        public bool apply_body
        {
            get
            {
                return this.apply_bodyField;
            }
            set
            {
                if (!this.apply_bodyField.Equals(value))
                {
                    this.apply_bodyField = value;
                    this.RaisePropertyChanged("apply_body");
                }
            }
        }

        [DataMember]
        public bool apply_cc
        {
            get
            {
                return this.apply_ccField;
            }
            set
            {
                if (!this.apply_ccField.Equals(value))
                {
                    this.apply_ccField = value;
                    this.RaisePropertyChanged("apply_cc");
                }
            }
        }

        [DataMember]
        public bool apply_from
        {
            get
            {
                return this.apply_fromField;
            }
            set
            {
                if (!this.apply_fromField.Equals(value))
                {
                    this.apply_fromField = value;
                    this.RaisePropertyChanged("apply_from");
                }
            }
        }

        [DataMember(Name = "apply_script_filter")]
        public bool apply_script_filter_cs
        {
            get
            {
                return this.apply_script_filter_csField;
            }
            set
            {
                if (!this.apply_script_filter_csField.Equals(value))
                {
                    this.apply_script_filter_csField = value;
                    this.RaisePropertyChanged("apply_script_filter_cs");
                }
            }
        }

        [DataMember]
        public bool apply_subject
        {
            get
            {
                return this.apply_subjectField;
            }
            set
            {
                if (!this.apply_subjectField.Equals(value))
                {
                    this.apply_subjectField = value;
                    this.RaisePropertyChanged("apply_subject");
                }
            }
        }

        [DataMember]
        public bool apply_to
        {
            get
            {
                return this.apply_toField;
            }
            set
            {
                if (!this.apply_toField.Equals(value))
                {
                    this.apply_toField = value;
                    this.RaisePropertyChanged("apply_to");
                }
            }
        }

        [DataMember]
        public string body
        {
            get
            {
                return this.bodyField;
            }
            set
            {
                if (!object.ReferenceEquals(this.bodyField, value))
                {
                    this.bodyField = value;
                    this.RaisePropertyChanged("body");
                }
            }
        }

        [DataMember]
        public string cc
        {
            get
            {
                return this.ccField;
            }
            set
            {
                if (!object.ReferenceEquals(this.ccField, value))
                {
                    this.ccField = value;
                    this.RaisePropertyChanged("cc");
                }
            }
        }

        [DataMember]
        public int filters_email_from_the_email_source_id
        {
            get
            {
                return this.filters_email_from_the_email_source_idField;
            }
            set
            {
                if (!this.filters_email_from_the_email_source_idField.Equals(value))
                {
                    this.filters_email_from_the_email_source_idField = value;
                    this.RaisePropertyChanged("filters_email_from_the_email_source_id");
                }
            }
        }

        [DataMember]
        public string from
        {
            get
            {
                return this.fromField;
            }
            set
            {
                if (!object.ReferenceEquals(this.fromField, value))
                {
                    this.fromField = value;
                    this.RaisePropertyChanged("from");
                }
            }
        }

        [DataMember]
        public ObservableCollection<int> ids_of_additional_filters
        {
            get
            {
                return this.ids_of_additional_filtersField;
            }
            set
            {
                if (!object.ReferenceEquals(this.ids_of_additional_filtersField, value))
                {
                    this.ids_of_additional_filtersField = value;
                    this.RaisePropertyChanged("ids_of_additional_filters");
                }
            }
        }

        [DataMember(Name = "script_referenced_assemblies")]
        public ObservableCollection<string> script_cs_referenced_assemblies
        {
            get
            {
                return this.script_cs_referenced_assembliesField;
            }
            set
            {
                if (!object.ReferenceEquals(this.script_cs_referenced_assembliesField, value))
                {
                    this.script_cs_referenced_assembliesField = value;
                    this.RaisePropertyChanged("script_cs_referenced_assemblies");
                }
            }
        }

        [DataMember(Name = "script_filter")]
        public string script_filter_cs
        {
            get
            {
                return this.script_filter_csField;
            }
            set
            {
                if (!object.ReferenceEquals(this.script_filter_csField, value))
                {
                    this.script_filter_csField = value;
                    this.RaisePropertyChanged("script_filter_cs");
                }
            }
        }

        [DataMember]
        public string script_filter_js
        {
            get
            {
                return this.script_filter_jsField;
            }
            set
            {
                if (!object.ReferenceEquals(this.script_filter_jsField, value))
                {
                    this.script_filter_jsField = value;
                    this.RaisePropertyChanged("script_filter_js");
                }
            }
        }

        [DataMember]
        public string subject
        {
            get
            {
                return this.subjectField;
            }
            set
            {
                if (!object.ReferenceEquals(this.subjectField, value))
                {
                    this.subjectField = value;
                    this.RaisePropertyChanged("subject");
                }
            }
        }

        [DataMember]
        public string to
        {
            get
            {
                return this.toField;
            }
            set
            {
                if (!object.ReferenceEquals(this.toField, value))
                {
                    this.toField = value;
                    this.RaisePropertyChanged("to");
                }
            }
        }

        [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
        [DataContract(Name = "EmailFilter.AdditionalFilterCondition", Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Filters")]
        public enum AdditionalFilterCondition : int
        {
            [EnumMember()]
            Must_pass_any_of_the_following_filters = 0,

            [EnumMember()]
            Must_pass_all_of_the_following_filters = 1,

            [EnumMember()]
            Must_be_blocked_by_any_of_the_following_filters = 2,

            [EnumMember()]
            Must_be_blocked_by_all_of_the_following_filters = 3,
        }
    }
}
