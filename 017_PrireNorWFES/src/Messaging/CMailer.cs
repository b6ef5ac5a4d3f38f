/*
 * Sends e-mail for legacy callers that pass loosely typed arguments, and for callers of the mail
 * service interface. Each public static sendEmail overload hands its arguments to the Resolve
 * method for the same number of arguments. That method checks the runtime types in a fixed order,
 * returns the first private handler whose pattern fits, and otherwise throws ArgumentException.
 * Handlers cast the arguments back, turn an integer legacy template id into a metadata template,
 * and forward to shared senders. Those senders check the EnableEmail setting, fill a CMessage or
 * CMessageDeprecated with the SMTP server and sender, send it and dispose it. The class has no
 * fields, so nothing is kept between calls, and settings are read through CSettingsFactory at each
 * send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Web;
using PrireNor.Web.Interfaces.MessageTemplate;
using Prirenor.Settings;
using Prirenor.Trace;
using Prirenor.UtilCommon;
using PrireNor.Organization;
using PrireNor.Defs.Mail;
using PrireNor.Defs;
using PrireNor.PAL;
using PrireNor.Globalization;
using PrireNor.Log;
using Prirenor.Injection;
using Prirenor.Metadata.Interfaces;
using PrireNor.Rules;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.MessageTemplate;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.WFES.Messaging
{
    /// <summary>
    /// Registered as the default IMailService implementation with a lifetime-scoped instance.
    /// Because instances carry no state, the static legacy entry points create throwaway instances
    /// with new to reach the explicitly implemented interface members.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class CMailer : IMailService
    {
        /// <summary>
        /// These are the delegate shapes for the legacy dispatch. Each Resolve method returns one
        /// of them for its argument count, and a method group such as
        /// SendEmailByIdTemplateAndParseTemplate binds to the overload whose parameter count
        /// matches the delegate type.
        /// </summary>
        public delegate void SendMailBy3Parameters(object parameter1, object parameter2, object parameter3);
        public delegate void SendMailBy4Parameters(object parameter1, object parameter2, object parameter3, object parameter4);
        public delegate void SendMailBy5Parameters(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5);
        public delegate void SendMailBy6Parameters(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6);
        public delegate void SendMailBy7Parameters(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6, object parameter7);
        public delegate void SendMailBy8Parameters(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6, object parameter7, object parameter8);

        #region Legacy Methods

        #region sendEmail

        /// <summary>
        /// Only three strings (recipients, subject, body) are accepted. A null in any position
        /// fails its is-check, so a null subject or body throws ArgumentException rather than
        /// sending.
        /// </summary>
        public static SendMailBy3Parameters ResolveSendMailBy3Parameters(object parameter1, object parameter2, object parameter3)
        {
            if (parameter1 is string && parameter2 is string && parameter3 is string)
            {
                return SendEmailBasic;
            }
            throw new ArgumentException("call to sendMail invalid");
        }

        /// <summary>
        /// Resolution happens before any work, so an invalid argument combination throws before
        /// settings are read or anything is sent.
        /// </summary>
        public static void sendEmail(object parameter1, object parameter2, object parameter3)
        {
            SendMailBy3Parameters sendMailBy3Parameters = ResolveSendMailBy3Parameters(parameter1, parameter2, parameter3);
            sendMailBy3Parameters(parameter1, parameter2, parameter3);
        }

        /// <summary>
        /// Casts the arguments back to strings and reaches the interface implementation through a
        /// cast, because an explicitly implemented member cannot be called on the class type. The
        /// EnableEmail check happens there.
        /// </summary>
        private static void SendEmailBasic(object parameter1, object parameter2, object parameter3)
        {
            var sRecipients = (string)parameter1;
            var sSubject = (string)parameter2;
            var sBody = (string)parameter3;
            ((IMailService)new CMailer()).SendEmailWithAttachments(sRecipients, sSubject, sBody, null);
        }

        /// <summary>
        /// Patterns are tested top to bottom and the first match wins. Only a boxed Int32 passes
        /// the integer checks, so a long or short template id falls through to the exception. The
        /// second pattern accepts any non-null fourth value as the surrogate key, including a work
        /// item. Its second argument is an int, so it cannot overlap the two later patterns, whose
        /// second argument is a string.
        /// </summary>
        public static SendMailBy4Parameters ResolveSendMailBy4Parameters(object parameter1, object parameter2, object parameter3, object parameter4)
        {
            if (parameter1 is CAPIWorkItem && parameter2 is string && parameter3 is Int32 && parameter4 is string)
            {
                return SendEmailByCAPIWorkItemAndidTemplate;
            }
            if (parameter1 is string && parameter2 is Int32 && parameter3 is string && parameter4 != null)
            {
                return SendEmailByIdTemplateAndsRootEntityName;
            }
            // A work item as the fourth argument: the template GUID form.
            if (parameter1 is string && parameter2 is string && parameter3 is string && parameter4 is CAPIWorkItem)
            {
                return SendEmailByGuid;
            }
            if (parameter1 is string && parameter2 is string && parameter3 is string && parameter4 is string[])
            {
                return SendEmailWithAttachments;
            }
            throw new ArgumentException("call to sendMail invalid");
        }

        /// <summary>
        /// Takes the work item from the fourth position and the template GUID from the second. The
        /// recipients come from the first argument.
        /// </summary>
        private static void SendEmailByGuid(object parameter1, object parameter2, object parameter3, object parameter4)
        {
            var workItem = (CAPIWorkItem)parameter4;
            string sRecipients = (string)parameter1;
            Guid iTemplateId;
            // The string form of the second argument is parsed, so either a Guid or a GUID string
            // works. If parsing fails, the method returns without sending and without error.
            if (Guid.TryParse(parameter2.ToString(), out iTemplateId))
            {
                var legacyTemplate = LoadLegacyMessageTemplate(iTemplateId);
                // Instead of building a CMessage, this path hands the template, recipients, case
                // id and base entity id to the rule evaluator resolved from the service locator.
                // This method does not check EnableEmail itself.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IMessageTemplateRuleEvaluator>.Service.ProcessMessageFromRule(legacyTemplate, workItem, sRecipients, workItem.IdCase, workItem.Scope.getBaseEntity(true).getIdEnt());
            }
        }

        /// <summary>
        /// Uses the same dispatch-then-invoke pattern as the three-argument overload.
        /// </summary>
        public static void sendEmail(object parameter1, object parameter2, object parameter3, object parameter4)
        {
            SendMailBy4Parameters sendMailBy4Parameters = ResolveSendMailBy4Parameters(parameter1, parameter2, parameter3, parameter4);
            sendMailBy4Parameters(parameter1, parameter2, parameter3, parameter4);
        }

        private static void SendEmailByCAPIWorkItemAndidTemplate(object parameter1, object parameter2, object parameter3, object parameter4)
        {
            CAPIWorkItem workItem = (CAPIWorkItem)parameter1;
            string sRecipients = (string)parameter2;
            var iTemplateId = (int)parameter3;
            string sSubject = (string)parameter4;
            // LoadLegacyMessageTemplate returns null when no template carries this legacy id. The
            // next line reads its Id, so an unknown id ends in a NullReferenceException; the same
            // holds for every int-id handler below.
            var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateId);
            // The integer id is used only to find the template; from here on the template's Guid
            // identifies it. The value read as the subject is passed on as the entity context of
            // sendEmailByGuid.
            sendEmailByGuid(workItem, sRecipients, legacyMessageTemplate.Id.Value, sSubject, legacyMessageTemplate);
        }

        private static void SendEmailByIdTemplateAndsRootEntityName(object parameter1, object parameter2, object parameter3, object parameter4)
        {
            var sRecipients = (string)parameter1;
            var iTemplateId = (int)parameter2;
            var sRootEntityName = (string)parameter3;
            // The surrogate key stays untyped. SendEmailByGuidAndSurrogateKey decides by its
            // runtime type whether to send with a work item or through the template-rendering
            // path.
            var oSurrogateKey = parameter4;
            var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateId);
            SendEmailByGuidAndSurrogateKey(sRecipients, legacyMessageTemplate.Id.Value, sRootEntityName, oSurrogateKey);
        }

        /// <summary>
        /// Sends a plain message without a template: the body goes out as HTML, and each string
        /// entry of the array is added as an attachment.
        /// </summary>
        private static void SendEmailWithAttachments(object parameter1, object parameter2, object parameter3, object parameter4)
        {
            var sRecipients = (string)parameter1;
            var sSubject = (string)parameter2;
            var sBody = (string)parameter3;
            var sAttachments = (string[])parameter4;

            // EnableEmail is read with true as the default argument. When it resolves to false,
            // the call silently does nothing.
            if (CSettingsFactory.GetBoolean("EnableEmail", true))
            {
                //-------------------------------------------------------------------------------
                // configure and send the mesage
                var message = new CMessage(sRecipients, sSubject, sBody)
                {
                    HTMLFormat = true,
                    SMTPServer = CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST",
                    From = CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example",
                };
                // The ?? only covers a missing setting. Worked example: if SMTPSenderAcc is
                // absent, the literal default sender is used. If SMTPSenderAcc is set to an empty
                // string, it survives the ??, has length 0, and is replaced here by the
                // do-not-reply address.
                if (message.From.Length == 0) // default option
                {
                    message.From = "donotreply@mailsender.example";
                }
                // add attachments
                if (sAttachments != null)
                {
                    foreach (var attachment in sAttachments)
                    {
                        message.Attachments.Add(attachment);
                    }
                }

                //Process and send the message
                message.send();
                // Dispose is reached only after send returns.
                message.Dispose();
            }
        }

        #endregion

        #region sendEmail

        /// <summary>
        /// Only the first four arguments are type-checked. The handler casts the fifth to
        /// parseTemplate, so null is accepted and any other non-delegate type throws
        /// InvalidCastException there.
        /// </summary>
        public static SendMailBy5Parameters ResolveSendMailBy5Parameters(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5)
        {
            if (parameter1 is string && parameter2 is Int32 && parameter3 is string && parameter4 != null)
            {
                // This method group binds to the five-parameter overload because the return type
                // is SendMailBy5Parameters.
                return SendEmailByIdTemplateAndParseTemplate;
            }
            throw new ArgumentException("call to sendMail invalid");
        }

        public static void sendEmail(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5)
        {
            SendMailBy5Parameters sendMailArg = ResolveSendMailBy5Parameters(parameter1, parameter2, parameter3, parameter4, parameter5);
            sendMailArg(parameter1, parameter2, parameter3, parameter4, parameter5);
        }

        private static void SendEmailByIdTemplateAndParseTemplate(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5)
        {
            var sRecipients = (string)parameter1;
            var iTemplateId = (int)parameter2;
            var sRootEntityName = (string)parameter3;
            var oSurrogateKey = parameter4;
            // The parse callback may be null; it is passed through unchanged to the
            // CMessageDeprecated built further down.
            var resolveMethod = (parseTemplate)parameter5;

            var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateId);

            // Goes through the five-argument SendEmailByGuidComplex overload, which supplies the
            // SMTP server and sender from settings and no attachments.
            SendEmailByGuidComplex(sRecipients, legacyMessageTemplate.Id.Value, sRootEntityName, oSurrogateKey, resolveMethod);
        }

        #endregion

        #region sendEmail

        /// <summary>
        /// Four patterns are tried in order. The first takes a work item plus CC, BCC, recipients,
        /// an int template id and an entity context. The second takes CC, BCC and recipients as
        /// strings, an int id, a root entity name and any non-null key. The third and fourth carry
        /// an attachment array in the fifth position and leave the sixth, the parse callback,
        /// unchecked.
        /// </summary>
        public static SendMailBy6Parameters ResolveSendMailBy6Parameters(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6)
        {
            if (parameter1 is CAPIWorkItem && parameter2 is string && parameter3 is string && parameter4 is string && parameter5 is Int32 && parameter6 is string)
            {
                return SendEmailBasicByCAPIWorkItemAndIdTemplateAndContext;
            }
            if (parameter1 is string && parameter2 is string && parameter3 is string && parameter4 is Int32 && parameter5 is string && parameter6 != null)
            {
                return SendEmailBasicByidTemplateAndRootEntityAndSurrogateKey;
            }
            if (parameter1 is string && parameter2 is Int32 && parameter3 is string && parameter4 != null && parameter5 is string[])
            {
                // Binds to the six-parameter overload of SendEmailByIdTemplateAndParseTemplate,
                // selected by the SendMailBy6Parameters return type.
                return SendEmailByIdTemplateAndParseTemplate;
            }
            // The root entity and key must be either both present (a string and a non-null value)
            // or both null. Example: ("a@x", template, null, null, files, null) fails the first
            // half but matches the second. A name with a null key, or a key without a name,
            // matches neither half and throws.
            if ((parameter1 is string && parameter2 is CMessageTemplate && parameter3 is string && parameter4 != null && parameter5 is string[]) || (parameter1 is string && parameter2 is CMessageTemplate && parameter3 == null && parameter4 == null && parameter5 is string[]))
            {
                return SendEmailByIdTemplateAndParseTemplateWithCMessageTemplate;
            }

            throw new ArgumentException("call to sendMail invalid");
        }

        public static void sendEmail(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6)
        {
            SendMailBy6Parameters sendMailArg = ResolveSendMailBy6Parameters(parameter1, parameter2, parameter3, parameter4, parameter5, parameter6);
            sendMailArg(parameter1, parameter2, parameter3, parameter4, parameter5, parameter6);
        }

        private static void SendEmailBasicByCAPIWorkItemAndIdTemplateAndContext(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6)
        {
            var workItem = (CAPIWorkItem)parameter1;
            string sCC = (string)parameter2;
            string sBCC = (string)parameter3;
            string sRecipients = (string)parameter4;
            var iTemplateId = (int)parameter5;
            string sEntityContext = (string)parameter6;
            var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateId);
            // Forwards to the lowercase six-argument sender, which takes the sender address only
            // from settings.
            sendEmailByGuidAndEntityContext(workItem, sCC, sBCC, sRecipients, legacyMessageTemplate.Id.Value, sEntityContext);
        }

        private static void SendEmailBasicByidTemplateAndRootEntityAndSurrogateKey(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6)
        {
            var sCC = (string)parameter1;
            var sBCC = (string)parameter2;
            var sRecipients = (string)parameter3;
            var iTemplateId = (int)parameter4;
            var sRootEntityName = (string)parameter5;
            var oSurrogateKey = parameter6;
            var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateId);
            // The argument order changes here: recipients move to the front, ahead of CC and BCC.
            SendEmailByGuidAndRootEntityName(sRecipients, sCC, sBCC, legacyMessageTemplate.Id.Value, sRootEntityName, oSurrogateKey);
        }

        private static void SendEmailByIdTemplateAndParseTemplate(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6)
        {
            var sRecipients = (string)parameter1;
            var iTemplateId = (int)parameter2;
            var sRootEntityName = (string)parameter3;
            var oSurrogateKey = parameter4;
            var sAttachments = (string[])parameter5;
            var resolveMethod = (parseTemplate)parameter6;
            var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateId);
            SendEmailByGuidWithAttachments(sRecipients, legacyMessageTemplate.Id.Value, sRootEntityName, oSurrogateKey, sAttachments, resolveMethod);
        }

        /// <summary>
        /// Unlike the int-id handlers, this uses the template object directly, so no metadata
        /// lookup happens. The server and sender come from settings, and everything is passed on as
        /// the eight-argument handler's object parameters.
        /// </summary>
        private static void SendEmailByIdTemplateAndParseTemplateWithCMessageTemplate(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6)
        {
            var sRecipients = (string)parameter1;
            var template = (CMessageTemplate)parameter2;
            var sRootEntityName = (string)parameter3;
            var oSurrogateKey = parameter4;
            var sAttachments = (string[])parameter5;
            var resolveMethod = (parseTemplate)parameter6;
            var smtpServer = CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST";
            var from = CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example";
            SendEmailAdvanceByCMessageTemplateAndRootEntity(sRecipients, smtpServer, from, template, sRootEntityName, oSurrogateKey, sAttachments, resolveMethod);
        }

        #endregion

        #region sendEmail

        /// <summary>
        /// In the first pattern, recipients are fourth and the sender fifth; in the second,
        /// recipients come first and the sender fourth. Both put the int template id just before
        /// the entity name.
        /// </summary>
        public static SendMailBy7Parameters ResolveSendMailBy7Parameters(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6, object parameter7)
        {
            if (parameter1 is CAPIWorkItem && parameter2 is string && parameter3 is string && parameter4 is string && parameter5 is string && parameter6 is Int32 && parameter7 is string)
            {
                return SendEmailMultipleRecipientsByIdTemplateAndEntityContext;
            }
            if (parameter1 is string && parameter2 is string && parameter3 is string && parameter4 is string && parameter5 is Int32 && parameter6 is string && parameter7 != null)
            {
                return SendEmailMultipleRecipientsByIdTemplateAndRootEntity;
            }
            throw new ArgumentException("call to sendMail invalid");
        }

        public static void sendEmail(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6, object parameter7)
        {
            SendMailBy7Parameters sendMailArg = ResolveSendMailBy7Parameters(parameter1, parameter2, parameter3, parameter4, parameter5, parameter6, parameter7);
            sendMailArg(parameter1, parameter2, parameter3, parameter4, parameter5, parameter6, parameter7);
        }

        private static void SendEmailMultipleRecipientsByIdTemplateAndEntityContext(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6, object parameter7)
        {
            var workItem = (CAPIWorkItem)parameter1;
            var sCC = (string)parameter2;
            var sBCC = (string)parameter3;
            var sRecipients = (string)parameter4;
            // The sender must be a string to pass the resolver, but it may be empty. In that case
            // SendEmailByGuidAndEntityContext falls back to the configured sender.
            var from = (string)parameter5;

            var iTemplateId = (int)parameter6;
            var sEntityContext = (string)parameter7;
            var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateId);
            SendEmailByGuidAndEntityContext(workItem, sCC, sBCC, from, sRecipients, legacyMessageTemplate.Id.Value, sEntityContext);
        }

        private static void SendEmailMultipleRecipientsByIdTemplateAndRootEntity(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6, object parameter7)
        {
            var sRecipients = (string)parameter1;
            var sCC = (string)parameter2;
            var sBCC = (string)parameter3;
            var from = (string)parameter4;
            var iTemplateId = (int)parameter5;
            var sRootEntityName = (string)parameter6;
            var oSurrogateKey = parameter7;
            var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateId);
            // SendEmailByGuidComplexAndRootEntityName branches on the key's runtime type, so a
            // work item passed as the key still gets its CC, BCC and sender.
            SendEmailByGuidComplexAndRootEntityName(sRecipients, sCC, sBCC, from, legacyMessageTemplate.Id.Value, sRootEntityName, oSurrogateKey);
        }

        #endregion

        #region sendEmail

        /// <summary>
        /// The eighth argument, the parse callback, is never type-checked. The two patterns differ
        /// only in whether the fourth argument is an int legacy id or a ready CMessageTemplate.
        /// </summary>
        public static SendMailBy8Parameters ResolveSendMailBy8Parameters(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6, object parameter7, object parameter8)
        {
            if (parameter1 is string && parameter2 is string && parameter3 is string && parameter4 is Int32 && parameter5 is string && parameter6 != null && parameter7 is string[])
            {
                return SendEmailAdvanceByIdTempalteAndRootEntity;
            }

            if (parameter1 is string && parameter2 is string && parameter3 is string && parameter4 is CMessageTemplate && parameter5 is string && parameter6 != null && parameter7 is string[])
            {
                return SendEmailAdvanceByCMessageTemplateAndRootEntity;
            }

            throw new ArgumentException("call to sendMail invalid");
        }

        public static void sendEmail(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6, object parameter7, object parameter8)
        {
            SendMailBy8Parameters sendMailArg = ResolveSendMailBy8Parameters(parameter1, parameter2, parameter3, parameter4, parameter5, parameter6, parameter7, parameter8);
            sendMailArg(parameter1, parameter2, parameter3, parameter4, parameter5, parameter6, parameter7, parameter8);
        }

        /// <summary>
        /// Resolves the int id and passes the template Guid on; SendEmailByGuidComplex then loads
        /// the template again by that Guid.
        /// </summary>
        public static void SendEmailAdvanceByIdTempalteAndRootEntity(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6, object parameter7, object parameter8)
        {
            var sRecipients = (string)parameter1;
            var sSMTPServer = (string)parameter2;
            var sFrom = (string)parameter3;
            var iTemplateId = (int)parameter4;
            var sRootEntityName = (string)parameter5;
            var oSurrogateKey = parameter6;
            var sAttachments = (string[])parameter7;
            var resolveMethod = (parseTemplate)parameter8;
            var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateId);
            SendEmailByGuidComplex(sRecipients, sSMTPServer, sFrom, legacyMessageTemplate.Id.Value, sRootEntityName, oSurrogateKey, sAttachments, resolveMethod);
        }

        /// <summary>
        /// Sends a caller-supplied template rendered against the root entity and key, passing the
        /// parse callback, which may be null, to the CMessageDeprecated constructor. When reached
        /// from the six-argument path with a null root entity and key, those nulls reach the
        /// constructor as they are.
        /// </summary>
        public static void SendEmailAdvanceByCMessageTemplateAndRootEntity(object parameter1, object parameter2, object parameter3, object parameter4, object parameter5, object parameter6, object parameter7, object parameter8)
        {
            var sRecipients = (string)parameter1;
            var sSMTPServer = (string)parameter2;
            var sFrom = (string)parameter3;
            var template = (CMessageTemplate)parameter4;
            var sRootEntityName = (string)parameter5;
            var oSurrogateKey = parameter6;
            var sAttachments = (string[])parameter7;
            var resolveMethod = (parseTemplate)parameter8;

            if (CSettingsFactory.GetBoolean("EnableEmail", true))
            {
                //Creates the new email sending object
                var message = new CMessageDeprecated(template, sRecipients, sRootEntityName, oSurrogateKey, resolveMethod);
                // The server and sender come straight from the caller with no settings fallback,
                // so an empty value passes through.
                message.SMTPServer = sSMTPServer;
                message.From = sFrom;
                // add attachments
                if (sAttachments != null)
                {
                    foreach (var attachment in sAttachments)
                    {
                        message.Attachments.Add(attachment);
                    }
                }

                //Process and send the message
                message.send();
                message.Dispose();
            }
        }

        #endregion 
        #endregion

        #region Legacy function to new implementation

        #region IMailService 
        /// <summary>
        /// Returns null when the GUID string does not parse. A null guidTemplate throws on
        /// ToString, and a workitem that is not a CAPIWorkItem throws InvalidCastException at the
        /// cast, before any parsing.
        /// </summary>
        public static string GetTemplateBody(object guidTemplate, object workitem)
        {
            var workItem = (CAPIWorkItem)workitem;
            System.Guid iTemplateGuid;
            if (System.Guid.TryParse(guidTemplate.ToString(), out iTemplateGuid))
            {
                var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateGuid);
                return ServiceLocator.GlobalLazyComponentForLegacyCode<IMessageTemplateRuleEvaluator>.Service.GetTemplateBody(legacyMessageTemplate, workItem, workItem.IdCase, workItem.Scope.getBaseEntity(true).getIdEnt());
            }
            return null;
        }

        /// <summary>
        /// Gets the template body.
        /// </summary>
        /// <param name="guidTemplate">The unique identifier template iD.</param>
        /// <param name="workitem">The workitem context.</param>
        /// <param name="context">The user context.</param>
        /// <param name="templateIndex">Index of the template.</param>
        /// <returns></returns>
        public static string GetTemplateBody(object guidTemplate, object workitem, string context, int templateIndex)
        {
            var workItem = (CAPIWorkItem)workitem;
            // Turns a one-based index into a zero-based one. Example: 3 becomes 2, both 1 and 0
            // become 0, and a negative index passes through unchanged.
            if (templateIndex > 0)
            {
                templateIndex--;
            }
            // A null context is normalised to an empty string before it reaches the evaluator.
            if (context == null)
            {
                context = "";
            }

            System.Guid iTemplateGuid;
            if (System.Guid.TryParse(guidTemplate.ToString(), out iTemplateGuid))
            {
                var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateGuid);
                return ServiceLocator.GlobalLazyComponentForLegacyCode<IMessageTemplateRuleEvaluator>.Service.GetTemplateBody(legacyMessageTemplate, workItem, workItem.IdCase, workItem.Scope.getBaseEntity(true).getIdEnt(), context, templateIndex);
            }
            return null;
        }


        /// <summary>
        /// The call path is InternalSendMessage, then SendMessageMultipleRecipients with the
        /// configured server and sender, then SendMessageWithConfiguration. That last method mails
        /// each distinct contact address separately.
        /// </summary>
        public static void sendMessage(object[] recipients, string sSubject, string sBody)
        {
            InternalSendMessage(recipients, sSubject, sBody);
        }

        /// <summary>
        /// Unlike sendMessage, this builds a single message with To, CC and BCC rather than one
        /// mail per user.
        /// </summary>
        public static void sendMessageToDelegates(object[] recipients, object[] cc, object[] bcc, string sSubject, string sBody)
        {
            ((IMailService)new CMailer()).SendMessageMultipleRecipientsAndCopy(recipients, cc, bcc, sSubject, sBody);
        }

        /// <summary>
        /// Escapes a text for a single-quoted literal of an alarm job script that calls
        /// sendMessageToDelegates. Backslashes are doubled before quotes are escaped; the reverse
        /// order would double the backslash added to each quote, leaving the quote unescaped.
        /// </summary>
        internal static string ToScriptLiteral(string text)
        {
            // Example: it's becomes it\'s, a lone backslash becomes two, and a CR LF pair becomes
            // the four characters \r\n, so the literal stays on one line.
            return text.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }



        #endregion

        #region Generic SendMail Methods


        /// <summary>
        /// Sends the email by guid complex.
        /// </summary>
        /// <param name="sRecipients">The recipients.</param>
        /// <param name="sSMTPServer">The SMTP server.</param>
        /// <param name="sFrom">From.</param>
        /// <param name="iTemplateId">The template identifier.</param>
        /// <param name="sRootEntityName">Name of the root entity.</param>
        /// <param name="oSurrogateKey">The surrogate key.</param>
        /// <param name="sAttachments">The attachments.</param>
        /// <param name="resolveMethod">The resolve method.</param>
        private static void SendEmailByGuidComplex(string sRecipients, string sSMTPServer, string sFrom, Guid iTemplateId, string sRootEntityName, Object oSurrogateKey, string[] sAttachments, parseTemplate resolveMethod)
        {
            if (CSettingsFactory.GetBoolean("EnableEmail", true))
            {
                //Creates the new email sending object
                var legacyMessageTemplate = LoadLegacyMessageTemplate(iTemplateId);
                // Only the first mail of the template is used, so the template needs at least one
                // mail or the indexing throws. A null subject or body becomes an empty string, and
                // the wrapper template gets id 0 and the default type.
                var template = new CMessageTemplate(0, EMessageTemplateType.Default, legacyMessageTemplate.Mails[0].Subject ?? "", legacyMessageTemplate.Mails[0].Body ?? "");
                // CMessageDeprecated receives the root entity name, the surrogate key and the
                // optional parse callback along with the template.
                var message = new CMessageDeprecated(template, sRecipients, sRootEntityName, oSurrogateKey, resolveMethod);
                // The server and sender come from the caller unchanged; the wrappers below supply
                // the configured values.
                message.SMTPServer = sSMTPServer;
                message.From = sFrom;
                // add attachments
                if (sAttachments != null)
                {
                    foreach (var attachment in sAttachments)
                    {
                        message.Attachments.Add(attachment);
                    }
                }

                //Process and send the message
                message.send();
                message.Dispose();
            }
        }

        /// <summary>
        /// Fills in the configured server and sender. A missing setting falls back to the literal
        /// defaults, but an empty one is passed on as empty.
        /// </summary>
        private static void SendEmailByGuidWithAttachments(string sRecipients, Guid iTemplateId, string sRootEntityName, Object oSurrogateKey, string[] sAttachments, parseTemplate resolveMethod)
        {
            SendEmailByGuidComplex(sRecipients, CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST", CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example", iTemplateId, sRootEntityName, oSurrogateKey, sAttachments, resolveMethod);
        }

        /// <summary>
        /// Same as the attachment variant, but passes a null attachment array, so the attachment
        /// loop is skipped.
        /// </summary>
        private static void SendEmailByGuidComplex(string sRecipients, Guid iTemplateId, string sRootEntityName, Object oSurrogateKey, parseTemplate resolveMethod)
        {
            SendEmailByGuidComplex(sRecipients, CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST", CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example", iTemplateId, sRootEntityName, oSurrogateKey, null, resolveMethod);
        }

        /// <summary>
        /// A work item key goes to sendEmailByGuid with the root entity name as the entity context.
        /// Any other key, including a CWorkItem, is treated as a plain surrogate key and rendered
        /// through SendEmailByGuidComplex with no parse callback.
        /// </summary>
        private static void SendEmailByGuidAndSurrogateKey(string sRecipients, Guid iTemplateId, string sRootEntityName, Object oSurrogateKey)
        {
            if (oSurrogateKey is CAPIWorkItem)
            {
                sendEmailByGuid((CAPIWorkItem)oSurrogateKey, sRecipients, iTemplateId, sRootEntityName);
            }
            else
            {
                SendEmailByGuidComplex(sRecipients, CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST", CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example", iTemplateId, sRootEntityName, oSurrogateKey, null, null);
            }
        }
        // send email submethod

        private static void SendEmailByGuidComplexAndRootEntityName(string sRecipients, string sCC, string sBCC, string from, Guid iTemplateId, string sRootEntityName, object oSurrogateKey)
        {
            // There are three cases: a CAPIWorkItem is used as it is, a CWorkItem is unwrapped to
            // its APIWorkItem, and any other value is treated as a surrogate key.
            if (oSurrogateKey is CAPIWorkItem)
            {
                SendEmailByGuidAndEntityContext((CAPIWorkItem)oSurrogateKey, sCC, sBCC, from, sRecipients, iTemplateId, sRootEntityName);
            }
            else if (oSurrogateKey is CWorkItem)
            {
                SendEmailByGuidAndEntityContext(((CWorkItem)oSurrogateKey).APIWorkItem, sCC, sBCC, from, sRecipients, iTemplateId, sRootEntityName);
            }
            else
            {
                // Only this branch needs its own fallback; the work item branches get it inside
                // SendEmailByGuidAndEntityContext.
                if (string.IsNullOrEmpty(from))
                {
                    from = CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example";
                }

                SendEmailByGuidComplex(sRecipients, CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST", from, iTemplateId, sRootEntityName, oSurrogateKey, null, null);
            }
        }

        /// <summary>
        /// Takes the sender from the argument when it is not empty, and sets CC and BCC as given.
        /// </summary>
        private static void SendEmailByGuidAndEntityContext(CAPIWorkItem Me, string sCC, string sBCC, string from, string sRecipients, System.Guid iTemplateId, string sEntityContext)
        {
            if (CSettingsFactory.GetBoolean("EnableEmail", true))
            {
                // The template is identified by Guid and rendered by CMessage using the entity
                // context and the wrapped work item.
                var message = new CMessage(iTemplateId, sRecipients, sEntityContext, workItem: Me.workItem);

                if (string.IsNullOrEmpty(from))
                {
                    from = CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example";
                }

                // The server setting is checked with IsNullOrEmpty, so an empty value also falls
                // back to LOCALHOST, unlike the ?? used elsewhere.
                message.SMTPServer = string.IsNullOrEmpty(CSettingsFactory.Settings["SMTPServer"]) ? "LOCALHOST" : CSettingsFactory.Settings["SMTPServer"];
                message.From = from;
                message.CC = sCC;
                message.BCC = sBCC;
                message.send();
                message.Dispose();
            }
        }

        /// <summary>
        /// Uses the same type dispatch as SendEmailByGuidComplexAndRootEntityName, but has no
        /// sender argument, so the work item branches take the sender only from settings.
        /// </summary>
        private static void SendEmailByGuidAndRootEntityName(string sRecipients, string sCC, string sBCC, Guid iTemplateId, string sRootEntityName, object oSurrogateKey)
        {
            if (oSurrogateKey is CAPIWorkItem)
            {
                sendEmailByGuidAndEntityContext((CAPIWorkItem)oSurrogateKey, sCC, sBCC, sRecipients, iTemplateId, sRootEntityName);
            }
            else if (oSurrogateKey is CWorkItem)
            {
                //Get the workitem from the whole workitem instance
                sendEmailByGuidAndEntityContext(((CWorkItem)oSurrogateKey).APIWorkItem, sCC, sBCC, sRecipients, iTemplateId, sRootEntityName);
            }
            else
            {
                SendEmailByGuidComplex(sRecipients, CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST", CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example", iTemplateId, sRootEntityName, oSurrogateKey, null, null);
            }
        }

        /// <summary>
        /// Sends a work-item template mail with the configured server and sender and no CC or BCC.
        /// Here the ?? defaults apply only to missing settings, not empty ones.
        /// </summary>
        private static void sendEmailByGuid(CAPIWorkItem Me, string sRecipients, System.Guid iTemplateGuid, string sEntityContext, Prirenor.Metadata.MessageTemplate.MessageTemplate messageLegacy=null)
        {
            // send based on the received parameters
            if (CSettingsFactory.GetBoolean("EnableEmail", true))
            {
                var message = new CMessage(iTemplateGuid, sRecipients, sEntityContext, workItem: Me.workItem)
                {
                    SMTPServer = CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST",
                    From = CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example",
                };
                //Process and send the message
                message.send();
                message.Dispose();
            }
        }

        /// <summary>
        /// Both the server and the sender use IsNullOrEmpty, so empty settings fall back to the
        /// literal defaults here.
        /// </summary>
        private static void sendEmailByGuidAndEntityContext(CAPIWorkItem Me, string sCC, string sBCC, string sRecipients, System.Guid iTemplateId, string sEntityContext)
        {
            if (CSettingsFactory.GetBoolean("EnableEmail", true))
            {
                // send based on the received parameters
                var message = new CMessage(iTemplateId, sRecipients, sEntityContext, workItem: Me.workItem)
                {
                    SMTPServer =
                        string.IsNullOrEmpty(CSettingsFactory.Settings["SMTPServer"])
                            ? "LOCALHOST"
                            : CSettingsFactory.Settings["SMTPServer"],
                    From = string.IsNullOrEmpty(CSettingsFactory.Settings["SMTPSenderAcc"])
                        ? "default@mailsender.example"
                        : CSettingsFactory.Settings["SMTPSenderAcc"],
                    CC = sCC,
                    BCC = sBCC
                };

                //Process and send the message
                message.send();
                message.Dispose();
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Wraps the raw subject and body in an id-0 default template and dispatches through the
        /// six-argument sendEmail with a null root entity and key. That matches the second half of
        /// the fourth pattern and ends in SendEmailAdvanceByCMessageTemplateAndRootEntity. A null
        /// attachment array or null recipients fails that pattern, so the call throws
        /// ArgumentException.
        /// </summary>
        void IMailService.SendEmailWithAttachmentsAndFooter(string sRecipients, string sSubject, string sBody, string[] sAttachments, bool footer)
        {
            // organize the data
            var template = new CMessageTemplate(0, EMessageTemplateType.Default, sSubject, sBody);

            sendEmail(
                sRecipients,
                template,
                null, null,
                sAttachments,
                null);
        }



        /// <summary>
        /// Delegates to the attachment variant with no attachments.
        /// </summary>
        void IMailService.SendEmailBasic(string sRecipients, string sSubject, string sBody)
        {
            ((IMailService)new CMailer()).SendEmailWithAttachments(sRecipients, sSubject, sBody, null);
        }

        /// <summary>
        /// Follows the same steps as the static SendEmailWithAttachments handler: HTML body,
        /// configured server and sender with the empty-sender fallback, attachments, send and
        /// dispose.
        /// </summary>
        void IMailService.SendEmailWithAttachments(string sRecipients, string sSubject, string sBody, string[] sAttachments)
        {
            if (CSettingsFactory.GetBoolean("EnableEmail", true))
            {
                //-------------------------------------------------------------------------------
                // configure and send the mesage
                var message = new CMessage(sRecipients, sSubject, sBody)
                {
                    HTMLFormat = true,
                    SMTPServer = CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST",
                    From = CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example"
                };

                if (message.From.Length == 0) // default option
                {
                    message.From = "donotreply@mailsender.example";
                }

                // add attachments
                if (sAttachments != null)
                {
                    foreach (var attachment in sAttachments)
                    {
                        message.Attachments.Add(attachment);
                    }
                }

                //Process and send the message
                message.send();
                message.Dispose();
            }
        }

        /// <summary>
        /// Passes the configured server and sender. SendMessageWithConfiguration then sends each
        /// mail through the static SendEmailBasic, which reads its server and sender from settings
        /// again.
        /// </summary>
        void IMailService.SendMessageMultipleRecipients(object[] recipients, string sSubject, string sBody)
        {
            ((IMailService)new CMailer()).SendMessageWithConfiguration(CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST", recipients, CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example", sSubject, sBody);
        }

        /// <summary>
        /// Each recipient must be a boxed int user id; any other value throws InvalidCastException
        /// at the cast. Users without preferences, with e-mail notification off or with an empty
        /// contact address are skipped.
        /// </summary>
        void IMailService.SendMessageWithConfiguration(string sServerName, object[] recipients, string sSender, string sSubject, string sBody)
        {
            if (!CSettingsFactory.GetBoolean("EnableEmail", true))
            {
                return;
            }

            var manager = new CUserManager();

            if (recipients != null)
            {
                // Tracks addresses already mailed, so two user ids sharing one contact address
                // produce one mail. Example: ids 4, 9, 4, where 4 and 9 share an address, send a
                // single mail.
                var ccCollection = new List<string>();
                // Sends the message to each recipient
                foreach (var recipient in recipients)
                {
                    var userPreferences = manager.getUserPreferences((int)recipient);
                    if (userPreferences != null)
                    {
                        if (userPreferences.NotifByEmail &&
                            userPreferences.ContactEmail.Length > 0 &&
                            !ccCollection.Contains(userPreferences.ContactEmail))
                        {
                            ccCollection.Add(userPreferences.ContactEmail);
                            // Resolves to the private static three-object SendEmailBasic, not the
                            // explicit interface member, so each address gets its own HTML mail.
                            SendEmailBasic(userPreferences.ContactEmail, sSubject, sBody);
                        }
                    }
                }
            }
            // Reached even when recipients is null, since the manager is created before the null
            // check.
            manager.Dispose();
        }

        /// <summary>
        /// Turns each id list into addresses, then sends one combined message. When no To address
        /// is found, the CC addresses are promoted to To and CC is cleared. Example: if recipients
        /// is empty and the cc ids resolve to a@x and b@x, To becomes a@x;b@x and no CC is set. If
        /// both To and CC come up empty, nothing is sent even when BCC has addresses.
        /// </summary>
        void IMailService.SendMessageMultipleRecipientsAndCopy(object[] recipients, object[] cc, object[] bcc, string sSubject, string sBody)
        {
            List<string> emailsTo = this.GetEmailsUser(recipients);
            List<string> emailsCC = this.GetEmailsUser(cc);
            List<string> emailsBCC = this.GetEmailsUser(bcc);

            if (emailsTo == null || emailsTo.Count == 0)
            {
                emailsTo = emailsCC;
                emailsCC = null;
            }
            if (emailsTo != null)
            {
                if (emailsTo.Count > 0)
                {
                    // To addresses are joined with semicolons, while CC and BCC are joined with
                    // commas. A null subject or body becomes an empty string.
                    EmailMessageVO.Builder builder = new EmailMessageVO.Builder(string.Join(";", emailsTo), sSubject ?? string.Empty, sBody ?? string.Empty);
                    if (emailsCC != null)
                    {
                        // A list that is empty but not null still calls WithCC, with an empty
                        // string.
                        builder.WithCC(string.Join(",", emailsCC));
                    }
                    if (emailsBCC != null)
                    {
                        builder.WithBCC(string.Join(",", emailsBCC));
                    }
                    // Uses the public EmailMessageVO overload, which skips sending when the
                    // recipient string is empty.
                    SendEmailBasic(builder.Build());
                }
            }
        }

        /// <summary>
        /// Returns null for a null array and otherwise a list that may be empty; the caller relies
        /// on the difference, since a null CC or BCC leaves that field unset. Disabled users and
        /// those without preferences, notification or a contact address are left out, and
        /// duplicates are kept.
        /// </summary>
        private List<string> GetEmailsUser(object[] recipients)
        {
            List<string> emailsTo = null;
            if (recipients != null)
            {
                CUserManager manager = new CUserManager();
                emailsTo = new List<string>();
                foreach (object recipientId in recipients)
                {
                    // Each id must be a boxed int. The user's Enabled flag is checked before its
                    // preferences are used.
                    CUser user = manager.getUser((int)recipientId);
                    CUserPreference userPreferences = user.UserPreferences;
                    if (user.Enabled)
                    {
                        if (userPreferences != null)
                        {
                            if (userPreferences.NotifByEmail && userPreferences.ContactEmail.Length > 0)
                            {
                                emailsTo.Add(userPreferences.ContactEmail);
                            }
                        }
                    }
                }
            }
            return emailsTo;
        }

        /// <summary>
        /// Both private helpers route to SendMessageMultipleRecipients on a fresh instance.
        /// </summary>
        private static void InternalSendMessage(object[] recipients, string sSubject, string sBody)
        {
            ((IMailService)new CMailer()).SendMessageMultipleRecipients(recipients, sSubject, sBody);
        }

        private static void InternalSendMessageToDelegates(object[] recipients, string sSubject, string sBody)
        {
            ((IMailService)new CMailer()).SendMessageMultipleRecipients(recipients, sSubject, sBody);
        }

        /// <summary>
        /// Searchs the legacyMessage template
        /// </summary>
        /// <param name="guidTemplateId">The template identifier.</param>
        /// <returns></returns>
        private static Prirenor.Metadata.MessageTemplate.MessageTemplate LoadLegacyMessageTemplate(Guid guidTemplateId)
        {
            // Looks the template up by Guid through the metadata manager resolved from the service
            // locator, and returns the result as it comes back.
            var template = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Prirenor.Metadata.MessageTemplate.MessageTemplate>(guidTemplateId);
            return template;
        }

        /// <summary>
        /// Loads the legacy message template.
        /// </summary>
        /// <returns></returns>
        private static Prirenor.Metadata.MessageTemplate.MessageTemplate LoadLegacyMessageTemplate(int iTemplateId)
        {
            // The like filter has wildcards on both sides, so it matches any legacy id containing
            // the digits. Example: id 12 also returns templates tagged 112 or 120, so
            // SearchMessage narrows the result to exact matches.
            string filter = string.Format("legacyId like '%{0}%'", iTemplateId);
            var result = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetByTag<Prirenor.Metadata.MessageTemplate.MessageTemplate>(filter);
            Prirenor.Metadata.MessageTemplate.MessageTemplate messageTemplate = null;
            // Returns null when nothing matches the filter or when SearchMessage finds no exact
            // match.
            if (result.Any())
            {
                messageTemplate = SearchMessage(result, iTemplateId);
            }
            return messageTemplate;
        }

        /// <summary>
        /// Single-mail templates are matched on the template's own LegacyId, and the first hit ends
        /// the search. Templates with several mails, or none, are matched on each mail's LegacyId.
        /// A hit keeps the template but leaves it with just that mail. That break only leaves the
        /// inner loop, so a later template with a matching mail replaces the earlier result.
        /// </summary>
        private static Prirenor.Metadata.MessageTemplate.MessageTemplate SearchMessage(List<Prirenor.Metadata.MessageTemplate.MessageTemplate> messageTemplates, int iTemplateId)
        {
            Prirenor.Metadata.MessageTemplate.MessageTemplate legacyMessageTemplate = null;
            foreach (var template in messageTemplates)
            {
                if (template.Mails.Count == 1)
                {
                    // The comparison is exact string equality against the decimal form of the id,
                    // so 12 matches "12" but not "012".
                    if (template?.LegacyId?.Equals(iTemplateId.ToString()) == true)
                    {
                        legacyMessageTemplate = template;
                        break;
                    }
                    else
                        continue;
                }

                foreach (var message in template.Mails)
                {
                    if (message?.LegacyId?.Equals(iTemplateId.ToString()) == true)
                    {
                        legacyMessageTemplate = template;
                        // Mails is reassigned on the object the metadata manager returned, so
                        // callers then see only the matching mail at index 0.
                        legacyMessageTemplate.Mails = new List<MailMessageTemplate>
                            {
                                message
                            };

                        break;
                    }
                }
            }
            return legacyMessageTemplate;
        }

        /// <summary>
        /// Sends the email basic.
        /// </summary>
        /// <param name="messageVO">Message already configured</param>
        public void SendEmailBasic(EmailMessageVO messageVO)
        {
            // Public overload that takes a prepared EmailMessageVO. Subject, body, CC, BCC and
            // attachments come from the VO, while the server and sender come from settings.
            if (CSettingsFactory.GetBoolean("EnableEmail", true))
            {
                //-------------------------------------------------------------------------------
                // configure and send the mesage
                using (var message = new CMessage(messageVO.Recipients, messageVO.Subject, messageVO.Body))
                {
                    message.HTMLFormat = true;
                    message.SMTPServer = CSettingsFactory.Settings["SMTPServer"] ?? "LOCALHOST";
                    message.From = CSettingsFactory.Settings["SMTPSenderAcc"] ?? "default@mailsender.example";
                    message.BCC = messageVO.BCC;
                    message.CC = messageVO.CC;

                    // An empty configured sender falls back to the do-not-reply address, as in the
                    // other plain senders.
                    if (message.From.Length == 0) // default option
                    {
                        message.From = "donotreply@mailsender.example";
                    }

                    // add attachments
                    if (messageVO.Attachments != null)
                    {
                        foreach (var attachment in messageVO.Attachments)
                        {
                            message.Attachments.Add(attachment);
                        }
                    }

                    //Process and send the message
                    if (!string.IsNullOrEmpty(messageVO.Recipients))
                    {
                        // A null or empty recipient string skips the send, and the using block
                        // still disposes the message.
                        message.send();
                    }
                }
            }
        }
    }
}
