/*
 * Processes one stored integration email. It marks the row as processing, asks the integration
 * facade for action metadata and an action, runs the action, marks success and, if requested,
 * sends a success reply to the sender. Both ProcessEmail overloads go through
 * InternalProcessEmail; the EmailData one first loads the row by id and returns only the work item
 * GUID. Failures are caught by type, logged to the event log and set the row to the error status.
 * Failure replies go out only when SendFailureMail is set and, except for a closed work item, only
 * when ProcessingTries is 2.
 */
using System;
using System.Text;
using PrireNor.Authentication;
using PrireNor.Authentication.Service;
using Prirenor.BusinessEntities.Integration;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Defs.Mail;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection.Attributes;
using Prirenor.Trace;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.UtilCommon.Scheduler.VOs;
using Prirenor.DataServices;
using PrireNor.Web.Interfaces.Integration.Exception;
using PrireNor.Web.Interfaces.Integration.Messaging;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Email
{
    /// <summary>
    /// Registered as a singleton. It keeps no per-email fields; each call's state lives in its
    /// local EmailInfo.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope= Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class EmailProcessorService : IEmailProcessor, IEmailProcessorService
    {
        /// <summary>
        /// Status codes written to the email row: 1 while processing, 2 on success, 10 on any
        /// caught failure.
        /// </summary>
        private const int ProcessingStatus = 1;
        private const int SuccessStatus = 2;
        private const int ErrorStatus = 10;

        /// <summary>
        /// The trace is looked up on each access rather than stored.
        /// </summary>
        private Tracer Trace => TraceManager.GetTrace(PrireNorTraces.Scheduler_EmailIntegration);

        public object ProcessEmail(EmailData data)
        {
            var emailData = DataContext.EmailIntegration.GetEmailById(data.IdEmail);
            // Returns the action's WorkItemGuid even after a failure, because InternalProcessEmail
            // also returns its EmailInfo from the catch paths.
            return InternalProcessEmail(emailData).WorkItemGuid;
        }

        public override EmailInfo ProcessEmail(EMailIntegrationData emaildata)
        {
            return InternalProcessEmail(emaildata);
        }

        private EmailInfo InternalProcessEmail(EMailIntegrationData emaildata)
        {
            var mailInfo = new EmailInfo();
            try
            {
                Trace.TraceInformation("email Id = " + emaildata.Id);
                // The status is set to processing before the facade runs, so a row left at 1 means
                // neither the success nor the error update was reached.
                DataContext.EmailIntegration.UpdateStatus(emaildata.Id, ProcessingStatus);
                Trace.TraceInformation("UpdateStatus -> " + ProcessingStatus);
                mailInfo.Data = emaildata;

                // RetrieveActionMetadata fills mailInfo first, and CreateEmailAction is then given
                // that same filled object, so the two calls must keep this order.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEmailIntegrationProcessorFacade>.Service.RetrieveActionMetadata(mailInfo);
                IEmailExecutionAction mailAction = ServiceLocator.GlobalLazyComponentForLegacyCode<IEmailIntegrationProcessorFacade>.Service.CreateEmailAction(mailInfo);
                Trace.TraceInformation("action created");
                //Process mail path
                mailAction.Process(mailInfo);
                Trace.TraceInformation("action procesed");
                // Success is recorded before any reply is sent. If the success mail throws, the
                // generic catch moves the row from 2 to 10.
                DataContext.EmailIntegration.UpdateStatus(emaildata.Id, SuccessStatus);
                Trace.TraceInformation("UpdateStatus -> " + SuccessStatus);

                if (mailInfo.SendSuccessMail)
                {
                    var msg = GetSuccessMessage(mailInfo);
                    Trace.TraceInformation("mailInfo.SendSuccessMail" + " -> '" + msg + "'");
                        ServiceLocator.GlobalLazyComponentForLegacyCode<IMailService>
                            .Service.SendEmailBasic(
                                mailInfo.Data.FromAddress,
                                string.Format("RE: {0}", mailInfo.Data.Subject),
                                msg);
                        Trace.TraceInformation("email sended");
                }
            }
            catch (EmailValidationException ex)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>
                      .Service.WriteErrorInEventLog("Email Processor Exception EmailValidationException Details: " + ex.Message + ex.StackTrace + (ex.InnerException == null ? string.Empty : ex.InnerException.Message + ex.InnerException.StackTrace));

                DataContext.EmailIntegration.UpdateStatus(emaildata.Id, ErrorStatus);

                // The try count gates these replies, so earlier tries send nothing. On the second
                // try, both the assigned user and the sender are notified.
                if (mailInfo.SendFailureMail && mailInfo.Data.ProcessingTries == 2)
                {
                    var emailMessage = GetEmailValidationErrorMessage(mailInfo);
                    var emailOwnerMessage = GetEmailValidationErrorMessageForUserAssigned(mailInfo);
                    Trace.TraceInformation("mailInfo.SendEmailValidationErrorMailToUserAssigned" + " -> '" + emailOwnerMessage + "'");
                    SendEmailValidationMessageToAssignedUser(mailInfo, emailOwnerMessage);
                    Trace.TraceInformation("email sended to user assigned");
                    Trace.TraceInformation("mailInfo.SendEmailValidationErrorMail" + " -> '" + emailMessage + "'");
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IMailService>
                        .Service.SendEmailBasic(
                            mailInfo.Data.FromAddress,
                            string.Format("RE: {0}", mailInfo.Data.Subject),
                            emailMessage);
                    Trace.TraceInformation("email sended to invalid requester");
                }
            }
            catch (ClosedWorkItemException cwi)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>
                          .Service.WriteErrorInEventLog("Email Processor Exception ClosedWorkItemException Details: " + cwi.Message + cwi.StackTrace + (cwi.InnerException == null ? string.Empty : cwi.InnerException.Message + cwi.InnerException.StackTrace));

                // A closed work item stops further retries for the row, and the reply is sent
                // whatever the try count.
                DataContext.EmailIntegration.DoNoMoreTries(emaildata.Id);
                DataContext.EmailIntegration.UpdateStatus(emaildata.Id, ErrorStatus);
                if (mailInfo.SendFailureMail)
                    ReportException(cwi, mailInfo);
            }
            catch (Exception ex)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>
                           .Service.WriteErrorInEventLog("Email Processor Exception Details: " + ex.Message + ex.StackTrace + (ex.InnerException == null ? string.Empty : ex.InnerException.Message + ex.InnerException.StackTrace));

                DataContext.EmailIntegration.UpdateStatus(emaildata.Id, ErrorStatus);
                if (mailInfo.SendFailureMail && mailInfo.Data.ProcessingTries == 2)
                    ReportException(ex, mailInfo);
            }
            return mailInfo;
        }

        private void SendEmailValidationMessageToAssignedUser(EmailInfo mailInfo, string messageToOwner)
        {
            // Looks up the user named in mailInfo by domain and name. If the credential is missing
            // or is not a CCredential, nothing is sent. The address comes from the contactemail
            // property, lowercased.
            var user = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.LoadCredential(mailInfo.Domain, mailInfo.UserName) as CCredential;
            if (user != null)
            {
                var userEmail = user.UserProperties["contactemail"].ToString().ToLower();
                var subject = string.Format("RE: {0}", mailInfo.Data.Subject);

                ServiceLocator.GlobalLazyComponentForLegacyCode<IMailService>.Service.SendEmailBasic(userEmail, subject, messageToOwner);
            }
        }

        private void ReportException(System.Exception ex, EmailInfo mailInfo)
        {
            // Records the exception with diagnostics and in the integration trace before the reply
            // to the sender is built and sent.
            DiagnosticEvent.DiagnoseException(ex);
            ServiceLocator.GlobalLazyComponentForLegacyCode<IEmailIntegrationProcessorFacade>.Service
                .RegisterEmailIntegrationTrace(TraceSeverity.Error, "Cannot process email: " + ex.ToString());

            var msg = GetErrorMessage(mailInfo, ex);

            ServiceLocator.GlobalLazyComponentForLegacyCode<IMailService>.Service.SendEmailBasic(mailInfo.Data.FromAddress,
                string.Format("RE: {0}", mailInfo.Data.Subject), msg);
        }

        private string GetErrorMessage(EmailInfo mailInfo, System.Exception ex)
        {
            // Takes the text after "caseLink:" (9 characters) up to the next "|". Example:
            // metadata "id:7|caseLink:ABC|x" gives "ABC".
            var caseLink = mailInfo.ActionMetadata.Substring(mailInfo.ActionMetadata.IndexOf("caseLink:") + 9);
            caseLink = caseLink.Substring(0, caseLink.IndexOf("|"));
            var resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
            var msg = new StringBuilder();
            msg.Append(resourceCatalog.GetResource(mailInfo.UserCulture, "EmailIntegration_AckByMail_1"));
            msg.AppendFormat(" \"{0}\" ", mailInfo.Data.Subject);

            // A closed work item gets the already-processed text; any other exception gets the
            // failure text. Both end with the case link and a line break.
            if (ex is ClosedWorkItemException)
            {
                msg.Append(resourceCatalog.GetResource(mailInfo.UserCulture, "EmailIntegration_ClosedWorkitem"));
                msg.Append(" \r\n");
                msg.Append(resourceCatalog.GetResource(mailInfo.UserCulture, "EmailIntegration_AckByMailOnAlreadyProcess_1"));
            }
            else
            {
                msg.Append(resourceCatalog.GetResource(mailInfo.UserCulture, "EmailIntegration_ExceptionThrown"));
                msg.Append(" \r\n");
                msg.Append(resourceCatalog.GetResource(mailInfo.UserCulture, "EmailIntegration_AckByMailOnFailure_CaseLink"));
            }
            msg.Append(caseLink);
            msg.Append(" \r\n");

            return msg.ToString();
        }

        private string GetSuccessMessage(EmailInfo mailInfo)
        {
            var resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
            var msg = new StringBuilder();
            msg.Append(resourceCatalog.GetResource(mailInfo.UserCulture, "EmailIntegration_AckByMail_1"));
            msg.AppendFormat(" \"{0}\" ", mailInfo.Data.Subject);
            msg.Append(resourceCatalog.GetResource(mailInfo.UserCulture, "EmailIntegration_AckByMailOnSuccess_1"));

            return msg.ToString();
        }

        private string GetEmailValidationErrorMessage(EmailInfo mailInfo)
        {
            var resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
            var msg = new StringBuilder();
            msg.Append(resourceCatalog.GetResource(mailInfo.UserCulture, "EmailIntegration_AckByMail_1"));
            msg.AppendFormat(" \"{0}\" ", mailInfo.Data.Subject);
            msg.Append(resourceCatalog.GetResource(mailInfo.UserCulture, "EmailIntegration_InvalidUser"));

            return msg.ToString();
        }

        private string GetEmailValidationErrorMessageForUserAssigned(EmailInfo mailInfo)
        {
            var resourceCatalog = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service;
            var defaultMessage = "You are allocated to the request {0}. The task was attempted to be processed by {1} but failed due to unauthorized access.";
            // defaultMessage is passed to GetResource together with the key. In the format, {0} is
            // the subject and {1} the sender address.
            return string.Format(resourceCatalog.GetResource(mailInfo.UserCulture, "EmailIntegration_InvalidUser_Owner", defaultMessage), mailInfo.Data.Subject, mailInfo.Data.FromAddress);
        }
    }
}
