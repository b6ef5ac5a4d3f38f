/*
 * Sends an EmailMessage through IMailService and turns the outcome into a bool. Any exception is
 * logged and reported as false instead of reaching the caller.
 */
using PrireNor.Authentication.Authenticator.MFA.Providers.Email.Model;
using PrireNor.Authentication.Options;
using PrireNor.Defs.Mail;
using Prirenor.Injection.Attributes;
using Prirenor.Trace;
using System;

namespace PrireNor.Authentication.Authenticator.MFA.Providers.Email.SubTypes
{
    [DefaultLifetimeScope(LifetimeScopeType.Transient)]
    internal class SMTPServer : IMFAEmailVerify
    {
        private readonly IMailService _mailService;
        private readonly IAuthenticationLogger _authenticationLogger;
        public SMTPServer(
            IOptionsManager optionsManager,
            IMailService mailService)
        {
            _mailService = mailService;
            // The logger is built here from the options and the Authentication trace category, not
            // taken from the injector.
            _authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
        }
        public bool SendEmail(EmailMessage message)
        { 
            return SendEmails(message); 
        }
        /// <summary>
        /// True means the whole try block finished. If TraceInfo throws after the mail has gone
        /// out, the catch still returns false.
        /// </summary>
        private bool SendEmails(EmailMessage emailData)
        {
            try
            {
                // send the message
                _mailService.SendEmailBasic(emailData.Email_To, emailData.Email_Subject, emailData.Email_Message);
                _authenticationLogger.TraceInfo("SMTP Message Sent");
            }
            catch (Exception ex)
            {
                // Only the exception message is traced; the stack trace and inner exceptions are
                // not.
                _authenticationLogger.TraceError("Exception: " + ex.Message);
                return false;
            }
            return true;
        }
    }
}
