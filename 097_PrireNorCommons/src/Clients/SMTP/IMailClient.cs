/*
 * Contract for building a configured SmtpClient from a server string and optional login settings.
 */
using System.Net.Mail;

namespace PrireNor.Commons.Clients.SMTP
{
    public interface IMailClient

    {
        SmtpClient getClientSMTP(string server, string emailAuth = "", string encryptPass = "", bool enableSsl = false);
    }
}
