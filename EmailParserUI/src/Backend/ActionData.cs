using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using EmailParserUI.Backend;

namespace EmailParserUI.Backend
{
	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionEmailForward")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class ActionEmailForward : Action
	{
		[OptionalField]
		private string SMTP_passwordField;

		[OptionalField]
		private ActionEmailForward.SMTPSecurityProtocolForward SMTP_securityField;

		[OptionalField]
		private string SMTP_serverField;

		[OptionalField]
		private int SMTP_server_portField;

		[OptionalField]
		private bool SMTP_use_default_portField;

		[OptionalField]
		private string SMTP_user_nameField;

		[OptionalField]
		private string email_BCCField;

		[OptionalField]
		private string email_CCField;

		[OptionalField]
		private string email_FromField;

		[OptionalField]
		private string email_SubjectField;

		[OptionalField]
		private string email_ToField;

		[DataMember]
		public string SMTP_password
		{
			get
			{
				return this.SMTP_passwordField;
			}
			set
			{
				if ((object.ReferenceEquals(this.SMTP_passwordField, value) != true))
				{
					this.SMTP_passwordField = value;
					this.RaisePropertyChanged("SMTP_password");
				}
			}
		}

		[DataMember]
		public ActionEmailForward.SMTPSecurityProtocolForward SMTP_security
		{
			get
			{
				return this.SMTP_securityField;
			}
			set
			{
				if ((this.SMTP_securityField.Equals(value) != true))
				{
					this.SMTP_securityField = value;
					this.RaisePropertyChanged("SMTP_security");
				}
			}
		}

		[DataMember]
		public string SMTP_server
		{
			get
			{
				return this.SMTP_serverField;
			}
			set
			{
				if ((object.ReferenceEquals(this.SMTP_serverField, value) != true))
				{
					this.SMTP_serverField = value;
					this.RaisePropertyChanged("SMTP_server");
				}
			}
		}

		[DataMember]
		public int SMTP_server_port
		{
			get
			{
				return this.SMTP_server_portField;
			}
			set
			{
				if ((this.SMTP_server_portField.Equals(value) != true))
				{
					this.SMTP_server_portField = value;
					this.RaisePropertyChanged("SMTP_server_port");
				}
			}
		}

		[DataMember]
		public bool SMTP_use_default_port
		{
			get
			{
				return this.SMTP_use_default_portField;
			}
			set
			{
				if ((this.SMTP_use_default_portField.Equals(value) != true))
				{
					this.SMTP_use_default_portField = value;
					this.RaisePropertyChanged("SMTP_use_default_port");
				}
			}
		}

		[DataMember]
		public string SMTP_user_name
		{
			get
			{
				return this.SMTP_user_nameField;
			}
			set
			{
				if ((object.ReferenceEquals(this.SMTP_user_nameField, value) != true))
				{
					this.SMTP_user_nameField = value;
					this.RaisePropertyChanged("SMTP_user_name");
				}
			}
		}

		[DataMember]
		public string email_BCC
		{
			get
			{
				return this.email_BCCField;
			}
			set
			{
				if ((object.ReferenceEquals(this.email_BCCField, value) != true))
				{
					this.email_BCCField = value;
					this.RaisePropertyChanged("email_BCC");
				}
			}
		}

		[DataMember]
		public string email_CC
		{
			get
			{
				return this.email_CCField;
			}
			set
			{
				if ((object.ReferenceEquals(this.email_CCField, value) != true))
				{
					this.email_CCField = value;
					this.RaisePropertyChanged("email_CC");
				}
			}
		}

		[DataMember]
		public string email_From
		{
			get
			{
				return this.email_FromField;
			}
			set
			{
				if ((object.ReferenceEquals(this.email_FromField, value) != true))
				{
					this.email_FromField = value;
					this.RaisePropertyChanged("email_From");
				}
			}
		}

		[DataMember]
		public string email_Subject
		{
			get
			{
				return this.email_SubjectField;
			}
			set
			{
				if ((object.ReferenceEquals(this.email_SubjectField, value) != true))
				{
					this.email_SubjectField = value;
					this.RaisePropertyChanged("email_Subject");
				}
			}
		}

		[DataMember]
		public string email_To
		{
			get
			{
				return this.email_ToField;
			}
			set
			{
				if ((object.ReferenceEquals(this.email_ToField, value) != true))
				{
					this.email_ToField = value;
					this.RaisePropertyChanged("email_To");
				}
			}
		}

		[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionEmailForward.SMTPSecurityProtocolForward")]
		[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
		public enum SMTPSecurityProtocolForward
		{
			
			[EnumMember]
			None = 0,
			
			[EnumMember]
			SSL = 1,
			
			[EnumMember]
			TLS = 2,
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionMoveEmail")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class ActionMoveEmail : Action
	{
		[OptionalField]
		private string destination_folderField;

		[DataMember]
		public string destination_folder
		{
			get
			{
				return this.destination_folderField;
			}
			set
			{
				if ((object.ReferenceEquals(this.destination_folderField, value) != true))
				{
					this.destination_folderField = value;
					this.RaisePropertyChanged("destination_folder");
				}
			}
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionAttachmentSaver")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class ActionAttachmentSaver : Action
	{
		[OptionalField]
		private string attachment_filterField;

		[OptionalField]
		private string save_email_attachments_toField;

		[DataMember]
		public string attachment_filter
		{
			get
			{
				return this.attachment_filterField;
			}
			set
			{
				if ((object.ReferenceEquals(this.attachment_filterField, value) != true))
				{
					this.attachment_filterField = value;
					this.RaisePropertyChanged("attachment_filter");
				}
			}
		}

		[DataMember]
		public string save_email_attachments_to
		{
			get
			{
				return this.save_email_attachments_toField;
			}
			set
			{
				if ((object.ReferenceEquals(this.save_email_attachments_toField, value) != true))
				{
					this.save_email_attachments_toField = value;
					this.RaisePropertyChanged("save_email_attachments_to");
				}
			}
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionEmailSaver")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class ActionEmailSaver : Action
	{
		[OptionalField]
		private ActionEmailSaver.EmailFormat save_as_formatField;

		[OptionalField]
		private string save_emails_toField;

		[DataMember]
		public ActionEmailSaver.EmailFormat save_as_format
		{
			get
			{
				return this.save_as_formatField;
			}
			set
			{
				if ((this.save_as_formatField.Equals(value) != true))
				{
					this.save_as_formatField = value;
					this.RaisePropertyChanged("save_as_format");
				}
			}
		}

		[DataMember]
		public string save_emails_to
		{
			get
			{
				return this.save_emails_toField;
			}
			set
			{
				if ((object.ReferenceEquals(this.save_emails_toField, value) != true))
				{
					this.save_emails_toField = value;
					this.RaisePropertyChanged("save_emails_to");
				}
			}
		}

		[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionEmailSaver.EmailFormat")]
		[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
		public enum EmailFormat
		{
			
			[EnumMember]
			EML = 0,
			
			[EnumMember]
			MSG = 1,
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionBifurcator")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class ActionBifurcator : Action
	{
		[OptionalField]
		private ActionBifurcator.BifurcatorCondition conditionField;

		[OptionalField]
		private string left_sideField;

		[OptionalField]
		private string right_sideField;

		[DataMember]
		public ActionBifurcator.BifurcatorCondition condition
		{
			get
			{
				return this.conditionField;
			}
			set
			{
				if ((this.conditionField.Equals(value) != true))
				{
					this.conditionField = value;
					this.RaisePropertyChanged("condition");
				}
			}
		}

		[DataMember]
		public string left_side
		{
			get
			{
				return this.left_sideField;
			}
			set
			{
				if ((object.ReferenceEquals(this.left_sideField, value) != true))
				{
					this.left_sideField = value;
					this.RaisePropertyChanged("left_side");
				}
			}
		}

		[DataMember]
		public string right_side
		{
			get
			{
				return this.right_sideField;
			}
			set
			{
				if ((object.ReferenceEquals(this.right_sideField, value) != true))
				{
					this.right_sideField = value;
					this.RaisePropertyChanged("right_side");
				}
			}
		}

		[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionBifurcator.BifurcatorCondition")]
		[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
		public enum BifurcatorCondition
		{
			
			[EnumMember]
			IsEqual = 0,
			
			[EnumMember]
			IsDifferent = 1,
			
			[EnumMember]
			IsGreaterThan = 2,
			
			[EnumMember]
			IsLessThan = 3,
			
			[EnumMember]
			IsGreaterOrEqualThan = 4,
			
			[EnumMember]
			IsLessOrEquealThan = 5,
			
			[EnumMember]
			ContainsCaseSensitive = 6,
			
			[EnumMember]
			ContainsCaseInsensitive = 7,
			
			[EnumMember]
			ContainsAnything = 8,
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionRepeat")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class ActionRepeat : Action
	{
		[OptionalField]
		private ObservableCollection<string> iterate_on_these_fieldsField;

		[DataMember]
		public ObservableCollection<string> iterate_on_these_fields
		{
			get
			{
				return this.iterate_on_these_fieldsField;
			}
			set
			{
				if ((object.ReferenceEquals(this.iterate_on_these_fieldsField, value) != true))
				{
					this.iterate_on_these_fieldsField = value;
					this.RaisePropertyChanged("iterate_on_these_fields");
				}
			}
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionHub")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class ActionHub : Action
	{
		[OptionalField]
		private ObservableCollection<int> run_after_these_itemsField;

		[DataMember]
		public ObservableCollection<int> run_after_these_items
		{
			get
			{
				return this.run_after_these_itemsField;
			}
			set
			{
				if ((object.ReferenceEquals(this.run_after_these_itemsField, value) != true))
				{
					this.run_after_these_itemsField = value;
					this.RaisePropertyChanged("run_after_these_items");
				}
			}
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionStaticFields")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class ActionStaticFields : Action
	{
		[OptionalField]
		private ObservableCollection<string> field_namesField;

		[OptionalField]
		private ObservableCollection<string> field_valuesField;

		[DataMember]
		public ObservableCollection<string> field_names
		{
			get
			{
				return this.field_namesField;
			}
			set
			{
				if ((object.ReferenceEquals(this.field_namesField, value) != true))
				{
					this.field_namesField = value;
					this.RaisePropertyChanged("field_names");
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
				if ((object.ReferenceEquals(this.field_valuesField, value) != true))
				{
					this.field_valuesField = value;
					this.RaisePropertyChanged("field_values");
				}
			}
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionParseField")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class ActionParseField : Action
	{
		[OptionalField]
		private Field fieldField;

		[DataMember]
		public Field field
		{
			get
			{
				return this.fieldField;
			}
			set
			{
				if ((object.ReferenceEquals(this.fieldField, value) != true))
				{
					this.fieldField = value;
					this.RaisePropertyChanged("field");
				}
			}
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions", Name="ActionTXT")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class ActionTXT : Action
	{
		[OptionalField]
		private string TXT_file_pathField;

		[OptionalField]
		private bool insert_line_breakField;

		[OptionalField]
		private int text_file_encoding_indexField;

		[OptionalField]
		private string text_templateField;

		[DataMember]
		public string TXT_file_path
		{
			get
			{
				return this.TXT_file_pathField;
			}
			set
			{
				if ((object.ReferenceEquals(this.TXT_file_pathField, value) != true))
				{
					this.TXT_file_pathField = value;
					this.RaisePropertyChanged("TXT_file_path");
				}
			}
		}

		[DataMember]
		public bool insert_line_break
		{
			get
			{
				return this.insert_line_breakField;
			}
			set
			{
				if ((this.insert_line_breakField.Equals(value) != true))
				{
					this.insert_line_breakField = value;
					this.RaisePropertyChanged("insert_line_break");
				}
			}
		}

		[DataMember]
		public int text_file_encoding_index
		{
			get
			{
				return this.text_file_encoding_indexField;
			}
			set
			{
				if ((this.text_file_encoding_indexField.Equals(value) != true))
				{
					this.text_file_encoding_indexField = value;
					this.RaisePropertyChanged("text_file_encoding_index");
				}
			}
		}

		[DataMember]
		public string text_template
		{
			get
			{
				return this.text_templateField;
			}
			set
			{
				if ((object.ReferenceEquals(this.text_templateField, value) != true))
				{
					this.text_templateField = value;
					this.RaisePropertyChanged("text_template");
				}
			}
		}
	}
}
