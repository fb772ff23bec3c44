using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Fields;

[Serializable]
[DebuggerStepThrough]
[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", Name = "Field")]
[KnownType(typeof(FieldScriptCS))]
[KnownType(typeof(FieldAttachmentReader))]
[KnownType(typeof(FieldStartsWithContinuesUntil))]
[KnownType(typeof(FieldRegExp))]
[KnownType(typeof(FieldFilteringAndReplacing))]
[KnownType(typeof(FieldHTMLTag))]
[KnownType(typeof(FieldScriptJS))]
[KnownType(typeof(FieldEmpty))]
public partial class Field : Item
{
    [OptionalField]
    private int belongs_to_the_parser_idField;
    [OptionalField]
    private bool convert_html_to_plain_textField;
    [OptionalField]
    private string get_field_fromField;
    [OptionalField]
    private bool has_multiple_valuesField;
    [OptionalField]
    private bool ignore_caseField;
    [OptionalField]
    private bool remove_empty_linesField;
    [OptionalField]
    private bool remove_line_breaks_from_inputField;
    [OptionalField]
    private string test_file_checksumField;
    [OptionalField]
    private string test_input_textField;
    [OptionalField]
    private bool trim_outputField;

    [DataMember]
    public int belongs_to_the_parser_id
    {
        get { return belongs_to_the_parser_idField; }
        set
        {
            if (!belongs_to_the_parser_idField.Equals(value))
            {
                belongs_to_the_parser_idField = value;
                RaisePropertyChanged(nameof(belongs_to_the_parser_id));
            }
        }
    }

    [DataMember]
    public bool convert_html_to_plain_text
    {
        get { return convert_html_to_plain_textField; }
        set
        {
            if (!convert_html_to_plain_textField.Equals(value))
            {
                convert_html_to_plain_textField = value;
                RaisePropertyChanged(nameof(convert_html_to_plain_text));
            }
        }
    }

    [DataMember]
    public string get_field_from
    {
        get { return get_field_fromField; }
        set
        {
            if (!ReferenceEquals(get_field_fromField, value))
            {
                get_field_fromField = value;
                RaisePropertyChanged(nameof(get_field_from));
            }
        }
    }

    [DataMember]
    public bool has_multiple_values
    {
        get { return has_multiple_valuesField; }
        set
        {
            if (!has_multiple_valuesField.Equals(value))
            {
                has_multiple_valuesField = value;
                RaisePropertyChanged(nameof(has_multiple_values));
            }
        }
    }

    [DataMember]
    public bool ignore_case
    {
        get { return ignore_caseField; }
        set
        {
            if (!ignore_caseField.Equals(value))
            {
                ignore_caseField = value;
                RaisePropertyChanged(nameof(ignore_case));
            }
        }
    }

    [DataMember]
    public bool remove_empty_lines
    {
        get { return remove_empty_linesField; }
        set
        {
            if (!remove_empty_linesField.Equals(value))
            {
                remove_empty_linesField = value;
                RaisePropertyChanged(nameof(remove_empty_lines));
            }
        }
    }

    [DataMember]
    public bool remove_line_breaks_from_input
    {
        get { return remove_line_breaks_from_inputField; }
        set
        {
            if (!remove_line_breaks_from_inputField.Equals(value))
            {
                remove_line_breaks_from_inputField = value;
                RaisePropertyChanged(nameof(remove_line_breaks_from_input));
            }
        }
    }

    [DataMember]
    public string test_file_checksum
    {
        get { return test_file_checksumField; }
        set
        {
            if (!ReferenceEquals(test_file_checksumField, value))
            {
                test_file_checksumField = value;
                RaisePropertyChanged(nameof(test_file_checksum));
            }
        }
    }

    [DataMember]
    public string test_input_text
    {
        get { return test_input_textField; }
        set
        {
            if (!ReferenceEquals(test_input_textField, value))
            {
                test_input_textField = value;
                RaisePropertyChanged(nameof(test_input_text));
            }
        }
    }

    [DataMember]
    public bool trim_output
    {
        get { return trim_outputField; }
        set
        {
            if (!trim_outputField.Equals(value))
            {
                trim_outputField = value;
                RaisePropertyChanged(nameof(trim_output));
            }
        }
    }
}

[Serializable]
[DebuggerStepThrough]
[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", Name = "FieldEmpty")]
public partial class FieldEmpty : Field
{
}

[Serializable]
[DebuggerStepThrough]
[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", Name = "FieldStartsWithContinuesUntil")]
public partial class FieldStartsWithContinuesUntil : Field
{
    [OptionalField]
    private bool convert_field_value_from_HTML_to_plain_textField;
    [OptionalField]
    private int end_char_posField;
    [OptionalField]
    private string end_delimiterField;
    [OptionalField]
    private DelimiterType end_delimiter_typeField;
    [OptionalField]
    private int end_line_posField;
    [OptionalField]
    private bool include_delimiters_in_resultField;
    [OptionalField]
    private int start_char_posField;
    [OptionalField]
    private string start_delimiterField;
    [OptionalField]
    private DelimiterType start_delimiter_typeField;
    [OptionalField]
    private int start_line_posField;
    [OptionalField]
    private bool this_field_may_appear_multiple_times_in_the_same_emailField;

    [DataMember]
    public bool convert_field_value_from_HTML_to_plain_text
    {
        get { return convert_field_value_from_HTML_to_plain_textField; }
        set
        {
            if (!convert_field_value_from_HTML_to_plain_textField.Equals(value))
            {
                convert_field_value_from_HTML_to_plain_textField = value;
                RaisePropertyChanged(nameof(convert_field_value_from_HTML_to_plain_text));
            }
        }
    }

    [DataMember]
    public int end_char_pos
    {
        get { return end_char_posField; }
        set
        {
            if (!end_char_posField.Equals(value))
            {
                end_char_posField = value;
                RaisePropertyChanged(nameof(end_char_pos));
            }
        }
    }

    [DataMember]
    public string end_delimiter
    {
        get { return end_delimiterField; }
        set
        {
            if (!ReferenceEquals(end_delimiterField, value))
            {
                end_delimiterField = value;
                RaisePropertyChanged(nameof(end_delimiter));
            }
        }
    }

    [DataMember]
    public DelimiterType end_delimiter_type
    {
        get { return end_delimiter_typeField; }
        set
        {
            if (!end_delimiter_typeField.Equals(value))
            {
                end_delimiter_typeField = value;
                RaisePropertyChanged(nameof(end_delimiter_type));
            }
        }
    }

    [DataMember]
    public int end_line_pos
    {
        get { return end_line_posField; }
        set
        {
            if (!end_line_posField.Equals(value))
            {
                end_line_posField = value;
                RaisePropertyChanged(nameof(end_line_pos));
            }
        }
    }

    [DataMember]
    public bool include_delimiters_in_result
    {
        get { return include_delimiters_in_resultField; }
        set
        {
            if (!include_delimiters_in_resultField.Equals(value))
            {
                include_delimiters_in_resultField = value;
                RaisePropertyChanged(nameof(include_delimiters_in_result));
            }
        }
    }

    [DataMember]
    public int start_char_pos
    {
        get { return start_char_posField; }
        set
        {
            if (!start_char_posField.Equals(value))
            {
                start_char_posField = value;
                RaisePropertyChanged(nameof(start_char_pos));
            }
        }
    }

    [DataMember]
    public string start_delimiter
    {
        get { return start_delimiterField; }
        set
        {
            if (!ReferenceEquals(start_delimiterField, value))
            {
                start_delimiterField = value;
                RaisePropertyChanged(nameof(start_delimiter));
            }
        }
    }

    [DataMember]
    public DelimiterType start_delimiter_type
    {
        get { return start_delimiter_typeField; }
        set
        {
            if (!start_delimiter_typeField.Equals(value))
            {
                start_delimiter_typeField = value;
                RaisePropertyChanged(nameof(start_delimiter_type));
            }
        }
    }

    [DataMember]
    public int start_line_pos
    {
        get { return start_line_posField; }
        set
        {
            if (!start_line_posField.Equals(value))
            {
                start_line_posField = value;
                RaisePropertyChanged(nameof(start_line_pos));
            }
        }
    }

    [DataMember]
    public bool this_field_may_appear_multiple_times_in_the_same_email
    {
        get { return this_field_may_appear_multiple_times_in_the_same_emailField; }
        set
        {
            if (!this_field_may_appear_multiple_times_in_the_same_emailField.Equals(value))
            {
                this_field_may_appear_multiple_times_in_the_same_emailField = value;
                RaisePropertyChanged(nameof(this_field_may_appear_multiple_times_in_the_same_email));
            }
        }
    }

    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", Name = "FieldStartsWithContinuesUntil.DelimiterType")]
    public enum DelimiterType : int
    {
        [EnumMember]
        regular_expression = 0,
        [EnumMember]
        wildcard_expression = 1,
        [EnumMember]
        text = 2,
        [EnumMember]
        any_of_these_chars = 3,
        [EnumMember]
        end_of_line = 4,
        [EnumMember]
        end_of_text = 5,
        [EnumMember]
        none = 6,
        [EnumMember]
        bydefault = 7,
        [EnumMember]
        specific_position = 8,
    }
}

[Serializable]
[DebuggerStepThrough]
[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", Name = "FieldRegExp")]
public partial class FieldRegExp : Field
{
    [OptionalField]
    private string expressionField;

    [DataMember]
    public string expression
    {
        get { return expressionField; }
        set
        {
            if (!ReferenceEquals(expressionField, value))
            {
                expressionField = value;
                RaisePropertyChanged(nameof(expression));
            }
        }
    }
}

[Serializable]
[DebuggerStepThrough]
[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", Name = "FieldHTMLTag")]
public partial class FieldHTMLTag : Field
{
    [OptionalField]
    private ObservableCollection<NameValueTuple> css_property_name_valuesField;
    [OptionalField]
    private string css_selectorField;
    [OptionalField]
    private HTMLCaptureMethod html_capture_methodField;
    [OptionalField]
    private bool include_tag_in_outputField;
    [OptionalField]
    private bool is_enabled_css_property_name_valuesField;
    [OptionalField]
    private bool is_enabled_tag_classField;
    [OptionalField]
    private bool is_enabled_tag_contents_regular_expressionField;
    [OptionalField]
    private bool is_enabled_tag_idField;
    [OptionalField]
    private bool is_enabled_tag_regular_expressionField;
    [OptionalField]
    private bool is_enabled_tag_typeField;
    [OptionalField]
    private bool is_enabled_tag_xpathField;
    [OptionalField]
    private string tag_classField;
    [OptionalField]
    private string tag_contents_regular_expressionField;
    [OptionalField]
    private string tag_idField;
    [OptionalField]
    private string tag_regular_expressionField;
    [OptionalField]
    private string tag_typeField;
    [OptionalField]
    private string xpathField;

    [DataMember]
    public ObservableCollection<NameValueTuple> css_property_name_values
    {
        get { return css_property_name_valuesField; }
        set
        {
            if (!ReferenceEquals(css_property_name_valuesField, value))
            {
                css_property_name_valuesField = value;
                RaisePropertyChanged(nameof(css_property_name_values));
            }
        }
    }

    [DataMember]
    public string css_selector
    {
        get { return css_selectorField; }
        set
        {
            if (!ReferenceEquals(css_selectorField, value))
            {
                css_selectorField = value;
                RaisePropertyChanged(nameof(css_selector));
            }
        }
    }

    [DataMember]
    public HTMLCaptureMethod html_capture_method
    {
        get { return html_capture_methodField; }
        set
        {
            if (!html_capture_methodField.Equals(value))
            {
                html_capture_methodField = value;
                RaisePropertyChanged(nameof(html_capture_method));
            }
        }
    }

    [DataMember]
    public bool include_tag_in_output
    {
        get { return include_tag_in_outputField; }
        set
        {
            if (!include_tag_in_outputField.Equals(value))
            {
                include_tag_in_outputField = value;
                RaisePropertyChanged(nameof(include_tag_in_output));
            }
        }
    }

    [DataMember]
    public bool is_enabled_css_property_name_values
    {
        get { return is_enabled_css_property_name_valuesField; }
        set
        {
            if (!is_enabled_css_property_name_valuesField.Equals(value))
            {
                is_enabled_css_property_name_valuesField = value;
                RaisePropertyChanged(nameof(is_enabled_css_property_name_values));
            }
        }
    }

    [DataMember]
    public bool is_enabled_tag_class
    {
        get { return is_enabled_tag_classField; }
        set
        {
            if (!is_enabled_tag_classField.Equals(value))
            {
                is_enabled_tag_classField = value;
                RaisePropertyChanged(nameof(is_enabled_tag_class));
            }
        }
    }

    [DataMember]
    public bool is_enabled_tag_contents_regular_expression
    {
        get { return is_enabled_tag_contents_regular_expressionField; }
        set
        {
            if (!is_enabled_tag_contents_regular_expressionField.Equals(value))
            {
                is_enabled_tag_contents_regular_expressionField = value;
                RaisePropertyChanged(nameof(is_enabled_tag_contents_regular_expression));
            }
        }
    }

    [DataMember]
    public bool is_enabled_tag_id
    {
        get { return is_enabled_tag_idField; }
        set
        {
            if (!is_enabled_tag_idField.Equals(value))
            {
                is_enabled_tag_idField = value;
                RaisePropertyChanged(nameof(is_enabled_tag_id));
            }
        }
    }

    [DataMember]
    public bool is_enabled_tag_regular_expression
    {
        get { return is_enabled_tag_regular_expressionField; }
        set
        {
            if (!is_enabled_tag_regular_expressionField.Equals(value))
            {
                is_enabled_tag_regular_expressionField = value;
                RaisePropertyChanged(nameof(is_enabled_tag_regular_expression));
            }
        }
    }

    [DataMember]
    public bool is_enabled_tag_type
    {
        get { return is_enabled_tag_typeField; }
        set
        {
            if (!is_enabled_tag_typeField.Equals(value))
            {
                is_enabled_tag_typeField = value;
                RaisePropertyChanged(nameof(is_enabled_tag_type));
            }
        }
    }

    [DataMember]
    public bool is_enabled_tag_xpath
    {
        get { return is_enabled_tag_xpathField; }
        set
        {
            if (!is_enabled_tag_xpathField.Equals(value))
            {
                is_enabled_tag_xpathField = value;
                RaisePropertyChanged(nameof(is_enabled_tag_xpath));
            }
        }
    }

    [DataMember]
    public string tag_class
    {
        get { return tag_classField; }
        set
        {
            if (!ReferenceEquals(tag_classField, value))
            {
                tag_classField = value;
                RaisePropertyChanged(nameof(tag_class));
            }
        }
    }

    [DataMember]
    public string tag_contents_regular_expression
    {
        get { return tag_contents_regular_expressionField; }
        set
        {
            if (!ReferenceEquals(tag_contents_regular_expressionField, value))
            {
                tag_contents_regular_expressionField = value;
                RaisePropertyChanged(nameof(tag_contents_regular_expression));
            }
        }
    }

    [DataMember]
    public string tag_id
    {
        get { return tag_idField; }
        set
        {
            if (!ReferenceEquals(tag_idField, value))
            {
                tag_idField = value;
                RaisePropertyChanged(nameof(tag_id));
            }
        }
    }

    [DataMember]
    public string tag_regular_expression
    {
        get { return tag_regular_expressionField; }
        set
        {
            if (!ReferenceEquals(tag_regular_expressionField, value))
            {
                tag_regular_expressionField = value;
                RaisePropertyChanged(nameof(tag_regular_expression));
            }
        }
    }

    [DataMember]
    public string tag_type
    {
        get { return tag_typeField; }
        set
        {
            if (!ReferenceEquals(tag_typeField, value))
            {
                tag_typeField = value;
                RaisePropertyChanged(nameof(tag_type));
            }
        }
    }

    [DataMember]
    public string xpath
    {
        get { return xpathField; }
        set
        {
            if (!ReferenceEquals(xpathField, value))
            {
                xpathField = value;
                RaisePropertyChanged(nameof(xpath));
            }
        }
    }

    [Serializable]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", Name = "FieldHTMLTag.NameValueTuple")]
    public partial class NameValueTuple : IExtensibleDataObject, INotifyPropertyChanged
    {
        [NonSerialized]
        private ExtensionDataObject extensionDataField;
        [OptionalField]
        private string nameField;
        [OptionalField]
        private string valueField;

        public ExtensionDataObject ExtensionData
        {
            get { return extensionDataField; }
            set { extensionDataField = value; }
        }

        [DataMember]
        public string name
        {
            get { return nameField; }
            set
            {
                if (!ReferenceEquals(nameField, value))
                {
                    nameField = value;
                    RaisePropertyChanged(nameof(name));
                }
            }
        }

        [DataMember]
        public string value
        {
            get { return valueField; }
            set
            {
                if (!ReferenceEquals(valueField, value))
                {
                    valueField = value;
                    RaisePropertyChanged("value");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

[Serializable]
[DebuggerStepThrough]
[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", Name = "FieldFilteringAndReplacing")]
public partial class FieldFilteringAndReplacing : Field
{
    [OptionalField]
    private bool lowercase_the_textField;
    [OptionalField]
    private bool remove_all_line_breaksField;
    [OptionalField]
    private bool remove_blank_linesField;
    [OptionalField]
    private bool replace_any_of_the_following_charactersField;
    [OptionalField]
    private string replace_any_of_the_following_characters_textField;
    [OptionalField]
    private string replace_any_of_the_following_characters_with_this_textField;
    [OptionalField]
    private bool replace_the_following_textField;
    [OptionalField]
    private string replace_the_following_text_textField;
    [OptionalField]
    private bool replace_the_following_text_text_is_wildcard_expressionField;
    [OptionalField]
    private string replace_the_following_text_with_this_textField;
    [OptionalField]
    private bool uppercase_the_textField;

    [DataMember]
    public bool lowercase_the_text
    {
        get { return lowercase_the_textField; }
        set
        {
            if (!lowercase_the_textField.Equals(value))
            {
                lowercase_the_textField = value;
                RaisePropertyChanged(nameof(lowercase_the_text));
            }
        }
    }

    [DataMember]
    public bool remove_all_line_breaks
    {
        get { return remove_all_line_breaksField; }
        set
        {
            if (!remove_all_line_breaksField.Equals(value))
            {
                remove_all_line_breaksField = value;
                RaisePropertyChanged(nameof(remove_all_line_breaks));
            }
        }
    }

    [DataMember]
    public bool remove_blank_lines
    {
        get { return remove_blank_linesField; }
        set
        {
            if (!remove_blank_linesField.Equals(value))
            {
                remove_blank_linesField = value;
                RaisePropertyChanged(nameof(remove_blank_lines));
            }
        }
    }

    [DataMember]
    public bool replace_any_of_the_following_characters
    {
        get { return replace_any_of_the_following_charactersField; }
        set
        {
            if (!replace_any_of_the_following_charactersField.Equals(value))
            {
                replace_any_of_the_following_charactersField = value;
                RaisePropertyChanged(nameof(replace_any_of_the_following_characters));
            }
        }
    }

    [DataMember]
    public string replace_any_of_the_following_characters_text
    {
        get { return replace_any_of_the_following_characters_textField; }
        set
        {
            if (!ReferenceEquals(replace_any_of_the_following_characters_textField, value))
            {
                replace_any_of_the_following_characters_textField = value;
                RaisePropertyChanged(nameof(replace_any_of_the_following_characters_text));
            }
        }
    }

    [DataMember]
    public string replace_any_of_the_following_characters_with_this_text
    {
        get { return replace_any_of_the_following_characters_with_this_textField; }
        set
        {
            if (!ReferenceEquals(replace_any_of_the_following_characters_with_this_textField, value))
            {
                replace_any_of_the_following_characters_with_this_textField = value;
                RaisePropertyChanged(nameof(replace_any_of_the_following_characters_with_this_text));
            }
        }
    }

    [DataMember]
    public bool replace_the_following_text
    {
        get { return replace_the_following_textField; }
        set
        {
            if (!replace_the_following_textField.Equals(value))
            {
                replace_the_following_textField = value;
                RaisePropertyChanged(nameof(replace_the_following_text));
            }
        }
    }

    [DataMember]
    public string replace_the_following_text_text
    {
        get { return replace_the_following_text_textField; }
        set
        {
            if (!ReferenceEquals(replace_the_following_text_textField, value))
            {
                replace_the_following_text_textField = value;
                RaisePropertyChanged(nameof(replace_the_following_text_text));
            }
        }
    }

    [DataMember]
    public bool replace_the_following_text_text_is_wildcard_expression
    {
        get { return replace_the_following_text_text_is_wildcard_expressionField; }
        set
        {
            if (!replace_the_following_text_text_is_wildcard_expressionField.Equals(value))
            {
                replace_the_following_text_text_is_wildcard_expressionField = value;
                RaisePropertyChanged(nameof(replace_the_following_text_text_is_wildcard_expression));
            }
        }
    }

    [DataMember]
    public string replace_the_following_text_with_this_text
    {
        get { return replace_the_following_text_with_this_textField; }
        set
        {
            if (!ReferenceEquals(replace_the_following_text_with_this_textField, value))
            {
                replace_the_following_text_with_this_textField = value;
                RaisePropertyChanged(nameof(replace_the_following_text_with_this_text));
            }
        }
    }

    [DataMember]
    public bool uppercase_the_text
    {
        get { return uppercase_the_textField; }
        set
        {
            if (!uppercase_the_textField.Equals(value))
            {
                uppercase_the_textField = value;
                RaisePropertyChanged(nameof(uppercase_the_text));
            }
        }
    }
}

[Serializable]
[DebuggerStepThrough]
[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", Name = "FieldScriptCS")]
public partial class FieldScriptCS : Field
{
    [OptionalField]
    private ObservableCollection<string> referenced_assembliesField;
    [OptionalField]
    private string scriptField;

    [DataMember]
    public ObservableCollection<string> referenced_assemblies
    {
        get { return referenced_assembliesField; }
        set
        {
            if (!ReferenceEquals(referenced_assembliesField, value))
            {
                referenced_assembliesField = value;
                RaisePropertyChanged(nameof(referenced_assemblies));
            }
        }
    }

    [DataMember]
    public string script
    {
        get { return scriptField; }
        set
        {
            if (!ReferenceEquals(scriptField, value))
            {
                scriptField = value;
                RaisePropertyChanged(nameof(script));
            }
        }
    }
}

[Serializable]
[DebuggerStepThrough]
[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Fields", Name = "FieldScriptJS")]
public partial class FieldScriptJS : Field
{
    [OptionalField]
    private string scriptField;

    [DataMember]
    public string script
    {
        get { return scriptField; }
        set
        {
            if (!ReferenceEquals(scriptField, value))
            {
                scriptField = value;
                RaisePropertyChanged(nameof(script));
            }
        }
    }
}
