// Stand-in for the MailBee.NET mail library (not served by any registry), written from the backend's calls.
// An SMTP client over MailKit's SmtpClient, with the message it sends.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using MailBee.Mime;
using MailBee.Security;
using MailKit.Security;

namespace MailBee.SmtpMail
{
    public class SmtpServer
    {
        internal string Name, AccountName, Password;
        public int Port { get; set; } = 25;
        public SecurityProtocol SslProtocol { get; set; } = SecurityProtocol.Auto;
        // OnConnect: TLS from the start; UseStartTls: STARTTLS; Manual: no TLS.
        public SslStartupMode SslMode { get; set; } = SslStartupMode.Manual;
    }

    public class SmtpServerCollection : ReadOnlyCollection<SmtpServer>
    {
        internal SmtpServerCollection() : base(new List<SmtpServer>()) { }

        public void Add(string host) => Items.Add(new SmtpServer { Name = host });

        // The login uses the best mechanism that the server offers.
        public void Add(string host, string accountName, string password, AuthenticationMethods authMethods) =>
            Items.Add(new SmtpServer { Name = host, AccountName = accountName, Password = password });
    }

    public class Smtp : IDisposable
    {
        readonly MailKit.Net.Smtp.SmtpClient client;

        public Smtp()
        {
            client = new MailKit.Net.Smtp.SmtpClient(new TransferLogger(this, () => DataSent, () => DataReceived));
        }

        // Raised on the calling thread, during the call that moves the data.
        public event DataTransferEventHandler DataSent;
        public event DataTransferEventHandler DataReceived;

        public SmtpServerCollection SmtpServers { get; } = new SmtpServerCollection();

        public MailMessage Message { get; } = new MailMessage();

        public EmailAddress From => Message.From;
        public EmailAddressCollection To => Message.To;
        public EmailAddressCollection Cc => Message.Cc;
        public EmailAddressCollection Bcc => Message.Bcc;

        public string Subject
        {
            get { return Message.Subject; }
            set { Message.Subject = value; }
        }

        public string BodyPlainText
        {
            get { return Message.BodyPlainText; }
            set { Message.BodyPlainText = value; }
        }

        public string BodyHtmlText
        {
            get { return Message.BodyHtmlText; }
            set { Message.BodyHtmlText = value; }
        }

        // The encoding of the commands; addresses outside ASCII go out as SMTPUTF8 where the server allows it.
        public Encoding RequestEncoding { get; set; } = Encoding.UTF8;

        public bool AddAttachment(string path) => Message.Attachments.Add(path);

        SmtpServer Server => SmtpServers[0];

        // Connects to the first server and greets it (EHLO, or HELO where EHLO is refused).
        public bool Connect()
        {
            SecureSocketOptions options = Server.SslMode == SslStartupMode.OnConnect ? SecureSocketOptions.SslOnConnect
                : Server.SslMode == SslStartupMode.UseStartTls ? SecureSocketOptions.StartTls : SecureSocketOptions.None;
            client.Connect(Server.Name, Server.Port, options);
            return true;
        }

        // The greeting is sent by Connect.
        public bool Hello() => client.IsConnected;

        // Authenticates where the server was given an account; the data goes through DataSent before this returns.
        public bool Login()
        {
            if (string.IsNullOrEmpty(Server.AccountName))
                return true;
            client.Authenticate(Server.AccountName, Server.Password);
            return client.IsAuthenticated;
        }

        public bool Send()
        {
            client.Send(Message.Mime);
            return true;
        }

        public bool Disconnect()
        {
            client.Disconnect(true);
            return true;
        }

        public void Dispose() => client.Dispose();
    }
}
