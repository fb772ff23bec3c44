/*
 * Runs a user-supplied PowerShell script for the email being processed. The placeholders in
 * script_content are filled from that email's fields, the text is written to a temporary .ps1
 * file, and powershell.exe runs it with a hidden window. Each line the script prints to standard
 * output or standard error is forwarded to OutputHandler as a general message while it runs. A
 * script still running after five minutes is killed and a TimeoutException is raised; otherwise
 * the temporary files are deleted and the action reports success.
 */
using EmailParserBackend.Static;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using System.Runtime.Serialization;


namespace EmailParserBackend.Actions
{
    /// <summary>
    /// Runs a PowerShell script
    /// </summary>
    [Serializable]
    [DataContract]
    public class ActionPowerShell : Action
    {
        #region Public Constructor

        public ActionPowerShell()
        {
        }

        #endregion Public Constructor

        #region Data Member

        /// <summary>
        /// Script template. Its placeholders are replaced with the current email's field values at
        /// run time, so the stored text itself is not changed.
        /// </summary>
        [DataMember]
        public string script_content { get; set; }

        #endregion Data Member

        #region Overriden methods

        protected override void CheckAndFixNullPropertiesSpecific()
        {
        }

        protected override bool RunSpecific()
        {
            string script_to_run = ReplacePlaceHoldersWithFieldValues(this.script_content, EmailProcessor.email_being_processed.fields);

            //save the script to a file
            string temp_file = Path.GetTempFileName();
            // powershell.exe -File only accepts files with a .ps1 extension, so a second name is
            // derived from the temp name instead of reusing it.
            string path_to_file = temp_file + ".ps1";
            File.WriteAllText(path_to_file, script_to_run);

            //create the Powershell process
            Process powershell_process = new Process();
            powershell_process.StartInfo.FileName = "powershell.exe";
            // The path is quoted so that a temp directory containing spaces still reaches
            // PowerShell as one argument.
            powershell_process.StartInfo.Arguments = "-File \"" + path_to_file + "\"";
            powershell_process.StartInfo.RedirectStandardOutput = true;
            powershell_process.StartInfo.RedirectStandardError = true;
            powershell_process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // Redirecting standard output and error requires UseShellExecute to be false.
            powershell_process.StartInfo.UseShellExecute = false;
            powershell_process.StartInfo.CreateNoWindow = true; //if you don't set this according to this post: https://social.msdn.microsoft.com/Forums/azure/en-US/4563a033-92e4-4995-8dec-af0713ff1807/call-to-processwaitforexit-hangs-application-?forum=netfxbcl
                                                                //then some Powershell scripts will hang the application. 

            powershell_process.OutputDataReceived += (J, S) =>
              {
                  // A null Data value marks the end of the stream, so only real lines are
                  // forwarded.
                  if (S.Data != null)
                  {
                      OutputHandler.SendMessage(S.Data, OutputHandler.MessageType.general);
                  }
              };

            powershell_process.ErrorDataReceived += (J, S) =>
            {
                if (S.Data != null)
                {
                    OutputHandler.SendMessage(S.Data, OutputHandler.MessageType.general);
                }
            };

            OutputHandler.SendMessage("Running powershell script: " + path_to_file, OutputHandler.MessageType.general);

            //run the script and get the output
            bool result = powershell_process.Start();
            // Asynchronous reads can only begin after Start, and they must begin before the wait
            // so that full output pipes cannot stall the script.
            powershell_process.BeginOutputReadLine();
            powershell_process.BeginErrorReadLine();


            const int ms_in_five_minutes = 300000; 
            // WaitForExit returns false when 300000 ms (five minutes) pass before the process
            // ends.
            if (!powershell_process.WaitForExit(ms_in_five_minutes))
            {
                powershell_process.Kill();
                throw new TimeoutException("The Powershell script you called timed out. No output. You should fix your script. I suggest using the PowerShell ISE and actually testing it before running it through Email Parser. Remember to use the -Force when importing modules if you are running from a service. By that I mean Import-Module SharePointPnPPowerShellOnline -Force for example. FYI: The @ISERVICE placeholder can also be used. It will be replaced with a bool indicating if it is running as service or not. So this will print 45 if its running as service and 15 if its not: [Console]::WriteLine(30 + 15 * @ISERVICE);");
            }

            // GetTempFileName already created an empty file at temp_file, so both that file and
            // the .ps1 file are removed.
            File.Delete(path_to_file);
            File.Delete(temp_file);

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

        #endregion Overriden methods
    }
}
