/*
 * Keeps a combo box of ODBC data source names in step with the machine. The constructor fills it
 * once, then a five-second DispatcherTimer calls UpdateAvailableDataSources through
 * RefreshODBCDataSourcesList until Closing stops it. The list merges user and system DSNs and is
 * rebuilt only when the set of names changes, keeping the chosen item. Buttons and links open the
 * ODBC administrator tool or help pages in the default browser.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;


namespace EmailParserUI.Tabs.Actions
{
    /// <summary>
    /// Interaction logic for ActionODBCPanel.xaml
    /// </summary>
    public partial class ActionODBCPanel : EpItemSubPanel
    {
        /// <summary>
        /// Bound as the combo box ItemsSource, so clearing and refilling it updates the drop-down
        /// directly; user DSNs come first, then system DSNs.
        /// </summary>
        ObservableCollection<string> available_data_sources = new ObservableCollection<string>();

        System.Windows.Threading.DispatcherTimer dispatcher_timer_refresh_odbc_data_sources_list = new System.Windows.Threading.DispatcherTimer();

        public ActionODBCPanel()
        {
            InitializeComponent();

            UpdateAvailableDataSources();

            combobox_available_data_sources.ItemsSource = available_data_sources;

            // DispatcherTimer ticks on the UI thread, which lets the tick handler touch the combo
            // box without marshalling.
            dispatcher_timer_refresh_odbc_data_sources_list.Interval = TimeSpan.FromSeconds(5);
            dispatcher_timer_refresh_odbc_data_sources_list.Tick += new EventHandler(RefreshODBCDataSourcesList);
            dispatcher_timer_refresh_odbc_data_sources_list.Start();
        }


        public override void Closing()
        {
            base.Closing();

            // Stopping the timer ends the polling; a running DispatcherTimer stays referenced by
            // the dispatcher and would keep querying DSNs after the panel closes.
            dispatcher_timer_refresh_odbc_data_sources_list.Stop();
        }

        private void hyperlink_how_to_create_and_use_odbc_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("https://support.office.com/en-us/article/Importing-records-from-a-database-using-Excel-d8421741-68de-476e-acdd-136ba48b5a62");
        }

        private void hyperlink_download_odbc_driver_Click(object sender, RoutedEventArgs e)
        {
            var appLocation = Process.Start("https://www.connectionstrings.com/access-odbc-driver/");
        }

        private void hyperlink_more_info_Click(object sender, RoutedEventArgs e)
        {
            var appLocation = Process.Start("https://bridatix.ee/en/enduserguide/Rakendused/Email/5.2.Parsers/9.1.ODBC");
        }


        /// <summary>
        /// Updates the list of available data sources
        /// </summary>
        void UpdateAvailableDataSources()
        {
            var user_sources = ODBCMngr.ODBCManager.GetUserDSNList();
            var system_sources = ODBCMngr.ODBCManager.GetSystemDSNList();


            var possible_datasources = new List<string>();

            if (user_sources != null)
                foreach (var item in user_sources)
                    possible_datasources.Add(item.GetDSNName());

            if (system_sources != null)
                foreach (var item in system_sources)
                    possible_datasources.Add(item.GetDSNName());



            // Except compares as sets, so only added or removed names count. For example, [A,B]
            // becoming [A,C] gives new {C} and removed {B}, while a pure reorder gives neither and
            // skips the rebuild.
            var new_datasources = possible_datasources.Except(available_data_sources).ToList();
            var removed_datasources = available_data_sources.Except(possible_datasources).ToList();


            if (new_datasources.Any() || removed_datasources.Any())
            {
                string selected_item;

                // Clear drops the selection, so the chosen name is saved first; with nothing
                // selected no restore happens.
                if (combobox_available_data_sources.SelectedIndex >= 0)
                    selected_item = combobox_available_data_sources.SelectedItem.ToString();
                else
                    selected_item = null;

                available_data_sources.Clear();

                if (user_sources != null)
                    foreach (var item in user_sources)
                        available_data_sources.Add(item.GetDSNName());

                if (system_sources != null)
                    foreach (var item in system_sources)
                        available_data_sources.Add(item.GetDSNName());

                // Restores the earlier choice by matching text; if that DSN disappeared the combo
                // box is left with no selection.
                foreach (string item in combobox_available_data_sources.Items)
                {
                    if (selected_item != null)
                        if (item.Equals(selected_item))
                        {
                            combobox_available_data_sources.SelectedItem = item;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Query the available data sources
        /// </summary>
        void RefreshODBCDataSourcesList (object sender, EventArgs e)
        {
            UpdateAvailableDataSources();
        }

        private void button_edit_odbc_data_sources_Click(object sender, RoutedEventArgs e)
        {
            // Launches the Windows ODBC Data Source Administrator; changes made there show up at
            // the next timer tick.
            Process.Start("odbcad32.exe");
        }
    }
}
