using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Text;
using Prirenor.Injection;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.WFES.ExceptionManagement.WFE;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using PrireNor.UI.Util;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Messaging
{
    /// <summary>
    /// class to construct messages
    /// </summary>
    public class CMessageDeprecated : IDisposable
    {

        /// <summary>
        /// The message itself
        /// </summary>
        protected MailMessage message;

        /// <summary>
        /// The message template
        /// </summary>
        protected CMessageTemplate messageTemplate;

        /// <summary>
        /// The message To
        /// </summary>
        protected string sTo;

        /// <summary>
        /// The message From
        /// </summary>
        protected string sFrom;

        /// <summary>
        /// The message subject
        /// </summary>
        protected string sSubject;

        /// <summary>
        /// The message body
        /// </summary>
        protected string sBody;

        /// <summary>
        /// The SMTP server
        /// </summary>
        protected string sSMTPServer;

        /// <summary>
        /// The list of recipients
        /// </summary>
        protected List<string> alRecipients = new List<string>();

        /// <summary>
        /// The list of attachments
        /// </summary>
        protected List<string> alAttachments = new List<string>();

        /// <summary>
        /// Whether it is disposed or not
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Obtains or modifies the messages from.
        /// </summary>
        public string From
        {
            // Older message class: the body is always sent as HTML, through a plain SmtpClient on
            // SMTPServer, in a single attempt.
            get
            {
                return sFrom;
            }
            set
            {
                sFrom = value;
            }
        }

        /// <summary>
        /// Obtains or modifies the messages subject
        /// </summary>
        public string Subject
        {
            get
            {
                // With a template attached, subject and body are the template's resolved values
                // and the local fields are ignored.
                return (messageTemplate != null) ? messageTemplate.ResultantSubject : sSubject;
            }
            set
            {
                if (messageTemplate == null)
                    sSubject = value;
                else
                    messageTemplate.ResultantSubject = value;
            }
        }

        /// <summary>
        /// Obtains or modifies the messages body
        /// </summary>
        public string Body
        {
            get
            {
                return (messageTemplate != null) ? messageTemplate.ResultantBody : sBody;
            }
            set
            {
                if (messageTemplate == null)
                    sBody = value;
                else
                    messageTemplate.ResultantBody = value;
            }
        }

        /// <summary>
        /// Obtains or modifies the smtp server
        /// </summary>
        public string SMTPServer
        {
            get
            {
                return sSMTPServer;
            }
            set
            {
                sSMTPServer = value;
            }
        }

        /// <summary>
        /// Obtains or modifies the recipients
        /// </summary>
        public List<string> Recipients
        {
            get
            {
                return alRecipients;
            }
            set
            {
                alRecipients = value;
            }
        }

        /// <summary>
        /// Gets or sets attachment list
        /// </summary>
        public List<string> Attachments
        {
            get
            {
                return alAttachments;
            }
            set
            {
                alAttachments = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CMessageDeprecated()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sRecipients">Recipients</param>
        /// <param name="sSubject">Subject</param>
        /// <param name="sBody">Body</param>
        public CMessageDeprecated(string sRecipients, string sSubject, string sBody)
        {
            alRecipients = new List<string>(sRecipients.Replace(';', ',').Split(','));
            this.sSubject = sSubject;
            this.sBody = sBody;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="localMessageTemplate">Message template</param>
        /// <param name="sRecipients">Recipients</param>
        /// <param name="sRootEntityName">Root entity name</param>
        /// <param name="oSurrogateKey">Surrogate key</param>
        /// <param name="resolveMethod">Resolve method</param>
        public CMessageDeprecated(CMessageTemplate localMessageTemplate, string sRecipients, string sRootEntityName, object oSurrogateKey, parseTemplate resolveMethod)
        {
            messageTemplate = localMessageTemplate;
            CreateCMessage(sRecipients, sRootEntityName, oSurrogateKey, resolveMethod);
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            if (!disposed)
            {
                // The template is disposed with the message, so a template passed to the
                // constructor must not be reused afterwards.
                if (messageTemplate != null)
                    messageTemplate.Dispose();

                if (message != null)
                    message.Dispose();

                message = null;
                disposed = true;
            }
        }

        /// <summary>
        /// Send a messages
        /// </summary>
        public void send()
        {
            if (message != null)
                message.Dispose();
            message = new MailMessage();
            // Parsing From and opening attachments happen outside the try, so their errors are not
            // logged or wrapped.
            message.From = new MailAddress(From);
            message.Subject = Subject;
            message.Body = Body;
            // Always HTML here. Both literal backslash-n and real newlines become <br>.
            message.IsBodyHtml = true;
            message.Body = message.Body.Replace("\\n", "<br>");
            message.Body = message.Body.Replace("\n", "<br>");

            foreach (string attachmentFile in Attachments)
            {
                Attachment oAttachment = new Attachment(attachmentFile);

                message.Attachments.Add(oAttachment);
            }

            StringBuilder recipientsList = new StringBuilder();
            try
            {
                SmtpClient smtp = new SmtpClient(SMTPServer);

                // Joined with commas and the trailing comma removed, e.g. ["a@x", "b@y"] gives
                // "a@x,b@y". An empty list makes To.Add throw, which is then wrapped.
                foreach (string recipient in alRecipients)
                {
                    recipientsList.AppendFormat("{0},", recipient);
                }
                if (recipientsList.Length > 0)
                    recipientsList.Remove(recipientsList.Length - 1, 1);

                message.To.Add(recipientsList.ToString());

                //Send email copy
                if (!string.IsNullOrEmpty(CSettingsFactory.Settings["SendEmailCopyTo"]))
                {
                    // Only ';' separates configured copies, and empty entries are dropped.
                    string[] copiesTo = CSettingsFactory.Settings["SendEmailCopyTo"].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string email in copiesTo)
                    {
                        message.CC.Add(email);
                    }
                }

                //Always send to this email
                if (!string.IsNullOrEmpty(CSettingsFactory.Settings["SendEmailBCCTo"]))
                {
                    string[] copiesTo = CSettingsFactory.Settings["SendEmailBCCTo"].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string email in copiesTo)
                    {
                        message.Bcc.Add(email);
                    }
                }

                message.SkipRecipients();

                // Single attempt; any failure goes straight to the catch below.
                smtp.Send(message);
            }
            catch (Exception ex)
            {
                // Only the top-level exception message is logged; the inner exception travels in
                // the MailerException.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(ex.Message);
                message.Dispose();
                var sMessageError = string.Format(CResources.GetResourceString("CMessage_NotSend", "Could not send message to: {0} - Reason: {1}"), recipientsList, "Please see the log for more details");
                throw new MailerException(PrireNor.Defs.BaseApplicationException.ENumberError.MESSAGING_ERROR_SENDING_MESSAGE, sMessageError, ex);
            }
        }

        /// <summary>
        /// Create the message
        /// </summary>
        /// <param name="sRecipients">Recipients</param>
        /// <param name="sRootEntityName">Root entity name</param>
        /// <param name="oSurrogateKey">Surrogate key</param>
        /// <param name="resolveMethod">Resolve method</param>
        private void CreateCMessage(string sRecipients, string sRootEntityName, object oSurrogateKey, parseTemplate resolveMethod)
        {
            alRecipients = new List<string>(sRecipients.Replace(';', ',').Split(','));
            // Subscribed before resolveTemplate so the handler is called during this resolution.
            if (resolveMethod != null)
                messageTemplate.evtParseTemplate += resolveMethod.Invoke;
            messageTemplate.resolveTemplate(sRootEntityName, oSurrogateKey, this);
        }
    }
}
