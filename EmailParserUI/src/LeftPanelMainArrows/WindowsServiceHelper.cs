/*
 * Controls one Windows service, registered under the fixed name "Email Parser Service". It reads
 * the service's state through ServiceController without elevation, and changes it by launching
 * sc.exe with the runas verb, so each change asks for elevation and blocks until sc.exe exits.
 * IsRunning builds on IsInstalled, and Start, Stop and Uninstall check the state first, so calling
 * one in the wrong state does nothing. Install finds the service executable through
 * GetEmailParserServiceEXEPath. Failures are swallowed or only reported through DebugModeHelper,
 * so callers never see an exception.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.IO;


namespace EmailParserUI.LeftPanelMainArrows
{
    public static class WindowsServiceHelper
    {
        /// <summary>
        /// Scans every installed service and compares display names exactly and case-sensitively.
        /// sc create without a display name gives the service its own name as display name, which
        /// is how a service made by Install is found here.
        /// </summary>
        public static bool IsInstalled()
        {
            ServiceController[] services = ServiceController.GetServices();
            return services.FirstOrDefault(s => s.DisplayName.Equals("Email Parser Service")) != null;
        }

        /// <summary>
        /// Returns true only for the Running status. StartPending, Paused, Stopped, or any
        /// exception while querying all give false.
        /// </summary>
        public static bool IsRunning()
        {
            if (!WindowsServiceHelper.IsInstalled()) return false;
            try
            {
                // ServiceController accepts either the service name or the display name, and here
                // both are the same string.
                ServiceController controller = new ServiceController("Email Parser Service");

                bool result = controller.Status == ServiceControllerStatus.Running;

                controller.Close();


                if (result)
                {
                    DebugModeHelper.ShowDebugMessage("Service running.");
                }
                else
                {
                    DebugModeHelper.ShowDebugMessage("Service not running.");
                }


                return result;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Does nothing when the service already reports Running; otherwise asks an elevated sc.exe
        /// to start it.
        /// </summary>
        public static void Start()
        {
            if (!WindowsServiceHelper.IsRunning())
            {
                try
                {
                    DebugModeHelper.ShowDebugMessage("Starting Service.");

                    // The runas verb makes the shell show an elevation prompt. If the user
                    // declines, Process.Start throws, the empty catch drops it, and Start returns
                    // as though it had run.
                    Process process = Process.Start(new ProcessStartInfo("sc.exe", "start \"Email Parser Service\"") { Verb = "runas" });
                    process.WaitForExit();
                }
                catch
                {
                }
            }
        }
        public static void Stop()
        {
            if (WindowsServiceHelper.IsRunning())
            {
                try
                {
                    DebugModeHelper.ShowDebugMessage("Stopping Service.");


                    // Elevated stop request, reached only when IsRunning saw the Running status.
                    Process process = Process.Start(new ProcessStartInfo("sc.exe", "stop \"Email Parser Service\"") { Verb = "runas" });
                    process.WaitForExit();

                    Process process2 = Process.Start(new ProcessStartInfo("sc.exe", "pause \"Email Parser Service\""));
                    process.WaitForExit();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Registers the service against the executable found by GetEmailParserServiceEXEPath. When
        /// that lookup throws, its message listing both searched paths goes to the debug output and
        /// nothing is created.
        /// </summary>
        public static void Install()
        {
            if (!WindowsServiceHelper.IsInstalled())
            {
                try
                {
                    string path = GetEmailParserServiceEXEPath();

                    DebugModeHelper.ShowDebugMessage($"Installing service from path {path}\"");


                    // The path is wrapped in quotes so that a folder name containing spaces stays
                    // one value.
                    Process process = Process.Start(new ProcessStartInfo("sc.exe", $"create \"Email Parser Service\" binPath=\"\\\"{path}\\\"\"") { Verb = "runas" });
                    process.WaitForExit();
                }
                catch (Exception ex)
                {
                    DebugModeHelper.ShowDebugMessage($"Error while installing service {ex.Message}{ex.StackTrace}");
                }
            }
            else
            {
                DebugModeHelper.ShowDebugMessage($"Service already installed.");
            }
        }


        /// <summary>
        /// Runs the same IsInstalled check and the same sc.exe create command as Install.
        /// </summary>
        public static void InstallAndStart()
        {
            if (!WindowsServiceHelper.IsInstalled())
            {
                try
                {
                    string path = GetEmailParserServiceEXEPath();

                    DebugModeHelper.ShowDebugMessage($"Installing service from path {path}\"");


                    Process process = Process.Start(new ProcessStartInfo("sc.exe", $"create \"Email Parser Service\" binPath=\"\\\"{path}\\\"\"") { Verb = "runas" });
                    process.WaitForExit();
                }
                catch (Exception ex)
                {
                    DebugModeHelper.ShowDebugMessage($"Error while installing service {ex.Message}{ex.StackTrace}");
                }
            }
            else
            {
                DebugModeHelper.ShowDebugMessage($"Service already installed.");
            }
        }

        /// <summary>
        /// Calls Stop first, which itself skips the stop when the service is not running, and then
        /// deletes the registration.
        /// </summary>
        public static void Uninstall()
        {
            if (WindowsServiceHelper.IsInstalled())
            {
                try
                {

                    WindowsServiceHelper.Stop();

                    DebugModeHelper.ShowDebugMessage($"Uninstalling service.");

                    Process process = Process.Start(new ProcessStartInfo("sc.exe", $"delete \"Email Parser Service\"") { Verb = "runas" });
                    process.WaitForExit();
                }
                catch (Exception ex)
                {
                    DebugModeHelper.ShowDebugMessage($"Error while uninstalling service {ex.Message}{ex.StackTrace}");
                }
            }
            else
            {
                DebugModeHelper.ShowDebugMessage($"Service not installed.");
            }
        }

        /// <summary>
        /// Opens the Services console through the shell; no elevation is requested for it.
        /// </summary>
        public static void ShowServices()
        {
            try
            {
                Process pr = Process.Start("services.msc");
            }
            catch (Exception ex)
            {
                DebugModeHelper.ShowDebugMessage($"Error while showing services {ex.Message}{ex.StackTrace}");
            }

        }

        /// <summary>
        /// "demand" is sc.exe's term for manual start: the service runs only when something asks it
        /// to.
        /// </summary>
        public static void ChangeStartModeToManual()
        {
            if (WindowsServiceHelper.IsInstalled())
            {
                try
                {
                    Process process = Process.Start(new ProcessStartInfo("sc.exe", $"config \"Email Parser Service\" start=demand") { Verb = "runas" });
                    process.WaitForExit();
                }
                catch
                {
                }
            }
        }

        public static void ChangeStartModeToAutomatic()
        {
            if (WindowsServiceHelper.IsInstalled())
            {
                try
                {
                    // "auto" makes Windows start the service at boot.
                    Process process = Process.Start(new ProcessStartInfo("sc.exe", $"config \"Email Parser Service\" start=auto") { Verb = "runas" });
                    process.WaitForExit();
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// Returns the first candidate that exists. The folder of the running assembly is checked
        /// first. Path.GetFullPath resolves the bare file name against the current working
        /// directory, which depends on how the app was launched; that is the second candidate.
        /// For example, when a shortcut sets some other working directory, the copy beside the
        /// assembly is still used.
        /// </summary>
        private static string GetEmailParserServiceEXEPath()
        {
            string path = Path.GetFullPath("EmailParserService.exe");
            string path2 = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\EmailParserService.exe";

            if (File.Exists(path2))
            {
                return path2;
            }
            else if (File.Exists(path))
            {
                return path;
            }

            // Both searched paths go into the message, so the debug output shows exactly where the
            // lookup looked.
            throw new Exception("The EmailParserService.exe was not found, searched in paths \r\n" + path + " \r\nand \r\n" + path2 + "\r\n. Check if you have extracted the application into a read only directory, be sure to extract it into a writable directory like user default directory.");
        }
    }
}
