using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using EmailParserUI.Backend;

namespace EmailParserUI.Backend
{
	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.EmailSources", Name="EmailSource")]
	[KnownType(typeof(EmailSourceEmpty))]
	[KnownType(typeof(EmailSourceExchange))]
	[KnownType(typeof(EmailSourceGmail))]
	[KnownType(typeof(EmailSourceHub))]
	[KnownType(typeof(EmailSourceIMAP))]
	[KnownType(typeof(EmailSourcePOP))]
	[KnownType(typeof(EmailSourceFileSystemFolder))]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class EmailSource : Item
	{
		[OptionalField]
		private ObservableCollection<EmailFilter> email_filtersField;

		[DataMember]
		public ObservableCollection<EmailFilter> email_filters
		{
			get
			{
				return this.email_filtersField;
			}
			set
			{
				if ((object.ReferenceEquals(this.email_filtersField, value) != true))
				{
					this.email_filtersField = value;
					this.RaisePropertyChanged("email_filters");
				}
			}
		}

		[Serializable]
		[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.EmailSources", Name="EmailSource.EmailSourceFeatureSet")]
		[DebuggerStepThrough]
		[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
		public class EmailSourceFeatureSet : INotifyPropertyChanged, IExtensibleDataObject
		{
			[OptionalField]
			private bool deletingField;

			[OptionalField]
			private bool listingField;

			[OptionalField]
			private bool searchingField;

			[OptionalField]
			private bool sortingField;

			[NonSerialized]
			private ExtensionDataObject extensionDataField;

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
			public bool deleting
			{
				get
				{
					return this.deletingField;
				}
				set
				{
					if ((this.deletingField.Equals(value) != true))
					{
						this.deletingField = value;
						this.RaisePropertyChanged("deleting");
					}
				}
			}

			[DataMember]
			public bool listing
			{
				get
				{
					return this.listingField;
				}
				set
				{
					if ((this.listingField.Equals(value) != true))
					{
						this.listingField = value;
						this.RaisePropertyChanged("listing");
					}
				}
			}

			[DataMember]
			public bool searching
			{
				get
				{
					return this.searchingField;
				}
				set
				{
					if ((this.searchingField.Equals(value) != true))
					{
						this.searchingField = value;
						this.RaisePropertyChanged("searching");
					}
				}
			}

			[DataMember]
			public bool sorting
			{
				get
				{
					return this.sortingField;
				}
				set
				{
					if ((this.sortingField.Equals(value) != true))
					{
						this.sortingField = value;
						this.RaisePropertyChanged("sorting");
					}
				}
			}

			public event PropertyChangedEventHandler PropertyChanged;

			protected void RaisePropertyChanged(string propertyName)
			{
				PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
				if (propertyChanged != null)
				{
					propertyChanged(this, new PropertyChangedEventArgs(propertyName));
				}
			}
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.EmailSources", Name="EmailSourceEmpty")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class EmailSourceEmpty : EmailSource
	{
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.EmailSources", Name="EmailSourceIMAP")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class EmailSourceIMAP : EmailSource
	{
		[OptionalField]
		private string inbox_imap_folderField;

		[OptionalField]
		private string passwordField;

		[OptionalField]
		private bool secure_connectionField;

		[OptionalField]
		private string server_addressField;

		[OptionalField]
		private int server_portField;

		[OptionalField]
		private bool use_default_portField;

		[OptionalField]
		private string user_nameField;

		[DataMember]
		public string inbox_imap_folder
		{
			get
			{
				return this.inbox_imap_folderField;
			}
			set
			{
				if ((object.ReferenceEquals(this.inbox_imap_folderField, value) != true))
				{
					this.inbox_imap_folderField = value;
					this.RaisePropertyChanged("inbox_imap_folder");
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
				if ((object.ReferenceEquals(this.passwordField, value) != true))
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
				if ((this.secure_connectionField.Equals(value) != true))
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
				if ((object.ReferenceEquals(this.server_addressField, value) != true))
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
				if ((this.server_portField.Equals(value) != true))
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
				if ((this.use_default_portField.Equals(value) != true))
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
				if ((object.ReferenceEquals(this.user_nameField, value) != true))
				{
					this.user_nameField = value;
					this.RaisePropertyChanged("user_name");
				}
			}
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.EmailSources", Name="EmailSourcePOP")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class EmailSourcePOP : EmailSource
	{
		[OptionalField]
		private string passwordField;

		[OptionalField]
		private bool secure_connectionField;

		[OptionalField]
		private string server_addressField;

		[OptionalField]
		private int server_portField;

		[OptionalField]
		private bool use_default_portField;

		[OptionalField]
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
				if ((object.ReferenceEquals(this.passwordField, value) != true))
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
				if ((this.secure_connectionField.Equals(value) != true))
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
				if ((object.ReferenceEquals(this.server_addressField, value) != true))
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
				if ((this.server_portField.Equals(value) != true))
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
				if ((this.use_default_portField.Equals(value) != true))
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
				if ((object.ReferenceEquals(this.user_nameField, value) != true))
				{
					this.user_nameField = value;
					this.RaisePropertyChanged("user_name");
				}
			}
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.EmailSources", Name="EmailSourceFileSystemFolder")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class EmailSourceFileSystemFolder : EmailSource
	{
		[OptionalField]
		private string folder_pathField;

		[DataMember]
		public string folder_path
		{
			get
			{
				return this.folder_pathField;
			}
			set
			{
				if ((object.ReferenceEquals(this.folder_pathField, value) != true))
				{
					this.folder_pathField = value;
					this.RaisePropertyChanged("folder_path");
				}
			}
		}
	}

	[Serializable]
	[DataContract(Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.EmailSources", Name="EmailSourceGmail")]
	[DebuggerStepThrough]
	[GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
	public class EmailSourceGmail : EmailSource
	{
		[OptionalField]
		private string labelField;

		[DataMember]
		public string label
		{
			get
			{
				return this.labelField;
			}
			set
			{
				if ((object.ReferenceEquals(this.labelField, value) != true))
				{
					this.labelField = value;
					this.RaisePropertyChanged("label");
				}
			}
		}
	}
}
