/*
 * Builds an SmtpClient from a server string such as "host:587". ConvertUrl.ProcessServerNameSMTP
 * strips any http or https prefix and splits the host from the port, defaulting to 25.
 */
using System;
using System.Net.Mail;
using PrireNor.Commons.Clients.SMTP.Util;

namespace PrireNor.Commons.Clients.SMTP
{
    public class SMTPClient : IMailClient
    {
        public SmtpClient getClientSMTP(string server, string emailAuth = "", string encryptPass = "", bool enableSsl = false)
        {
            Tuple<string, int> ServerSMTP = ConvertUrl.ProcessServerNameSMTP(server);
            string serverSMTP = ServerSMTP.Item1;
            int port = ServerSMTP.Item2;

            var clientSMTP = new SmtpClient(serverSMTP,port);

            return clientSMTP;
        }
    }
}
