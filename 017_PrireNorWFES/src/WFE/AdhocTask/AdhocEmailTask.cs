/*
 * Automatic ad hoc task that sends a notification email and then moves the flow to its successors.
 * On entry it loads the task definition and fetches the notification, if one is configured for the
 * task. To, Cc and Bcc are resolved separately, and the message is built only when To gives at
 * least one address. Subject and body first get their placeholder tags filled in. Attachments come
 * from file attributes that the body references. Sending comes before the transitions, so an
 * exception while sending stops the flow at this task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PrireNor.Defs.Mail;
using PrireNor.EntityManager.Entities;
using Prirenor.Metadata.Process.AdHoc;
using PrireNor.PAL.XPath;
using PrireNor.WFES.Util;
using LanguageExt;
using PrireNor.WFES.Alerts;
using static LanguageExt.Prelude;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.WFE.AdhocTask
{
    using AdhocTask = Prirenor.Metadata.Process.AdHoc.AdhocTask;
    using System.Collections.Generic;
    public class AdhocEmailTask : CAutomaticTask
    {
        /// <summary>
        /// As a .NET regex this matches "\r\n", a lone "\r" or a lone "\n".
        /// </summary>
        private const string CRLF_PATTERN = "\\r\\n?|\\n"; //Use the | to add more characters to remove. Such as break lines (\\r\\n?|\\n) or tabs (\\t*)
        private readonly PrireNor.WFES.ProcessEngine.AdhocProcesses.ILiveProcessTaskService taskService;
        private readonly PrireNor.WFES.Messaging.ISystemMessagesService _systemMessagesService;
        private readonly PrireNor.Defs.Mail.IMailService mailService;

        /// <summary>
        /// The services are resolved once per task instance, and the mailer is created directly
        /// rather than looked up.
        /// </summary>
        public AdhocEmailTask() 
        {
            taskService = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.ProcessEngine.AdhocProcesses.ILiveProcessTaskService>.Service;
            _systemMessagesService = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.WFES.Messaging.ISystemMessagesService>.Service;
            mailService = new Messaging.CMailer();
        }

        public override void onEnter(Defs.ETaskEventType tskEvtType, CWorkItem workItem)
        {
            AdhocTask task = GetAdhocTask(workItem);

            SendEmail(workItem, task);

            DoAdhocTransitions(workItem, task);
        }

        private void SendEmail(CWorkItem workItem, AdhocTask task)
        {
            // When the task has no notification, nothing is sent but the transitions still run.
            taskService.GetNotification(((Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter)task).Id.Value).IfSome(notification =>
            {
                ResolveEmail(workItem, () => notification.To, emails =>
                {
                    // To addresses are joined with ";" while CC and BCC use ",". A null subject or
                    // content becomes empty. Attachments are taken from the content, not the
                    // subject.
                    EmailMessageVO.Builder messageBuilder = new EmailMessageVO.Builder(string.Join(";", emails), ReplaceSubjectTags(workItem, notification.Subject ?? string.Empty), ReplaceContentTags(workItem, notification.Content ?? string.Empty), ReplaceAttachments(workItem, notification.Content ?? string.Empty));

                    // CC and BCC are added only when their lists resolve to at least one address.
                    ResolveEmail(workItem, () => notification.Cc, em => messageBuilder.WithCC(string.Join(",", em)) );

                    ResolveEmail(workItem, () => notification.Bcc, em =>  messageBuilder.WithBCC(string.Join(",", em)));

                    this.mailService.SendEmailBasic(messageBuilder.Build());
                });
            });
        }

        private string[] ReplaceAttachments(CWorkItem workItem, string content)
        {
            List<string> attachments = new List<string>();
            IEnumerable<FileUploadRecord> attachmentsFromContentAttributes = AdhocAttributeResolver.GetAttachmentsFromContentAttributes(workItem, content);
            foreach (var attachmentsFromContentAttribute in attachmentsFromContentAttributes)
            {
                // Each referenced file record is written out for sending, and records that give no
                // file name are skipped.
                var auxAttachmentName = XPathUtil.WriteFileToSend(attachmentsFromContentAttribute);
                if (!string.IsNullOrEmpty(auxAttachmentName))
                {
                    attachments.Add(auxAttachmentName);
                }
            }
            return attachments.ToArray();
        }

        private string ReplaceSubjectTags(CWorkItem workItem, string subject)
        {
            // Line breaks are replaced after tag substitution, so a multi-line attribute value
            // such as "A\r\nB" becomes "A B" in the subject.
            return ReplaceLineBreak(ReplaceContentTagsForSubject(workItem, subject), " ");
        }

        private string ReplaceLineBreak(string input, string replacement)
        {
            return  Regex.Replace(input, CRLF_PATTERN, replacement);
        }

        /// <summary>
        /// A null or empty recipient list skips resolution entirely, and the action runs only with
        /// a non-empty address set.
        /// </summary>
        private static void ResolveEmail(CWorkItem workItem, Func<List<Recipient>> recipientsProvider, System.Action<HashSet<string>> actionMessage)
        {
            var recipientsList = recipientsProvider();
            if (recipientsList?.Count > 0)
            {
                HashSet<string> emails = AdhocEmailAddressResolver.Resolve(workItem, recipientsList);
                if (emails.Any())
                {
                    actionMessage(emails);
                }
            }
        }

        private string ReplaceContentTags(CWorkItem workItem, string content)
        {
            // <CaseLink> is filled only in the body; the subject path skips it.
            content = content.Replace("<CaseLink>", _systemMessagesService.GetCaseLink(workItem.Process));
            return ReplaceContentTagsForSubject(workItem, content);
        }

        private string ReplaceContentTagsForSubject(CWorkItem workItem, string content)
        {
            // Replace is case-sensitive, so "<casenumber>" stays untouched.
            content = content.Replace("<CaseNumber>", workItem.Process.RadicationNumber);
            content = content.Replace("<CreatorFullName>", workItem.Process.Creator.FullName);
            // Attribute tags are resolved last, after the fixed case tags.
            content = ReplaceAttributeTags(workItem, content);
            return content;
        }

        private string ReplaceAttributeTags(CWorkItem workItem, string stringWithTags)
        {
            return AdhocAttributeResolver.SolveWithString(workItem, stringWithTags);
        }

        private static void DoAdhocTransitions(CWorkItem workItem, AdhocTask task)
        {
            workItem.Process.DoAdhocTransitions(workItem, task.Successors);
        }

        private AdhocTask GetAdhocTask(CWorkItem workItem)
        {
            // The ad hoc process id is read from the process definition here, while the join and
            // split tasks read it from the running process.
            Guid idProcess = workItem.Process.ProcessDefinition.IdAdhocProcess.Value;
            return taskService.GetTask(idProcess, this.IdAdhocTask.Value);
        }
    }
}
