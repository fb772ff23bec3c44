/*
 * Lets only one copy of the tool run, using a named mutex shared between processes. With no
 * arguments, the winning process shows the main window, while a later launch asks the running one
 * to come to the front and exits. With one existing file of an accepted type, the winner opens the
 * window and then loads the file itself, while a loser passes the file path to the running
 * instance and exits. Any other argument count ends the process at once.
 */
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using System;
using EmailParserUI.LeftPanelMainArrows;
using System.IO;
using System.Threading.Tasks;
using EmailParserUI.ApiClient;

namespace EmailParserUI 
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Kept in a static field so the mutex object stays referenced for the whole life of the
        /// process.
        /// </summary>
        private static Mutex mutex_only_one_instance_check;
        /// <summary>
        /// Set only after a successful wait, because ReleaseMutex throws when called by a process
        /// that does not own the mutex.
        /// </summary>
        private bool is_mutex_owned;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length == 0)
            {
                mutex_only_one_instance_check = new Mutex(true, AppConstants.MUTEX_NAME);

                try
                {
                    // A zero timeout makes WaitOne return at once: true means this process now
                    // holds the mutex, false means another instance holds it.
                    if (mutex_only_one_instance_check.WaitOne(TimeSpan.Zero, true))
                    {
                        this.is_mutex_owned = true;
                        var main_window = new MainWindow();
                        main_window.Show();
                    }
                    else
                    {
                        ListenerOpenFileAndGoToTop.SendShowOnTop();
                        Application.Current.Shutdown(0);
                    }
                }
                catch (AbandonedMutexException)
                {
                    var main_window = new MainWindow();
                    main_window.Show();
                }
                catch(Exception ex)
                {
                    var message_result = MessageBox.Show("Hiba történt!!!" + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
                    Application.Current.Shutdown(0);
                }
            }
            else if(e.Args.Length == 1)
            {
                if(!File.Exists(e.Args[0]))
                {
                    Application.Current.Shutdown(0);
                    return;
                }

                string extension = Path.GetExtension(e.Args[0]).ToLower();

                // The extension was lower-cased above, so a file named "A.ZIP" is accepted.
                if(!extension.Equals(".parserfile") && !extension.Equals(".zip") && !extension.Equals(".ep_send_full_archive_filename_check_txt"))
                {
                    Application.Current.Shutdown(0);
                    return;
                }

                mutex_only_one_instance_check = new Mutex(true, AppConstants.MUTEX_NAME);

                if (mutex_only_one_instance_check.WaitOne(TimeSpan.Zero, true))
                {
                    this.is_mutex_owned = true;
                    var main_window = new MainWindow();
                    main_window.Show();

                    // The load request goes to the listener from a background task after two
                    // seconds, so the window just shown is not blocked while it starts.
                    Task.Run(() =>
                    {
                        Thread.Sleep(2000);
                        ListenerOpenFileAndGoToTop.SendLoadSettingsFile(e.Args[0]);
                    });
                }
                else
                {
                    ListenerOpenFileAndGoToTop.SendLoadSettingsFile(e.Args[0]);
                    Application.Current.Shutdown(0);
                }
            }
            else
            {
                Application.Current.Shutdown(0);
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if(this.is_mutex_owned)
            {
                mutex_only_one_instance_check.ReleaseMutex();
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Added before base.OnStartup raises Startup, so errors thrown in Application_Startup
            // are reported too.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            base.OnStartup(e);
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Only shows the error, and the runtime still ends the process afterwards.
            MessageBoxResult result = MessageBox.Show(string.Format("Egy váratlan hiba történt :( {0}", e.ExceptionObject));
        }
    }
}
