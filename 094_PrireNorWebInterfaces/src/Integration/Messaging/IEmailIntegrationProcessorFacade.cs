using Prirenor.BusinessEntities.Integration;
using Prirenor.MD.BusinessLogic.EmailIntegration;
using PrireNor.PAL;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PrireNor.Web.Interfaces.Integration.Messaging
{
    /// <summary>
    /// NotProcessed is 0, so a default value reads as not processed.
    /// </summary>
    public enum ProcessingStatus
    {
        NotProcessed = 0,

        Processing = 1,

        Processed = 2,

        /// <summary>
        /// Error jumps to 10, leaving 3 to 9 unnamed. Any stored values must keep these exact
        /// numbers.
        /// </summary>
        Error = 10
    }

    /// <summary>
    /// Information is 0, so an unset severity reads as Information rather than Error.
    /// </summary>
    public enum TraceSeverity
    {
        Information = 0,

        Error = 1,

        // Used by the scheduler's email browser and processor (047).
        Warning = 2
    }

    /// <summary>
    /// Defines the behavior needed for manage the e-mail processor.
    /// </summary>
    public interface IEmailIntegrationProcessorFacade
    {
        /// <summary>
        /// Checks one protocol per call and returns the new messages as a list.
        /// </summary>
        List<EMailIntegrationData> CheckForNewEmails(EmailProtocol protocol);

        /// <summary>
        /// Method to retrieve the action metadata for the input email and fill the mail instance
        /// action parameter value set.
        /// </summary>
        /// <param name="mailData"></param>
        void RetrieveActionMetadata(EmailInfo mailData);

        /// <summary>
        /// Returns the action object. Running it is a separate Process call on
        /// IEmailExecutionAction.
        /// </summary>
        IEmailExecutionAction CreateEmailAction(EmailInfo emailInfo);

        /// <summary>
        /// Processes the email on Wf that was waiting for this response.
        /// </summary>
        /// <param name="taskGuid"></param>
        /// <param name="username"></param>
        /// <param name="domain"></param>
        /// <param name="emailTo"></param>
        void TaskEmailExecution(Guid taskGuid, IScopeable scope, string username, string domain, string emailTo, int caseId, Guid workItemGuid, dynamic workitem, CultureInfo userCulture, int taskAssigneesCount, dynamic process, IXPathable apiWorkitem);

        void RegisterEmailIntegrationTrace(TraceSeverity severity, string message);
    }
}
