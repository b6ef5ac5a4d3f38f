using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Trace;
using Prirenor.UtilCommon.Logger.EventLogCore;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Email
{
    [Obsolete("Scheduler 1.0 Implementation")]
    class EmailProcessor:BaseSchedulableJobRunner
    {
        private readonly IEmailProcessor _emailProcessor;
        private Tracer Trace { get
        {
            return TraceManager.GetTrace(PrireNorTraces.Scheduler_EmailIntegration);
        }}

        public EmailProcessor(ISchedulerConfigurationService configuration)
          :base(configuration)
      {
          _emailProcessor = ServiceLocator.GlobalLazyComponentForLegacyCode<IEmailProcessor>.Service;
      }        

        /// <summary>
        /// Revisar la bandeja de entrada y procesa los Emails para integración
        /// </summary>
        private void ProcessInboxForEmailIntegration()
        {
            Trace.TraceInformation("Starting EmailProcessor: ProcessInboxForEmailIntegration()");
            // Checked again at run time, so nothing happens if integration was disabled after the
            // job was scheduled.
            if (_configuration.CurrentConfiguration.EnableEmailIntegration)
            {   
                try
                {
                	var emailsData = LoadMailsFromDB();
                    var emails = new List<PrireNor.Web.Interfaces.Integration.Messaging.EmailInfo>();
                    Trace.TraceInformation("emailsData = " + emailsData.Count);
                    // One failing e-mail throws out of the loop, so the remaining e-mails wait for
                    // the next run.
                    foreach (var emailData in emailsData)
                    {
                        var email=_emailProcessor.ProcessEmail(emailData);
                        // Results are collected but not used after the loop.
                        emails.Add(email);
                    }
                    Trace.TraceInformation("Finished EmailProcessor: ProcessInboxForEmailIntegration()");
                }
                catch (Exception ex)
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog("Email Processor Exception General Details: " + ex.Message + ex.StackTrace + (ex.InnerException == null ? string.Empty : ex.InnerException.Message + ex.InnerException.StackTrace));
                    // We capture the exception to avoid the error handler in the calling method
                    ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Web.Interfaces.Integration.Messaging.IEmailIntegrationProcessorFacade>.Service.RegisterEmailIntegrationTrace( PrireNor.Web.Interfaces.Integration.Messaging.TraceSeverity.Warning, "Error: " + ex.ToString());
                }
            }
        }

        private List<Prirenor.BusinessEntities.Integration.EMailIntegrationData> LoadMailsFromDB()
        {
            return Prirenor.DataServices.DataContext.EmailIntegration.GetNotProcessedMails();
        }
        
        /// <summary>
        /// Esta propiedad indica si el procesador de mails puede ejecutar de forma exclusiva, El procesador de mails no se ejecuta de forma exclusiva.
        /// </summary>
        public override bool MustHaveExclusiveAccess { get { return false; } }

        /// <summary>
        /// Esta propiedad indica si es procesador esta activado o desactivado para su ejecución
        /// </summary>
        public override bool IsEnabled { get { return _configuration.CurrentConfiguration.EnableEmailIntegration; } }
        public override bool DoMonitor { get { return true; } }

        /// <summary>
        /// Método principal <see cref="IJobExecution"/>
        /// </summary>
        public override void RunCurrentJobs()
        {
            ProcessInboxForEmailIntegration();
        }
    }
}
