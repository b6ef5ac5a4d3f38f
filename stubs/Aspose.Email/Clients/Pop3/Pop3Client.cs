// Stand-in for Aspose.Email.Clients.Pop3.Pop3Client (Aspose.Email is not served by any registry):
// connects and authenticates on first use and hands the POP3 work on to MailKit's Pop3Client.
using System;
using MailKit.Security;

namespace Aspose.Email.Clients.Pop3
{
    public class Pop3Client : IDisposable
    {
        private MailKit.Net.Pop3.Pop3Client _client;

        public string Host { get; set; }

        /// <summary>0 leaves the port to the security option (110 or 995).</summary>
        public int Port { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public SecurityOptions SecurityOptions { get; set; } = SecurityOptions.Auto;

        public int GetMessageCount()
        {
            return Connected().Count;
        }

        /// <summary>Message numbers start at 1, as in POP3.</summary>
        public MailMessage FetchMessage(int sequenceNumber)
        {
            return MailMessage.FromMime(Connected().GetMessage(sequenceNumber - 1));
        }

        public void Dispose()
        {
            if (_client == null)
            {
                return;
            }
            if (_client.IsConnected)
            {
                _client.Disconnect(true);
            }
            _client.Dispose();
            _client = null;
        }

        private MailKit.Net.Pop3.Pop3Client Connected()
        {
            if (_client == null)
            {
                var client = new MailKit.Net.Pop3.Pop3Client();
                client.Connect(Host, Port, ToMailKit(SecurityOptions));
                client.Authenticate(Username, Password);
                _client = client;
            }
            return _client;
        }

        private static SecureSocketOptions ToMailKit(SecurityOptions options)
        {
            switch (options)
            {
                case SecurityOptions.None: return SecureSocketOptions.None;
                case SecurityOptions.SSLExplicit: return SecureSocketOptions.StartTls;
                case SecurityOptions.SSLImplicit: return SecureSocketOptions.SslOnConnect;
                default: return SecureSocketOptions.Auto;
            }
        }
    }
}
