namespace EmailParserUI.Backend {
    using System.Runtime.Serialization;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ActionBase", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions")]
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionHub))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionEmailSaver))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionScript))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionTXT))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionStaticFields))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionParseField))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionAttachmentSaver))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionEmailDeleter))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionRunShellCommand))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionRepeat))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionSQLAccess))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionMySQL))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionMsSQL))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionAccess))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionODBC))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionExcel))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionExcelOnline))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionInsertToGoogleSheet))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionEmpty))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionExcelFind))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionExcelDelete))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionExcelUpdate))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionMoveEmail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionEmailForward))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionRunExternalProgram))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionSendEmail))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionPowerShell))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(EmailParserUI.Backend.ActionBifurcator))]
    public class ActionBase : Item {
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private int apply_to_output_from_idField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool enabledField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string nameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private ActionBase.RunCondition run_conditionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int apply_to_output_from_id {
            get {
                return this.apply_to_output_from_idField;
            }
            set {
                if ((this.apply_to_output_from_idField.Equals(value) != true)) {
                    this.apply_to_output_from_idField = value;
                    this.RaisePropertyChanged("apply_to_output_from_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool enabled {
            get {
                return this.enabledField;
            }
            set {
                if ((this.enabledField.Equals(value) != true)) {
                    this.enabledField = value;
                    this.RaisePropertyChanged("enabled");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string name {
            get {
                return this.nameField;
            }
            set {
                if ((object.ReferenceEquals(this.nameField, value) != true)) {
                    this.nameField = value;
                    this.RaisePropertyChanged("name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ActionBase.RunCondition run_condition {
            get {
                return this.run_conditionField;
            }
            set {
                if ((this.run_conditionField.Equals(value) != true)) {
                    this.run_conditionField = value;
                    this.RaisePropertyChanged("run_condition");
                }
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [System.Runtime.Serialization.DataContractAttribute(Name="ActionBase.RunCondition", Namespace="http://schemas.datacontract.org/2004/07/EmailParserBackend.Actions")]
        public enum RunCondition {
            [System.Runtime.Serialization.EnumMemberAttribute()]
            WhenFieldsAndEmailsAreAvailableFromEmailParser = 0,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            WhenEmailsAreAvailableFromThisEmailSource = 1,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            AfterThisActionSuccessfullyRuns = 2,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            AfterThisActionFails = 3,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            AfterThisAction = 4,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            WhenCalledByThisScriptAction = 5,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            WhenAConditionIsMet = 6,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            WhenAConditionIsNotMet = 7,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            BeforeAnyEmailIsProcessed = 8,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            AfterAllEmailsAreProcessed = 9,
            
            [System.Runtime.Serialization.EnumMemberAttribute()]
            NotSet = 10,
        }
    }
}
