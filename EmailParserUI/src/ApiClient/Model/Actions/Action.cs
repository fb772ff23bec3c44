using System;
using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserUI.ApiClient.Model.Actions
{
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EmailParserBackend.Model.Actions", Name = "Action")]
    [DebuggerStepThrough()]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [KnownType(typeof(ActionAttachmentSaver))]
    [KnownType(typeof(ActionAwsLambda))]
    [KnownType(typeof(ActionAzureFunction))]
    [KnownType(typeof(ActionBifurcator))]
    [KnownType(typeof(ActionCSV))]
    [KnownType(typeof(ActionEmailDeleter))]
    [KnownType(typeof(ActionEmailForward))]
    [KnownType(typeof(ActionEmailSaver))]
    [KnownType(typeof(ActionExcel))]
    [KnownType(typeof(ActionHttpRequest))]
    [KnownType(typeof(ActionHub))]
    [KnownType(typeof(ActionIFTTT))]
    [KnownType(typeof(ActionInsertToGoogleSheet))]
    [KnownType(typeof(ActionMoveEmail))]
    [KnownType(typeof(ActionMsSQL))]
    [KnownType(typeof(ActionMySQL))]
    [KnownType(typeof(ActionODBC))]
    [KnownType(typeof(ActionParseField))]
    [KnownType(typeof(ActionPowerShell))]
    [KnownType(typeof(ActionRepeat))]
    [KnownType(typeof(ActionRunExternalProgram))]
    [KnownType(typeof(ActionRunShellCommand))]
    [KnownType(typeof(ActionScriptCS))]
    [KnownType(typeof(ActionScriptJS))]
    [KnownType(typeof(ActionSendEmail))]
    [KnownType(typeof(ActionStaticFields))]
    [KnownType(typeof(ActionTXT))]
    [KnownType(typeof(ActionZapier))]
    [KnownType(typeof(ActionEmpty))]
    public class Action : Item
    {
        [OptionalField()]
        private int apply_to_output_from_idField;

        [OptionalField()]
        private RunCondition run_conditionField;


        [DataMember]
        public int apply_to_output_from_id
        {
            get
            {
                return this.apply_to_output_from_idField;
            }
            set
            {
                if (!this.apply_to_output_from_idField.Equals(value))
                {
                    this.apply_to_output_from_idField = value;
                    this.RaisePropertyChanged("apply_to_output_from_id");
                }
            }
        }

        [DataMember]
        public RunCondition run_condition
        {
            get
            {
                return this.run_conditionField;
            }
            set
            {
                if (!this.run_conditionField.Equals(value))
                {
                    this.run_conditionField = value;
                    this.RaisePropertyChanged("run_condition");
                }
            }
        }
    }
}
