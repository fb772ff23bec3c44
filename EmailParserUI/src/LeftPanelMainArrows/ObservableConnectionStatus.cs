/*
 * The state of the link to the backend. Changes are announced on the UI thread, and the setter
 * waits for the listeners, so a panel can touch its controls from its handler and the reconnect
 * loop goes on only after they have run.
 */
using System.ComponentModel;
using System.Windows;

namespace EmailParserUI.LeftPanelMainArrows
{
    public class ObservableConnectionStatus : INotifyPropertyChanged
    {
        public enum ConnectionStatus
        {
            Disconnected,
            Connecting,
            Connected
        }

        private ConnectionStatus value_field = ConnectionStatus.Disconnected;

        public event PropertyChangedEventHandler PropertyChanged;

        public ConnectionStatus value
        {
            get => value_field;
            set
            {
                if (value_field == value) return;
                value_field = value;

                var dispatcher = Application.Current?.Dispatcher;
                if (dispatcher == null || dispatcher.CheckAccess())
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(value)));
                }
                else
                {
                    dispatcher.Invoke(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(value))));
                }
            }
        }
    }
}
