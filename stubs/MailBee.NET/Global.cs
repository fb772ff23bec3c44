// Stand-in for the MailBee.NET mail library (not served by any registry), written from the backend's calls.
// The root namespace: the licence key setting, the authentication choices and the data transfer events, with the
// pieces the clients share; and MailBee.Security's two choices.
using System;

namespace MailBee
{
    public static class Global
    {
        // This library needs no key; the value given is kept as it is.
        public static string LicenseKey { get; set; }
    }

    [Flags]
    public enum AuthenticationMethods
    {
        None = 0,
        // Plain user name and password commands (USER/PASS, LOGIN), no SASL.
        Regular = 1,
        // The best SASL mechanism that the server offers.
        SaslAutoSelect = 0x80,
        Auto = Regular | SaslAutoSelect
    }

    public delegate void DataTransferEventHandler(object sender, DataTransferEventArgs e);

    public class DataTransferEventArgs : EventArgs
    {
        public DataTransferEventArgs(byte[] data) { Data = data; }

        // The bytes as they went over the connection.
        public byte[] Data { get; }
    }

    // Hands the bytes a MailKit client sends and receives to the client's DataSent and DataReceived events,
    // on the thread that moves them.
    internal class TransferLogger : MailKit.IProtocolLogger
    {
        readonly object sender;
        readonly Func<DataTransferEventHandler> sent, received;

        internal TransferLogger(object sender, Func<DataTransferEventHandler> sent, Func<DataTransferEventHandler> received)
        {
            this.sender = sender;
            this.sent = sent;
            this.received = received;
        }

        public MailKit.IAuthenticationSecretDetector AuthenticationSecretDetector { get; set; }

        public void LogConnect(Uri uri) { }

        public void LogClient(byte[] buffer, int offset, int count) => Raise(sent(), buffer, offset, count);

        public void LogServer(byte[] buffer, int offset, int count) => Raise(received(), buffer, offset, count);

        void Raise(DataTransferEventHandler handler, byte[] buffer, int offset, int count)
        {
            if (handler == null) return;
            var data = new byte[count];
            Buffer.BlockCopy(buffer, offset, data, 0, count);
            handler(sender, new DataTransferEventArgs(data));
        }

        public void Dispose() { }
    }

    // Connection and login, alike for the IMAP and POP3 clients.
    internal static class Session
    {
        // OnConnect: TLS from the start; Manual: a plain connection.
        internal static bool Connect(MailKit.MailService client, string host, int port, Security.SslStartupMode mode)
        {
            client.Connect(host, port, mode == Security.SslStartupMode.OnConnect
                ? MailKit.Security.SecureSocketOptions.SslOnConnect : MailKit.Security.SecureSocketOptions.None);
            return true;
        }

        // Regular alone logs in with the plain commands (USER and PASS, LOGIN); otherwise the best SASL mechanism
        // the server offers is used.
        internal static bool Login(MailKit.MailService client, string user, string password, AuthenticationMethods methods)
        {
            if (methods == AuthenticationMethods.Regular)
                client.AuthenticationMechanisms.Clear();
            client.Authenticate(user, password);
            return client.IsAuthenticated;
        }
    }
}

namespace MailBee.Security
{
    public enum SecurityProtocol { Auto }

    public enum SslStartupMode { OnConnect, UseStartTls, Manual }
}
