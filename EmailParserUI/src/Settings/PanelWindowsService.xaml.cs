/*
 * Shows whether the processing service is installed and running, and lets the user install,
 * remove, start or stop it. Every status check runs on a thread-pool task. The task first puts the
 * panel in the loading layout, waits, queries WindowsServiceHelper and then sends the matching
 * layout back through the Dispatcher. Each action link runs its helper call on a background task
 * and then starts a new status check, so the panel passes through loading again after every
 * action. The enum at the end lists the layouts ChangeServicesWrapPanelUIState can show.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using EmailParserUI.LeftPanelMainArrows;
using System.Threading;

namespace EmailParserUI.Settings
{
    /// <summary>
    /// Interaction logic for PanelWindowsService.xaml
    /// </summary>
    public partial class PanelWindowsService : UserControl
    {
        public PanelWindowsService()
        {
            InitializeComponent();
            // The panel starts in the loading layout, so no action links show before the first
            // check, which begins when Loaded fires.
            ChangeServicesWrapPanelUIState(ServiceWrapPanelUIState.loading);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AsyncUpdateWindowServiceStatusinUI();
        }

        /// <summary>
        /// Each case sets every status text, action link, refresh button and spinner explicitly, so
        /// the result depends only on the requested state and never on the previous one. Exactly
        /// one status text shows in each settled state, and the links match it: install only when
        /// not installed, start only when stopped, stop only when running.
        /// </summary>
        private void ChangeServicesWrapPanelUIState(ServiceWrapPanelUIState ui_state)
        {
            try
            {
                switch (ui_state)
                {
                    // While loading, every action link and the refresh button are hidden, so no
                    // other action can be clicked until the check settles.
                    case ServiceWrapPanelUIState.loading:
                        textblock_service_installed_and_running.Visibility = Visibility.Collapsed;
                        textblock_service_installed_and_stopped.Visibility = Visibility.Collapsed;
                        textblock_service_not_installed.Visibility = Visibility.Collapsed;

                        textblock_service_install_service.Visibility = Visibility.Collapsed;
                        textblock_service_uninstall_service.Visibility = Visibility.Collapsed;
                        textblock_service_start_service.Visibility = Visibility.Collapsed;
                        textblock_service_stop_service.Visibility = Visibility.Collapsed;
                        button_refresh.Visibility = Visibility.Collapsed;
                        textblock_service_open_services.Visibility = Visibility.Collapsed;

                        animation_loading_windows_service_state.Visibility = Visibility.Visible;
                        break;

                    case ServiceWrapPanelUIState.installed_and_running:
                        textblock_service_installed_and_running.Visibility = Visibility.Visible;
                        textblock_service_installed_and_stopped.Visibility = Visibility.Collapsed;
                        textblock_service_not_installed.Visibility = Visibility.Collapsed;

                        textblock_service_install_service.Visibility = Visibility.Collapsed;
                        textblock_service_uninstall_service.Visibility = Visibility.Visible;
                        textblock_service_start_service.Visibility = Visibility.Collapsed;
                        textblock_service_stop_service.Visibility = Visibility.Visible;
                        button_refresh.Visibility = Visibility.Visible;
                        textblock_service_open_services.Visibility = Visibility.Visible;

                        animation_loading_windows_service_state.Visibility = Visibility.Collapsed;
                        break;

                    case ServiceWrapPanelUIState.installed_but_stopped:
                        textblock_service_installed_and_running.Visibility = Visibility.Collapsed;
                        textblock_service_installed_and_stopped.Visibility = Visibility.Visible;
                        textblock_service_not_installed.Visibility = Visibility.Collapsed;

                        textblock_service_install_service.Visibility = Visibility.Collapsed;
                        textblock_service_uninstall_service.Visibility = Visibility.Visible;
                        textblock_service_start_service.Visibility = Visibility.Visible;
                        textblock_service_stop_service.Visibility = Visibility.Collapsed;
                        button_refresh.Visibility = Visibility.Visible;
                        textblock_service_open_services.Visibility = Visibility.Visible;

                        animation_loading_windows_service_state.Visibility = Visibility.Collapsed;
                        break;

                    case ServiceWrapPanelUIState.not_installed:
                        textblock_service_installed_and_running.Visibility = Visibility.Collapsed;
                        textblock_service_installed_and_stopped.Visibility = Visibility.Collapsed;
                        textblock_service_not_installed.Visibility = Visibility.Visible;

                        textblock_service_install_service.Visibility = Visibility.Visible;
                        textblock_service_uninstall_service.Visibility = Visibility.Collapsed;
                        textblock_service_start_service.Visibility = Visibility.Collapsed;
                        textblock_service_stop_service.Visibility = Visibility.Collapsed;
                        button_refresh.Visibility = Visibility.Visible;
                        textblock_service_open_services.Visibility = Visibility.Visible;

                        animation_loading_windows_service_state.Visibility = Visibility.Collapsed;
                        break;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns at once, and the check runs on a thread-pool task. WPF controls may only be
        /// touched on the UI thread, so every layout change goes through Dispatcher.Invoke, which
        /// blocks the task until the UI thread has applied it.
        /// </summary>
        private void AsyncUpdateWindowServiceStatusinUI()
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                // If anything inside throws, the exception is swallowed and no settled layout is
                // set. The spinner is then hidden and the refresh button shown, so the check can be
                // run again.
                try
                {
                    Dispatcher.Invoke(() =>
                    {
                        ChangeServicesWrapPanelUIState(ServiceWrapPanelUIState.loading);
                    });

                    // Fixed two-second pause on the background thread before querying, so every
                    // check keeps the spinner up for at least that long.
                    Thread.Sleep(2000);

                    // IsRunning is asked only once IsInstalled is true; a service that isn't
                    // installed goes straight to the not_installed layout.
                    if (WindowsServiceHelper.IsInstalled())
                    {
                        if (WindowsServiceHelper.IsRunning())
                        {
                            Dispatcher.Invoke(() =>
                            {
                                ChangeServicesWrapPanelUIState(ServiceWrapPanelUIState.installed_and_running);
                            });
                        }
                        else
                        {
                            Dispatcher.Invoke(() =>
                            {
                                ChangeServicesWrapPanelUIState(ServiceWrapPanelUIState.installed_but_stopped);
                            });
                        }
                    }
                    else
                    {
                        Dispatcher.Invoke(() =>
                        {
                            ChangeServicesWrapPanelUIState(ServiceWrapPanelUIState.not_installed);
                        });
                    }

                }
                catch
                {
                    try
                    {
                        Dispatcher.Invoke(() =>
                        {
                            animation_loading_windows_service_state.Visibility = Visibility.Collapsed;
                            button_refresh.Visibility = Visibility.Visible;
                        });
                    }
                    catch
                    { }
                }
            });

        }

        /// <summary>
        /// Install runs on a background task so the UI thread isn't blocked, and the status check
        /// follows after Install returns or throws. The outer try doesn't see that exception,
        /// because it covers only starting the task.
        /// </summary>
        private void hyperlink_install_service_click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        WindowsServiceHelper.Install();
                    }
                    catch
                    { }
                    AsyncUpdateWindowServiceStatusinUI();
                });
            }
            catch
            { }
        }

        /// <summary>
        /// Same pattern as install: Uninstall runs on a background task, then a new status check
        /// starts once it finishes.
        /// </summary>
        private void hyperlink_uninstall_service_click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        WindowsServiceHelper.Uninstall();
                    }
                    catch
                    { }
                    AsyncUpdateWindowServiceStatusinUI();
                });
            }
            catch
            { }
        }

        /// <summary>
        /// Same pattern: Start runs off the UI thread, and the status check that follows shows the
        /// running or stopped layout it finds.
        /// </summary>
        private void hyperlink_start_service_click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        WindowsServiceHelper.Start();
                    }
                    catch
                    { }
                    AsyncUpdateWindowServiceStatusinUI();
                });
            }
            catch
            { }
        }


        /// <summary>
        /// Same pattern: Stop runs off the UI thread, then a new status check starts.
        /// </summary>
        private void hyperlink_stop_service_click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        WindowsServiceHelper.Stop();
                    }
                    catch
                    { }
                    AsyncUpdateWindowServiceStatusinUI();
                });
            }
            catch
            { }
        }

        /// <summary>
        /// ShowServices runs on the UI thread, and any exception it throws is swallowed.
        /// </summary>
        private void hyperlink_open_services_click(object sender, RoutedEventArgs e)
        {
            try
            {
                WindowsServiceHelper.ShowServices();
            }
            catch
            { }
        }

        private void hyperlink_services_refresh_click(object sender, RoutedEventArgs e)
        {
            AsyncUpdateWindowServiceStatusinUI();
        }

        /// <summary>
        /// The refresh button is visible only in settled layouts or after a failed check, so this
        /// never starts a check while another is still loading.
        /// </summary>
        private void button_refresh_Click(object sender, RoutedEventArgs e)
        {
            AsyncUpdateWindowServiceStatusinUI();
        }

        /// <summary>
        /// Layouts the panel can show; loading is the only one with no status text and no actions.
        /// </summary>
        enum ServiceWrapPanelUIState
        {
            loading,
            installed_and_running,
            installed_but_stopped,
            not_installed
        }
    }
}
