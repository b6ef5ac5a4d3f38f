/*
 * Reads all messages from a POP3 mailbox using the Aspose.Email Pop3Client, after one of the
 * BuildParams overloads has filled the connection properties from application settings or from a
 * connection model. CheckForNewEmails connects with those properties and fetches every message by
 * number. It replaces each message's MessageId with a hash of its original id and date, and
 * disposes the client on every path. Errors are written to the event log and trace, with an extra
 * note when the engine runs in the cloud, and then rethrown.
 */
using System;
using System.Collections.Generic;
using Aspose.Email.Clients.Pop3;
using Aspose.Email;
using System.Security.Cryptography;
using Aspose.Email.Clients;
using Prirenor.Trace;
using Prirenor.Settings;
using PrireNor.Commons;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.MD.BusinessLogic.EmailIntegration.Models;
using Prirenor.MD.BusinessLogic.EmailIntegration.Interfaces;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.MD.BusinessLogic.EmailIntegration
{
    internal class Pop3Connector : IEmailProtocolConnector
    {
        private Tracer Trace = TraceManager.GetTrace(PrireNorTraces.Scheduler_EmailIntegration);

        public bool EnableSsl { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public List<MailMessage> CheckForNewEmails(bool readMessage = true)
        {
            Trace.TraceInformation("Initialize EMailIntegration Pop3Connector: CheckForNewEmails()");
            var mailMessages = new List<MailMessage>();
            Trace.TraceInformation("EMailIntegration Pop3Connector: CheckForNewEmails() Credentials: Username= " + this.Username);
            Pop3Client pop3Client = new Pop3Client
            {
                Host = Host,
                Username = this.Username,
                Password = this.Password,
            };
            // Both BuildParams overloads store -1 for an empty port setting, and the client's own
            // default port is then kept.
            if (Port != -1)
            {
                pop3Client.Port = this.Port;
            }

            if (this.EnableSsl)
            {
                pop3Client.SecurityOptions = SecurityOptions.SSLImplicit;
            }
            else
            {
                pop3Client.SecurityOptions = SecurityOptions.None;
            }

            try
            {
                int messageCount = pop3Client.GetMessageCount();
                Trace.TraceInformation("EMailIntegration Pop3Connector: Unread Messages: " + messageCount);

                // POP3 numbers messages from 1 up to the count, so the loop includes messageCount
                // itself.
                for (int messageNumber = 1; messageNumber <= messageCount; messageNumber++)
                {
                    MailMessage message = pop3Client.FetchMessage(messageNumber);

                    // The new id is the hash from GetHash, so messages with the same original id
                    // and date end up with the same id.
                    message.MessageId = GetHash(message);

                    mailMessages.Add(message);

                }

                return mailMessages;
            }
            catch(Exception ex)
            {
                if (CSettingsFactory.GetBoolean("EngineRunningInCloud", false))
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("POP3 protocol not certified for cloud environment");
                    Trace.TraceError("POP3 protocol not certified for cloud environment");
                }
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("Error EMailIntegration Pop3Connector: " + ex.Message + ex.StackTrace + (ex.InnerException == null ? string.Empty : ex.InnerException.Message + ex.InnerException.StackTrace));
                Trace.TraceError("Error EMailIntegration Pop3Connector: " + ex.Message + ex.StackTrace + (ex.InnerException == null ? string.Empty : ex.InnerException.Message + ex.InnerException.StackTrace));
                // throw; rethrows the same exception after logging, so callers still see the
                // failure with its original stack trace.
                throw;
            }
            finally
            {
                // Runs after both the return and the rethrow, so the client is disposed on every
                // path.
                pop3Client.Dispose();
                Trace.TraceInformation("Finalize EMailIntegration Pop3Connector: CheckForNewEmails() Disconnect Pop3 Client");
            }
        }
        private string GetHash(MailMessage msg)
        {
            int prime = 31;
            int result = 1;

            // Worked example: with a null MessageId the first step gives 31*1+0 = 31, and the
            // result is 961 plus the date's hash code. The arithmetic wraps on int overflow unless
            // checked arithmetic is enabled.
            result = prime * result + ((msg.MessageId == null) ? 0 : msg.MessageId.GetHashCode());
            result = prime * result + msg.Date.GetHashCode();

            return result.ToString();
        }

        public void BuildParams()
        {
            string strSecure = CSettingsFactory.Settings["EmailIntegrationEnableSSL"];
            string strPort = CSettingsFactory.Settings["EmailIntegrationPort"];

            if (!string.IsNullOrEmpty(strSecure))
            {
                // A value of 1 short-circuits before Convert.ToBoolean. Any other value must be
                // true or false, in any letter case, or Convert.ToBoolean throws a
                // FormatException, as it does for 0. An empty setting leaves EnableSsl unchanged.
                if (strSecure == "1" || Convert.ToBoolean(strSecure))
                {
                    EnableSsl = true;
                }
                else
                {
                    EnableSsl = false;
                }
            }

            // Convert.ToInt32 throws on non-numeric text. An empty setting gives -1, which
            // CheckForNewEmails treats as keeping the default port.
            Port = !string.IsNullOrEmpty(strPort) ? Convert.ToInt32(strPort) : -1;
            Host = CSettingsFactory.Settings["EmailIntegrationHost"];
            Username = CSettingsFactory.Settings["EmailIntegrationUsername"];
            var passwordEncrypted = CSettingsFactory.Settings["EmailIntegrationPassword"];
            // The stored setting is decrypted before use. An empty setting gives an empty password
            // without calling Encryption.DecryptString.
            Password = !string.IsNullOrEmpty(passwordEncrypted) ? Encryption.DecryptString(passwordEncrypted) : string.Empty;
        }

        public void BuildParams(EmailIntegrationConnectionModel emailIntegrationConnectionModel)
        {
            string strSecure = emailIntegrationConnectionModel.EmailIntegrationEnableSSL;
            string strPort = emailIntegrationConnectionModel.EmailIntegrationPort;

            if (!string.IsNullOrEmpty(strSecure))
            {
                // Unlike the settings overload, only exactly 1 enables SSL here; true yields
                // false, and an empty value leaves EnableSsl unchanged.
                EnableSsl = strSecure == "1";
            }

            Port = !string.IsNullOrEmpty(strPort) ? Convert.ToInt32(strPort) : -1;
            Host = emailIntegrationConnectionModel.EmailIntegrationHost;
            Username = emailIntegrationConnectionModel.EmailIntegrationUsername;
            var passwordEncrypted = emailIntegrationConnectionModel.EmailIntegrationPassword;
            // The model's password is expected in encrypted form, just like the stored setting.
            Password = !string.IsNullOrEmpty(passwordEncrypted) ? Encryption.DecryptString(passwordEncrypted) : string.Empty;
        }
    }
}
