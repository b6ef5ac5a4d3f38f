/*
 * Fetches new mail from the configured mailbox and stores it so it can be processed later. The
 * scheduler job does work only while email integration is enabled. It hands the work to the
 * processor resolved through the legacy service locator and passes a callback that accepts every
 * id. The processor reads the protocol setting, asks the integration facade for new messages,
 * saves those not yet stored and reports each saved id to the callback. Failures inside
 * BrowseEmail are logged in several places and are not rethrown.
 */
using System;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.MD.BusinessLogic.EmailIntegration;
using Prirenor.Settings;
using Prirenor.Trace;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Email
{
    [Obsolete("Scheduler 1.0 Implementation")]
    public class EmailAccountBrowser : BaseSchedulableJobRunner
    {
        private Tracer Trace = TraceManager.GetTrace(PrireNorTraces.Scheduler_EmailIntegration);

        public EmailAccountBrowser(ISchedulerConfigurationService configuration)
            : base(configuration)
        {
        }

        public override bool MustHaveExclusiveAccess { get { return false; } }
        public override bool IsEnabled { get { return _configuration.CurrentConfiguration.EnableEmailIntegration; } }
        public override bool DoMonitor { get { return true; } }

        public override void RunCurrentJobs()
        {
            // The flag is checked again here even though IsEnabled reads the same setting, so
            // calling this method directly does nothing while integration is off.
            if (_configuration.CurrentConfiguration.EnableEmailIntegration)
            {
                // The callback returns true for every id. Persist ignores its result, so it acts
                // only as a per-email notification.
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEmailAccountBrowserProcessor>.Service.BrowseEmail((emailId) => true);
            }
        }
    }

    /// <summary>
    /// Registers this class as the default implementation of IEmailAccountBrowserProcessor, with
    /// one instance per lifetime scope.
    /// </summary>
    [Prirenor.Injection.Attributes.DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    class EmailAccountBrowserProcessor : IEmailAccountBrowserProcessor
    {
        private readonly PrireNor.Web.Interfaces.Integration.Messaging.IEmailIntegrationProcessorFacade _emailProcessor;
        /// <summary>
        /// The tracer is fetched from the trace manager on every access instead of being kept in a
        /// field.
        /// </summary>
        private Tracer Trace
        {
            get
            {
                return TraceManager.GetTrace(PrireNorTraces.Scheduler_EmailIntegration);
            }
        }
        private readonly ISchedulerConfigurationService _configuration;

        public EmailAccountBrowserProcessor(ISchedulerConfigurationService configuration, PrireNor.Web.Interfaces.Integration.Messaging.IEmailIntegrationProcessorFacade emailProcessor)
        {
            _configuration = configuration;
            _emailProcessor = emailProcessor;
        }

        public void BrowseEmail(Func<int, Boolean> registerEmail)
        {
            try
            {
                Trace.TraceInformation("Starting EmailAccountBrowser: BrowseEmail()");
                // Enum.Parse accepts an EmailProtocol member name or a numeric string. Any other
                // value throws and goes to the catch below, so no mail is fetched on that run.
                var emailProtocol = (EmailProtocol)Enum.Parse(typeof(EmailProtocol), CSettingsFactory.Settings["EmailIntegrationConnectionType"]);
                var emailsData = _emailProcessor.CheckForNewEmails(emailProtocol);
                Persist(emailsData,registerEmail);

                Trace.TraceInformation("Finished EmailAccountBrowser: BrowseEmail()");
            }
            catch (Exception ex)
            {
                // Joins the outer exception's message and stack trace with the inner exception's
                // when there is one. Exceptions nested deeper are left out.
                var msg = "Exception BrowseEmail Details: " + ex.Message + ex.StackTrace + (ex.InnerException == null ? string.Empty : ex.InnerException.Message + ex.InnerException.StackTrace);
                ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.UtilCommon.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(msg);
                Trace.TraceInformation(msg);
                DiagnosticEvent.DiagnoseException(ex);
                // The facade is resolved through the service locator here, not taken from the
                // injected field. The warning records the full exception text, and the exception
                // is swallowed.
                ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Integration.Messaging.IEmailIntegrationProcessorFacade>.Service.RegisterEmailIntegrationTrace( PrireNor.Web.Interfaces.Integration.Messaging.TraceSeverity.Warning, "Error: " + ex.ToString());
            }
        }

        /// <summary>
        /// A message is saved when it has no MailId or when its MailId is not in the database yet.
        /// Messages with a MailId are stored once, but messages without one are saved on every run.
        /// </summary>
        private void Persist(System.Collections.Generic.List<Prirenor.BusinessEntities.Integration.EMailIntegrationData> emailsData, Func<int, Boolean> registerEmail)
        {
            foreach (var emailData in emailsData)
            {
                if (string.IsNullOrEmpty(emailData.MailId) || 
                  !Prirenor.DataServices.DataContext.EmailIntegration.MailExistsOnDB(emailData.MailId))
                {
                    Prirenor.DataServices.DataContext.EmailIntegration.SaveEmail(emailData);
                    // Runs after SaveEmail, so the id reported is whatever emailData.Id holds once
                    // the save returns.
                    registerEmail.Invoke(emailData.Id);
                }
            }
        }
    }

    internal class EmailAccountBrowserProcessorServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IEmailAccountBrowserProcessor>
    { }
}
