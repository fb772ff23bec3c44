using EmailParserBackend.Static;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;


namespace EmailParserBackend.Actions
{
    /// <summary>
    /// Runs an external program
    /// </summary>
    [Serializable]
    [DataContract]
    public class ActionRunExternalProgram : Action
    {
        #region Public Constructor

        public ActionRunExternalProgram()
        {
        }

        #endregion Public Constructor

        [DataMember]
        public string program_path { get; set; }

        [DataMember]
        public string parameters { get; set; }

        protected override void CheckAndFixNullPropertiesSpecific()
        {
        }

        protected override bool RunSpecific()
        {
            string line_to_execute = ReplacePlaceHoldersWithFieldValues(program_path, EmailProcessor.email_being_processed.fields);
            string parameters = ReplacePlaceHoldersWithFieldValues(this.parameters, EmailProcessor.email_being_processed.fields);

            ProcessStartInfo startInfo = new ProcessStartInfo(line_to_execute, parameters);
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.UseShellExecute = false;

            OutputHandler.SendMessage("Running program: " + line_to_execute + " " + parameters, OutputHandler.MessageType.general);

            Process p = Process.Start(startInfo);

            //gotta clear buffer in case something was written out other wise it we freeze
            //https://stackoverflow.com/questions/3530353/process-hangs-at-waitforexit-when-standard-output-is-redirected-when-outputdata
            StreamReader standard_output = p.StandardOutput;
            StreamReader standard_error = p.StandardError;
            Task<string> error_task = standard_error.ReadToEndAsync();

            while (true)
            {
                OutputHandler.SendMessage(standard_output.ReadToEnd(), OutputHandler.MessageType.general);
                OutputHandler.SendMessage(error_task.Result, OutputHandler.MessageType.general);
                error_task = standard_error.ReadToEndAsync();
                p.WaitForExit(200); //not really a big deal if we pass exit here at any time but the check for wait for exit straight up doesn't work when reading output instead of reading a file so I am just sending the outputs after a while instead
                if (p.HasExited)
                    break;
            }

            p.Dispose();
            return true;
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
