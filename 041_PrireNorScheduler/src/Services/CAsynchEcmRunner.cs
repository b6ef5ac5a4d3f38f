/*
 * Pushes pending file-upload jobs to the ECM on each scheduler tick, either on the calling thread
 * or through pooled worker threads. RunCurrentJobs checks the enable flag and MaxThreads. A
 * positive MaxThreads hands the work to the static CAsynchEcmThreadManager, which feeds jobs from
 * the shared FileUploadDAECM to queued work items. Zero or less walks the pending list on the
 * calling thread instead. Both paths end in RunCurrentEcmJob, which resolves the upload's content
 * type and ECM parameters and then sends or closes the job through SendToECMProcess.
 */
using System;
using System.Linq.Expressions;
using PrireNor.Defs;
using PrireNor.Scheduler.AsynchExecutionJobs;
using PrireNor.EntityManager.Entities.DA;
using Prirenor.BusinessEntities.ECM;
using PrireNor.Commons.Logger.EventLogCore;
using PrireNor.BL;
using Prirenor.Diagnostics.Collector;
using Prirenor.Metadata.ECM;
using Prirenor.Injection;

namespace PrireNor.Scheduler.Services
{
    /// <summary>
    /// Envia al ECM los archivos cargados pendientes de forma asincrona
    /// </summary>
    class CAsynchEcmRunner : BaseSchedulableJobRunner
    {
        /// <summary>
        /// One data-access instance serves the whole runner. In threaded mode it is also handed to
        /// the thread manager, so every worker thread reads jobs through it.
        /// </summary>
        FileUploadDAECM da;
        IBLContentManager blContentManager;
        public CAsynchEcmRunner(ISchedulerConfigurationService configuration)
            : base(configuration)
        {
            this.da = new FileUploadDAECM();
            this.blContentManager = new CBLContentManager();
        }

        public override void RunCurrentJobs()
        {
            try
            {
                // The flag is checked here as well as in IsEnabled, so a direct call made while
                // synchronization is disabled does nothing.
                if (!_configuration.CurrentConfiguration.EnableEcmSynchronization)
                {
                    return;
                }

                // A MaxThreads of 0 or any negative value keeps the work on this thread.
                if (_configuration.CurrentConfiguration.EcmSynchronization.MaxThreads > 0)
                {
                    RunCurrentJobsInThreads();
                }
                else
                {
                    RunCurrentJobsInCurrentThread();
                }
            }
            catch (Exception ex)
            {
                // Catching here keeps a failing lookup or send from reaching the scheduler loop.
                // Only work on this thread is covered, because queued pool work items run outside
                // this try.
                DiagnosticEvent.DiagnoseException(ex);
                RegisterEventLog(ex);
            }
        }

        private void RunCurrentJobsInCurrentThread()
        {
            var pendingJobs = this.da.GetPendingScheduledJobs();
            foreach (var currentJob in pendingJobs)
            {
                RunCurrentEcmJob(currentJob);
            }
        }

        private void RunCurrentJobsInThreads()
        {
            // The limit is pushed into the static manager on every tick, so a configuration change
            // takes effect on the next cycle. E.g. MaxThreads 4 with 1 thread already running and
            // enough free pool workers queues 3 work items.
            CAsynchEcmThreadManager.MaximunThreads = _configuration.CurrentConfiguration.EcmSynchronization.MaxThreads;

            // Only runs if there are available threads 
            if (CAsynchEcmThreadManager.AvailableThreads > 0)
            {
                // Set the data access object to get pending jobs
                CAsynchEcmThreadManager.DataAccess = da;

                // Start the thread
                var RunAsyncJob = new System.Threading.WaitCallback(this.RunThreadProcess);

                // Launch a thread for each available thread.
                for (int i = 0; i < CAsynchEcmThreadManager.AvailableThreads; i++)
                {
                    // Launch the asynchronous job seeker!
                    System.Threading.ThreadPool.QueueUserWorkItem(RunAsyncJob, null);
                }
            }
        }

        /// <summary>
        /// Each work item counts itself as in use and keeps pulling jobs until GetNext returns
        /// null. The finally releases its slot and map entry even if a job throws.
        /// </summary>
        private void RunThreadProcess(object StateInfo)
        {
            try
            {
                CAsynchEcmThreadManager.UseThread();
                AsyncECMJob currentJob = CAsynchEcmThreadManager.GetNext();
                while (currentJob != null)
                {
                    RunCurrentEcmJob(currentJob);
                    currentJob = CAsynchEcmThreadManager.GetNext();
                }

            }
            finally
            {
                CAsynchEcmThreadManager.ReleaseThread();
            }
        }

        /// <summary>
        /// A job whose content type is null, or whose content type has no ECM parameters, is left
        /// untouched and is not marked done.
        /// </summary>
        private void RunCurrentEcmJob(AsyncECMJob job)
        {
            var idContentType = this.da.findBAFileUpload(job.IdFileUpload).getIdContentType();

            if (idContentType != null)
            {
                ECMConfigurationParameters parameters = this.blContentManager.GetECMConfigurationParameters(idContentType);

                if (parameters != null)
                {
                    SendToECMProcess process = new SendToECMProcess(da, job);
                    Run(process, parameters);
                }
            }
        }

        /// <summary>
        /// Sends while the process's retry count is within the limit, then re-reads the count and
        /// saves the job as done once it exceeds Retries. E.g. with Retries 3, a send is attempted
        /// at count 3; if the count is then 4, the job is closed in the same call.
        /// </summary>
        private void Run(SendToECMProcess process, ECMConfigurationParameters parameters)
        {
            if (process.CurrentRetries <= parameters.Retries)
            {
                process.SendUploadRecordToECM();
            }

            if (process.CurrentRetries > parameters.Retries)
            {
                process.SaveAsDone();
            }
        }

        /// <summary>
        /// Register the exception in the event log, using the ILogService
        /// </summary>
        /// <param name="ex"></param>
        private void RegisterEventLog(Exception ex)
        {
            string strException = UtilServer.ExtractException(ex);

            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), strException);
        }

        #region Propiedades del Worker
        public override bool MustHaveExclusiveAccess => false;

        public override bool IsEnabled => _configuration.CurrentConfiguration.EnableEcmSynchronization;

        #endregion
    }
}
