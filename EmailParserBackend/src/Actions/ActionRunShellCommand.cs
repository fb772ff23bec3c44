using EmailParserBackend.Static;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EmailParserBackend.Actions
{
    /// <summary>
    /// Runs a shell command
    /// </summary>
    [Serializable]
    [DataContract]
    public class ActionRunShellCommand : Action
    {
        #region Public Constructor

        public ActionRunShellCommand()
        {
        }

        #endregion Public Constructor

        [DataMember]
        public string shell_command { get; set; }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
        }

        protected override bool RunSpecific()
        {
            string shell_command = this.ReplacePlaceHoldersWithFieldValues(this.shell_command, EmailProcessor.email_being_processed.fields);

            using (Process proc = new Process())
            {
            // each field value reaches cmd.exe in an environment variable that delayed expansion (/V:ON) reads after the
            // command line is parsed, so a value is never run as a command
            FieldValueList field_references = new FieldValueList();
            int variable_number = 0;
            foreach (string field_name in EmailProcessor.email_being_processed.fields.GetFieldNames())
            {
                string variable_name = "EMAILPARSER_FIELD_" + variable_number++;
                proc.StartInfo.EnvironmentVariables[variable_name] = this.ReplacePlaceHoldersWithFieldValues("[#" + field_name + "#]", EmailProcessor.email_being_processed.fields);
                field_references.SetValues(field_name, new List<string> { "!" + variable_name + "!" });
            }
            proc.StartInfo.FileName = @"cmd.exe";
            proc.StartInfo.Arguments = @"/V:ON /c " + this.ReplacePlaceHoldersWithFieldValues(this.shell_command, field_references);
            proc.StartInfo.RedirectStandardOutput = true;
            proc.StartInfo.RedirectStandardError = true;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.CreateNoWindow = true; //if you don't set this according to this post: https://social.msdn.microsoft.com/Forums/azure/en-US/4563a033-92e4-4995-8dec-af0713ff1807/call-to-processwaitforexit-hangs-application-?forum=netfxbcl
                                                  //then some powershell scripts will hang the application. 

            proc.OutputDataReceived += (J, S) =>
              {
                  if (S.Data != null)
                  {
                      OutputHandler.SendMessage(S.Data, OutputHandler.MessageType.general);
                  }
              };

            proc.ErrorDataReceived += (J, S) =>
            {
                if (S.Data != null)
                {
                    OutputHandler.SendMessage(S.Data, OutputHandler.MessageType.general);
                }
            };

            OutputHandler.SendMessage("Running program: " + shell_command, OutputHandler.MessageType.general);

            //run the script and get the output
            bool result = proc.Start();
            proc.BeginOutputReadLine();
            proc.BeginErrorReadLine();


            const int ms_in_five_minutes = 300000;
            if (proc.WaitForExit(ms_in_five_minutes) == false)
            {
                proc.Kill();
                throw new TimeoutException("The shell command timed out. No output. Use the ISE to test your command first");
            }
            proc.WaitForExit(); // the output events may still be running; they end before the process is disposed

            return true;
            }
        }

        public override List<string> ActionGetAddedFields()
        {
            return new List<string>();
        }

        public override void ClearCachedPropertiesSpecific()
        {
        }

        public override void ClearStateBetweenEmailsSpecific()
        {
        }
    }
}
