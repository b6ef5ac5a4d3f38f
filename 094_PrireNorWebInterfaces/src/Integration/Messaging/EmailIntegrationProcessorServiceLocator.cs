/*
 * Exposes IEmailIntegrationProcessorFacade through the GlobalLazyComponentForLegacyCode base. It
 * also defines EmailInfo, the per-email state that the facade's RetrieveActionMetadata and
 * CreateEmailAction receive.
 */
using Prirenor.BusinessEntities.Integration;
using Prirenor.Injection.ServiceLocator;
using IntegrationData = Prirenor.BusinessEntities.Integration.EMailIntegrationData;

namespace PrireNor.Web.Interfaces.Integration.Messaging
{
    public class EmailIntegrationProcessorServiceLocator : GlobalLazyComponentForLegacyCode<IEmailIntegrationProcessorFacade>
    {
    }

    /// <summary>
    /// Carries the per-email state passed to the facade. RetrieveActionMetadata is documented to
    /// fill this instance's action parameter values, and CreateEmailAction then takes the same
    /// instance. Case, work item, button and message guids are held as strings.
    /// </summary>
    public class EmailInfo
    {
        public EmailExecutionActions Action { get; set; }
        public string ActionMetadata { get; set; }
        /// <summary>
        /// The parsed email, typed through the IntegrationData alias for EMailIntegrationData.
        /// </summary>
        public IntegrationData Data { get; set; }
        public string CaseGuid { get; set; }
        public string WorkItemGuid { get; set; }
        public string UserName { get; set; }
        public string Domain { get; set; }
        public string ResponseData { get; set; }
        public string ResponseXPath { get; set; }
        public string PressedButtonGuid { get; set; }
        public string DoNextOnWfCaseGuid { get; set; }
        public string MessageGuid { get; set; }
        public string CaseLink { get; set; }
        /// <summary>
        /// Two independent flags, one for sending a mail on success and one for sending a mail on
        /// failure.
        /// </summary>
        public bool SendSuccessMail { get; set; }
        public bool SendFailureMail { get; set; }
        public string UserCulture { get; set; }
    }
}
