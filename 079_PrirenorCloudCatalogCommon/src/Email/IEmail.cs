/*
 * Sends one message, using SMTP settings passed per call, to recipients given as one string.
 */
using System.Net.Configuration;

namespace Prirenor.Cloud.Catalog.Common.Email
{
    public interface IEmail
    {
        void SendEmail(SmtpSection smtpConfiguration, string contentMessage, string subject, string targetEmails);
    }
}
