/*
 * Builds an email from plain fields or from a message template and sends it with System.Net.Mail.
 * When a template is attached, Subject and Body read from and write to the template instead of the
 * local fields. Templates are found by id through the metadata manager, then created by reflection
 * from a type in an assembly loaded from disk, and given this message and the work item. send()
 * turns RTF bodies into HTML with embedded images, adds attachments, recipients and configured
 * copy addresses, then picks an SMTP client kind from settings and makes at most two attempts.
 * Send failures are logged and rethrown as MailerException.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Net.Mime;
using System.Reflection;
using System.Text;

using Prirenor.Injection;
using Prirenor.UtilCommon.FileUtil;
using PrireNor.Commons.Clients.SMTP;
using PrireNor.Defs;
using PrireNor.UI.Util;
using PrireNor.WFES.ExceptionManagement.WFE;
using PrireNor.WFES.Messaging.Util;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata;
using Prirenor.Metadata.MessageTemplate;

using PrireNor.Web.Interfaces.Integration.Messaging;

using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;

using MessageTemplate = Prirenor.Metadata.MessageTemplate.MessageTemplate;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.Messaging
{
    /// <summary>
    /// class to construct messages
    /// </summary>
    public class CMessage : IDisposable
    {
        /// <summary>
        /// The message itself
        /// </summary>
        protected System.Net.Mail.MailMessage message;

        /// <summary>
        /// The message template
        /// </summary>
        protected IMessageTemplate messageTemplate;

        /// <summary>
        /// The message From
        /// </summary>
        protected string sFrom;

        /// <summary>
        /// The message To
        /// </summary>
        protected string sTo;

        /// <summary>
        /// The message CC
        /// </summary>
        protected string sCC;

        /// <summary>
        /// The message BCC
        /// </summary>
        protected string sBCC;

        /// <summary>
        /// The message subject
        /// </summary>
        protected string sSubject;

        /// <summary>
        /// The message body
        /// </summary>
        protected string sBody;

        /// <summary>
        /// If this property is True the body format is html
        /// </summary>
        protected bool bHTMLFormat;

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
        /// Object to resolve variables
        /// </summary>
        protected CWorkItem m_workItem;

        /// <summary>
        /// Indicates if the object is disposed or not
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Obtains or modifies the messages from.
        /// </summary>
        public string From
        {
            get { return sFrom; }

            set { sFrom = value; }
        }

        /// <summary>
        /// Obtains or modifies the messages cc
        /// </summary>
        public string CC
        {
            get { return sCC; }

            set { sCC = value; }
        }

        /// <summary>
        /// Obtains or modifies the message bcc
        /// </summary>
        public string BCC
        {
            get { return sBCC; }
            set { sBCC = value; }
        }

        /// <summary>
        /// Obtains or modifies the messages subject
        /// </summary>
        public string Subject
        {
            get
            {
                // With a template present, sSubject is ignored entirely, so a value set before the
                // template was attached is not carried over.
                return (messageTemplate == null) ? sSubject : messageTemplate.getMessageSubject();
            }

            set
            {
                if (messageTemplate == null)
                    sSubject = value;
                else
                    messageTemplate.setMessageSubject(value);
            }
        }

        /// <summary>
        /// Used only on the RTF path of send(), in list order: each formatter receives the subject
        /// and the body produced by the one before it. The field is public and may be replaced or
        /// nulled, which send() tolerates.
        /// </summary>
        public List<IBodyFormater> BodyFormaters;
        /// <summary>
        /// Obtains or modifies the messages body
        /// </summary>
        public string Body
        {
            get
            {
                return (messageTemplate == null) ? sBody : messageTemplate.getMessageBody();
            }

            set
            {
                if (messageTemplate == null)
                    sBody = value;
                else
                    messageTemplate.setMessageBody(value);
            }
        }

        /// <summary>
        /// send() sets this to true whenever the body is RTF, so the flag stays true afterwards
        /// even if the caller set it false.
        /// </summary>
        public bool HTMLFormat
        {
            get { return bHTMLFormat; }
            set { bHTMLFormat = value; }
        }

        /// <summary>
        /// Obtains or modifies the smtp server
        /// </summary>
        public string SMTPServer
        {
            get { return sSMTPServer; }
            set { sSMTPServer = value; }
        }

        /// <summary>
        /// Obtains or modifies the recipients
        /// </summary>
        public List<string> Recipients
        {
            get { return alRecipients; }
            set { alRecipients = value; }
        }

        /// <summary>
        /// Read/write attachment list
        /// </summary>
        public List<string> Attachments
        {
            get { return alAttachments; }
            set { alAttachments = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="templateId">Template identifier</param>
        public CMessage(Guid templateId)
        {

            // GetMessageTemplate assigns the field itself as well as returning it; if no template
            // metadata is found it returns the field's current value, null here.
            messageTemplate = GetMessageTemplate(templateId);
            BodyFormaters = new List<IBodyFormater>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workItem">The work item instance to parse a text to replace with this items</param>
        /// <param name="sEntityContext">Entity context</param>
        public CMessage(CWorkItem workItem, string sEntityContext)
        {

            m_workItem = workItem;
            BodyFormaters = new List<IBodyFormater>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CMessage()
        {
            BodyFormaters = new List<IBodyFormater>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sRecipients">Recipients</param>
        /// <param name="sSubject">Subject</param>
        /// <param name="sBody">Body</param>
        public CMessage(string sRecipients, string sSubject, string sBody)
        {
            // Semicolons are normalised to commas before splitting, so "a@x;b@x,c@x" gives three
            // entries. Empty pieces are kept: "a@x;" gives "a@x" and "".
            alRecipients = new List<string>(sRecipients.Replace(';', ',').Split(','));
            this.sSubject = sSubject;
            this.sBody = sBody;
            BodyFormaters = new List<IBodyFormater>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="localMessageTemplate">Message template</param>
        /// <param name="sRecipients">Recipients</param>
        /// <param name="sEntityContext">Entity context</param>
        /// <param name="resolveMethod">Resolve method</param>
        public CMessage(IMessageTemplate localMessageTemplate, string sRecipients, string sEntityContext, parseTemplate resolveMethod)
        {
            messageTemplate = localMessageTemplate;
            // The template must be assigned first, because CreateCMessage resolves it through the
            // field.
            CreateCMessage(sRecipients, sEntityContext, resolveMethod);
            BodyFormaters = new List<IBodyFormater>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="templateGuid">Template identifier</param>
        /// <param name="sRecipients">Recipients</param>
        /// <param name="sEntityContext">Entity context</param>
        /// <param name="resolveMethod">Resolve method</param>
        public CMessage(Guid templateGuid, string sRecipients, string sEntityContext,
            parseTemplate resolveMethod = null, bool bHTMLFormat = true, CWorkItem workItem = null, MessageTemplate messageLegacy = null)

        {
            this.bHTMLFormat = bHTMLFormat;

            messageTemplate = GetMessageTemplate(templateGuid, messageLegacy);

            m_workItem = workItem;

            // A missing template is fatal for this constructor, unlike the Guid-only constructor,
            // which leaves the field null.
            if (messageTemplate == null)
                throw new ProcessException(BaseApplicationException.ENumberError.MESSAGING_TEMPLATE_NOT_FOUND, string.Format(CResources.GetResourceString("CMessage_TemplateNotFound", "Message Template (id:{0}) not found"), templateGuid));

            CreateCMessage(sRecipients, sEntityContext, resolveMethod);
            BodyFormaters = new List<IBodyFormater>();
        }

        /// <summary>
        /// Gets the message template
        /// </summary>
        /// <param name="templateGuid">Template identifier</param>
        /// <param name="messageLegacy">Optional template metadata entity. Is not provided it will be retrieved from database.</param>
        public IMessageTemplate GetMessageTemplate(Guid templateGuid, MessageTemplate messageLegacy = null)
        {
            // A supplied metadata entity is preferred, which avoids a metadata lookup.
            MessageTemplate oMsgTemplateInfo = messageLegacy ?? this.GetMessageTemplateInfo(templateGuid);
            if (oMsgTemplateInfo != null)
            {
                StringBuilder _dllFileName = null;

                // RelativeSearchPath may be absolute or relative to BaseDirectory. For example,
                // "C:\app\" and "bin" give "C:\app\bin\PrireNor.WFES.dll".
                if (AppDomain.CurrentDomain.RelativeSearchPath != null)
                {
                    //ACS WEB + ACS WIN
                    string _paths = string.Empty;
                    // A search path that already contains the base directory is treated as
                    // complete; otherwise it is appended to the base directory.
                    if (AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory))
                        _paths = AppDomain.CurrentDomain.RelativeSearchPath;
                    else
                        _paths = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;

                    _dllFileName = new StringBuilder(_paths + System.IO.Path.DirectorySeparatorChar + "PrireNor.WFES.dll");
                }
                else
                {
                    //BPM WEB + BPM WIN
                    _dllFileName = new StringBuilder(AppDomain.CurrentDomain.BaseDirectory + "PrireNor.WFES.dll");
                }

                // Assembly.LoadFrom throws if the computed file does not exist, so a wrong search
                // path surfaces here rather than returning null.
                Assembly dll = Assembly.LoadFrom(_dllFileName.ToString());
                if (dll != null)
                {
                    // GetType returns null for an unknown name, and Activator.CreateInstance then
                    // throws. The arguments must match that type's constructor: id, type code with
                    // 0 when null, first mail's subject and body defaulting to "", this message,
                    // and the work item. An empty Mails list throws when indexed.
                    Type classNameType = dll.GetType("PrireNor.WFES.Messaging.Util.MessageTemplate");
                    messageTemplate = (IMessageTemplate)Activator.CreateInstance(classNameType, new object[] {
                    UtilCommons.NullToGuid(oMsgTemplateInfo.Id),
                    (EMessageTemplateType)UtilCommons.NullToInt(oMsgTemplateInfo.Type, 0),
                    UtilCommons.NullToString(oMsgTemplateInfo.Mails[0].Subject, ""),
                    UtilCommons.NullToString(oMsgTemplateInfo.Mails[0].Body, ""),
                    this,
                    m_workItem
                });
                }
            }
            // Returns the field, so when no metadata is found the previously held template,
            // possibly null, comes back unchanged.
            return messageTemplate;
        }
        
        /// <summary>
        /// Gets the message template information
        /// </summary>
        /// <param name="templateGuid">Template identifier</param>
        /// <returns></returns>
        private MessageTemplate GetMessageTemplateInfo(Guid templateGuid)
        {
            // FullLoad is requested so that the Mails collection read in GetMessageTemplate is
            // loaded with the template.
            IMetadataManager manager = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service;
            return manager.GetById<MessageTemplate>(templateGuid, LoadType.FullLoad);            
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        public void Dispose()
        {
            //Dispose of unmanaged resources.
            if (!_disposed)
            {
                // Only the reference is dropped; a second call does nothing because of the flag.
                message = null;
                _disposed = true;
            }
        }

        /// <summary>
        /// Send a messages
        /// </summary>
        public void send()
        {
            // A new MailMessage is built on every call, and an invalid or null From makes the
            // MailAddress constructor throw before anything is sent.
            message = new MailMessage();
            message.From = new MailAddress(From);

            message.Subject = Subject;
            // The final subject is the HTMLCode conversion of Subject; the assignment above is
            // overwritten.
            message.Subject = new RTFTanslator(string.Empty).HTMLCode(Subject);

            // The whole CC string goes to a single Add, which accepts a comma-separated list of
            // addresses.
            if ((!string.IsNullOrEmpty(sCC)) && (sCC.Trim() != string.Empty))
                message.CC.Add(sCC);

            if ((!string.IsNullOrEmpty(sBCC)) && (sBCC.Trim() != string.Empty))
                message.Bcc.Add(sBCC);

            message.Body = Body;
            // The marker must start at index 1 or later: "{\rtf1..." has it at index 2 and counts
            // as RTF, but a body beginning with "rtf1" does not.
            if (message.Body.IndexOf(@"rtf1", System.StringComparison.Ordinal) >= 1)
            {
                RTFTanslator translator = new RTFTanslator(message.Body);
                message.Body = translator.GetHTML();
                if (BodyFormaters != null)
                    foreach (IBodyFormater formater in BodyFormaters)
                        message.Body = formater.Format(message.Subject, message.Body);
                // Forces the HTML branch below, so the converted body is sent as HTML.
                HTMLFormat = true;

                // The view copies the body as it is now; the line-break and euro replacements
                // further down change only message.Body, not this view.
                AlternateView alt = AlternateView.CreateAlternateViewFromString(message.Body, null, "text/html");
                for (int idx = 0; idx < translator.ImageStreams.Count; idx++)
                {
                    // Each image stream the translator extracted becomes an inline resource, with
                    // its content type derived from the matching extension entry.
                    LinkedResource imagelr = new LinkedResource(translator.ImageStreams[idx],
                        translateImageExtesionToContentType(translator.ImageFileExtesion[idx]))
                    {
                        TransferEncoding = TransferEncoding.Base64,
                        ContentId = (idx + 1).ToString().PadLeft(7, '0')
                    };
                    alt.LinkedResources.Add(imagelr);
                }
                message.AlternateViews.Add(alt);
            }
            if (HTMLFormat)
            {
                message.IsBodyHtml = true;
                // The literal two-character sequence backslash-n is replaced before real newlines,
                // so both kinds end up as <br>.
                message.Body = message.Body.Replace("\\n", "<br>");
                message.Body = message.Body.Replace("\n", "<br>");
                message.Body = message.Body.Replace("€", "&euro;");
            }
            else
                message.IsBodyHtml = false;

            foreach (string attachmentFile in Attachments)
            {
                // Each path is validated before Attachment opens the file, so a rejected path
                // stops the send before any attachment is opened.
                PathValidationExtension.ValidatePathTraversalAttack(attachmentFile);

                Attachment oAttachment = new Attachment(attachmentFile);

                message.Attachments.Add(oAttachment);
            }

            // Declared outside the try so the catch block can quote the recipients in its error
            // text.
            StringBuilder recipientsList = new StringBuilder();
            try
            {
                foreach (string recipient in alRecipients)
                {
                    recipientsList.AppendFormat("{0},", recipient);
                }

                // Removes the trailing comma: ["a@x","b@x"] gives "a@x,b@x,", then "a@x,b@x". An
                // empty list leaves an empty string for To.Add.
                if (recipientsList.Length > 0)
                    recipientsList.Remove(recipientsList.Length - 1, 1);

                message.To.Add(recipientsList.ToString());

                //Send email copy
                if (!string.IsNullOrEmpty(CSettingsFactory.Settings["SendEmailCopyTo"]))
                {
                    // Only semicolons separate the configured addresses, and empty entries are
                    // dropped, so "a@x;;b@x" adds two CC addresses.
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

                // UTF-8 is set for both subject and body so non-ASCII text survives transport.
                message.BodyEncoding = Encoding.UTF8;
                message.SubjectEncoding = Encoding.UTF8;
                // Any smtpType other than "SMTPAuth", including the default "SMTPRelay", uses the
                // plain SMTPClient, and a missing SMTPServer setting falls back to "LOCALHOST".
                string smptType = CSettingsFactory.GetValue<string>("smtpType", "SMTPRelay");
                string server = CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST";
                string emailPassword = CSettingsFactory.Settings["smtpPassword"];
                string userName = CSettingsFactory.Settings["smtpAccount"];
                string emailAddress = CSettingsFactory.Settings["smtpSenderAcc"];
                bool enableSsl = CSettingsFactory.GetBoolean("smtpEnableSsl", false);
                IMailClient smtpClient;
                switch (smptType)
                {
                    case "SMTPAuth":
                        smtpClient = new SMTPClientAuth();
                        // Under SMTPAuth the sender becomes the configured smtpSenderAcc account
                        // unless the server string is exactly "smtp.sendgrid.net"
                        // (case-sensitive), which keeps the caller's From.
                        if (!server.Equals("smtp.sendgrid.net"))
                            message.From = new MailAddress(emailAddress);
                        break;                

                    default:
                        smtpClient = new SMTPClient();
                        break;
                }

                bool emailSent = false;
                int cont = 0;
                int sleep = 0;
                // A new client is created on each attempt, and the delay is applied after creation
                // and before sending.
                do
                {
                    try
                    {
                        // Create client
                        var smtpSender = smtpClient.getClientSMTP(server, userName, emailPassword, enableSsl);
                        //Wait
                        if (sleep != 0)
                            System.Threading.Thread.Sleep(sleep);
                        //Send
                        smtpSender.Send(message);
                        // The client is disposed only after a successful send.
                        smtpSender.Dispose();
                        emailSent = true;
                    }
                    catch (Exception ex)
                    {
                        // Trace: first failure sets cont to 1 and sleep to 5000 ms, and the loop
                        // retries. A second failure makes cont 2 and rethrows into the outer catch
                        // below.
                        cont++;
                        sleep = 5000;
                        if (cont > 1)
                        {
                            throw ex;
                        }
                    }

                    if (cont > 1 && emailSent == false)
                    {
                        emailSent = true;
                    }
                }
                while (emailSent == false);
            }
            catch (Exception ex)
            {
                // This local hides the message field inside the catch block. Messages from the
                // whole inner-exception chain are concatenated with no separator.
                var message = new StringBuilder();
                for (var exception = ex; exception != null; exception = exception.InnerException)
                {
                    message.Append(exception.Message);
                }

                // The full error chain goes only to the event log.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(message.ToString());

                // The caller's text names the recipients but not the cause, which is kept as the
                // inner exception of the MailerException.
                string sMessageError = string.Format(CResources.GetResourceString("CMessage_NotSend", "Could not send message to: {0} - Reason: {1}"), recipientsList, "Please see the log for more details");
                throw new MailerException(BaseApplicationException.ENumberError.MESSAGING_ERROR_SENDING_MESSAGE, sMessageError, ex);
            }
            finally
            {
                // Runs whether or not sending succeeded, releasing the files opened by the
                // attachments; this refers to the field, because the catch-block local is out of
                // scope.
                foreach (System.Net.Mail.Attachment attachmentToDispose in message.Attachments)
                {
                    attachmentToDispose.Dispose();
                }
            }
        }

        /// <summary>
        /// translate windows partial Image extesion to html image content type
        /// </summary>
        /// <param name="partialExtesion">Image file partial extesion</param>
        /// <returns>string whit html image content type</returns>
        private string translateImageExtesionToContentType(string partialExtesion)
        {
            // Mapping: "" gives "image/jpeg", "jp" gives "image/jpg", "\pn" gives "image/png", and
            // any other value gives an empty string.
            string result = string.Empty;
            if (partialExtesion == string.Empty) // Is JPG picture
                result = @"image/jpeg";
            else if (partialExtesion.StartsWith("j"))
                result = @"image/" + partialExtesion + "g";
            else
                if (partialExtesion.StartsWith(@"\p"))
                result = @"image/" + partialExtesion.Substring(1) + "g";
            return result;

        }

        /// <summary>
        /// Create the message
        /// </summary>
        /// <param name="sRecipients">Recipients</param>
        /// <param name="sEntityContext">Entity context</param>
        /// <param name="resolveMethod">Resolve method</param>
        private void CreateCMessage(string sRecipients, string sEntityContext, parseTemplate resolveMethod)
        {
            // Recipients are parsed the same way as in the string constructor. resolveTemplate
            // requires messageTemplate to be non-null and receives this message and the current
            // work item.
            alRecipients = new List<string>(sRecipients.Replace(';', ',').Split(','));
            messageTemplate.resolveTemplate(sEntityContext, this, m_workItem);
        }
    }
}
