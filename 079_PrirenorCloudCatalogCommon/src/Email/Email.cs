/*
 * Sends one plain mail message to several recipients using the host, credentials, SSL flag and
 * sender taken from an SmtpSection. The recipient string is split on semicolons and each part
 * becomes a To address before the message is queued on an SmtpClient. Any exception thrown while
 * the message is being built or queued is logged rather than rethrown, so callers never see a
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Configuration;
using System.Net.Mail;

namespace Prirenor.Cloud.Catalog.Common.Email
{
    public class Email : IEmail
    {
        /// <summary>
        /// Sends the email.
        /// </summary>
        /// <param name="smtpConfiguration">The SMTP configuration.</param>
        /// <param name="contentMessage">The content message.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="targetEmails">The target emails separated by ;</param>
        public void SendEmail(SmtpSection smtpConfiguration, string contentMessage, string subject, string targetEmails)
        {
            try
            {
                List<string> targetEmailsList = targetEmails.Split(';').ToList();
                var messageContent = new MailMessage()
                {
                    From = new MailAddress(smtpConfiguration.From),
                    Body = contentMessage,
                    Subject = subject
                };
                foreach (string email in targetEmailsList)
                {
                    messageContent.To.Add(new MailAddress(email));
                }

                var smtpClient = new SmtpClient(smtpConfiguration.Network.Host)
                {
                    Credentials = new System.Net.NetworkCredential(smtpConfiguration.Network.UserName, smtpConfiguration.Network.Password),
                    EnableSsl = smtpConfiguration.Network.EnableSsl
                };

                // SendAsync returns before delivery; failures that surface later in the send are
                // not reached by this catch block.
                smtpClient.SendAsync(messageContent, null);
            }
            catch (Exception e)
            {
                Logger.WriteError(e);
            }
        }
    }
}
