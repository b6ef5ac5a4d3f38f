/*
 * Sends one test email to check an SMTP configuration and reports the outcome instead of throwing.
 * The model's type string picks a mail client through the injected IEmailConfigurationSMTP, and
 * that client builds an SmtpClient from the host, username, password and SSL flag. Any exception
 * from building the SmtpClient or sending is logged to the event log with its inner message and
 * stack trace. It is then returned as a failed result carrying the exception message.
 */
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using System;
using System.Net.Mail;
using PrireNor.Commons.Clients.SMTP;
using Prirenor.MD.BusinessLogic.EmailConfiguration.Interfaces;
using Prirenor.MD.BusinessLogic.EmailConfiguration.Models;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace Prirenor.MD.BusinessLogic.EmailConfiguration
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class EmailConfigurationFacade : IEmailConfigurationFacade
    {
        private readonly IEventLogService _eventLogService;
        private readonly IEmailConfigurationSMTP _typeClientFactory;

        public EmailConfigurationFacade(IEmailConfigurationSMTP typeClientFactory, IEventLogService eventLogService)
        {
            _typeClientFactory = typeClientFactory;
            _eventLogService = eventLogService;
        }

        public EmailConfigurationConnectionResult TestSendEmail(EmailConfigurationConnectionModel emailConfigurationConnectionModel)
        {
            var sucess = true;
            var messageError = string.Empty;

            // This call sits outside the try block, so a failure to resolve the client type
            // propagates to the caller rather than becoming a failed result.
            var  iClient = _typeClientFactory.GetInstance(emailConfigurationConnectionModel.EmailConfigurationType);


            try
            {
                string emailConfigurationUsername = emailConfigurationConnectionModel.EmailConfigurationUsername;
                string emailConfigurationHost = emailConfigurationConnectionModel.EmailConfigurationHost;
                string emailConfigurationPassword = emailConfigurationConnectionModel.EmailConfigurationPassword;
                bool emailConfigurationEnableSsl = emailConfigurationConnectionModel.EmailConfigurationEnableSSL;
                string emailConfigurationFrom = emailConfigurationConnectionModel.EmailConfigurationFrom;
                string emailConfigurationTo = emailConfigurationConnectionModel.EmailConfigurationTo;

                SmtpClient smtp = iClient.getClientSMTP(emailConfigurationHost, emailConfigurationUsername, emailConfigurationPassword, emailConfigurationEnableSsl);
                string subject = "Test - Send mail with SMTP Auth (Prirenor)";
                // The body repeats the host, account and SSL flag but not the password, so the
                // received mail shows which settings were tested.
                string body = "*** This is an automatically generated email, please do not reply ***" + Environment.NewLine
                    + Environment.NewLine
                    + Environment.NewLine
                    + "This is a test of configuration SMTP Auth in Prirenor." + Environment.NewLine
                    + "  Configuration:" + Environment.NewLine
                    + "-> Server:     " + emailConfigurationHost + Environment.NewLine
                    + "-> Account:    " + emailConfigurationUsername + Environment.NewLine
                    + string.Format("-> EnableSSL:  {0}{1}{2}", emailConfigurationEnableSsl, Environment.NewLine, Environment.NewLine)
                    + "***This is an automatically generated email, please do not reply ***";

                smtp.Send(emailConfigurationFrom, emailConfigurationTo, subject, body);
                sucess = true;

            }
            catch (Exception ex)
            {
                sucess = false;
                messageError = ex.Message;

                // Only the immediate inner exception is added, after a dash; causes nested deeper
                // than that are not logged.
                var parentMessage = ex.InnerException != null ? ("-" + ex.InnerException.Message) : string.Empty;
                _eventLogService.WriteErrorInEventLog("Error:" + messageError + parentMessage + "\r\n Call stack: " + ex.StackTrace);

            }
            // MessageError stays empty on success. On failure it holds only the outer exception
            // message, not the inner one or the stack trace.
            return new EmailConfigurationConnectionResult
            {
                Successful = sucess,
                MessageError = messageError
            };
        }

    }
}
