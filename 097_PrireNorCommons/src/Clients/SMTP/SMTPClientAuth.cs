/*
 * Builds an SmtpClient that logs in with the given account and a password decrypted through
 * Encryption.DecryptString. Host and port come from ConvertUrl.ProcessServerNameSMTP, and SSL
 * follows the caller's flag.
 */
using System.Net;
using System.Net.Mail;
using PrireNor.Commons.Clients.SMTP.Util;

namespace PrireNor.Commons.Clients.SMTP
{
    public class SMTPClientAuth : IMailClient
    {
        public SmtpClient getClientSMTP(string server, string emailAuth = "", string encryptPass = "", bool enableSsl = false)
        {
            var pass = getPasswordDecrypt(encryptPass);

            var ServerSMTP = ConvertUrl.ProcessServerNameSMTP(server);
            var serverSMTP = ServerSMTP.Item1;
            var port = ServerSMTP.Item2;

            var clientSMTP = new SmtpClient(serverSMTP,port)
            {
                Credentials = new NetworkCredential(emailAuth, pass),
                EnableSsl = enableSsl                
            };

            return clientSMTP;
        }

        private string getPasswordDecrypt(string encryptPass)
        {
            var pass = string.Empty;

            // A null or empty encrypted password yields an empty password without calling the
            // decryptor.
            if (string.IsNullOrEmpty(encryptPass))
            {
                return pass;
            }

            return Encryption.DecryptString(encryptPass);            
        }
    }
}
