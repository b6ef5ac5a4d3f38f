/*
 * Periodic runner that processes pending ECM upload jobs when ECM synchronization is enabled in
 * the scheduler configuration. If EcmSynchronization.MaxThreads is above zero, it queues
 * thread-pool workers that pull jobs from the shared CAsynchEcmThreadManager list; otherwise it
 * runs every pending job in turn on the calling thread. Each job goes through the injected
 * processor with throwException false. An exception that reaches RunCurrentJobs is reported to
 * diagnostics and written to the event log, not rethrown.
 */
using System;
using System.Threading;
using PrireNor.EntityManager.Entities.DA;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using Prirenor.UtilCommon.Scheduler.VOs;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.ECM {
    [Obsolete("Scheduler 1.0 Implementation")]
    internal class CAsynchEcmRunner : BaseSchedulableJobRunner {

        private readonly FileUploadDAECM _da;
        private readonly Prirenor.UtilCommon.Scheduler.Interfaces.IAsynchECMProcessor _processor;

        public CAsynchEcmRunner(ISchedulerConfigurationService configuration , Prirenor.UtilCommon.Scheduler.Interfaces.IAsynchECMProcessor ecmProcessor) : base(configuration)
        {
            _da = new FileUploadDAECM();
            _processor = ecmProcessor;
        }

        public override void RunCurrentJobs() {
            try {
                // The configuration is read on every call, both for the enabled flag and for the
                // thread count.
                if (!_configuration.CurrentConfiguration.EnableEcmSynchronization)
                    return;

                if (_configuration.CurrentConfiguration.EcmSynchronization.MaxThreads > 0) {
                    // Threaded mode returns as soon as the workers are queued, and the jobs
                    // complete later on pool threads.
                    RunCurrentJobsInThreads();
                    return;
                }
                
                RunCurrentJobsInCurrentThread();
            } catch (Exception Ex) {
                DiagnosticEvent.DiagnoseException(Ex);
                RegisterEventLog(Ex);
            }
        }

        private void RunCurrentJobsInCurrentThread() {
                // The pending list is fetched once and processed in order; throwException false
                // keeps a failed send from stopping the loop, but any other exception ends it and
                // is logged by RunCurrentJobs.
                foreach (var job in _da.GetPendingScheduledJobs()) {
                    _processor.RunJob(job, false);
                }
        }

        private void RunCurrentJobsInThreads() {
   
            // MaxThreads is copied into the static manager on each run, so AvailableThreads
            // reflects the current setting.
            CAsynchEcmThreadManager.MaximunThreads = _configuration.CurrentConfiguration.EcmSynchronization.MaxThreads;
            
            if (CAsynchEcmThreadManager.AvailableThreads > 0) {
                // DataAccess must be set before any worker starts, because GetNext uses it to
                // refill the shared list.
                CAsynchEcmThreadManager.DataAccess = _da;
            
                var threadActionDelegate = new WaitCallback(RunThreadProcess);
                
                // The bound is re-read on every iteration, and workers that have already started
                // and called UseThread lower it. With MaxThreads 4 and one worker still busy, at
                // most 3 are queued, and possibly fewer.
                for (var i = 0; i < CAsynchEcmThreadManager.AvailableThreads; i++) {
                    
                    ThreadPool.QueueUserWorkItem(threadActionDelegate);
                }
            }
        }

        /// <summary>
        /// A worker claims a slot, takes jobs until GetNext returns null, and in the finally block
        /// releases both the slot and its thread entry even when a job throws.
        /// </summary>
        private void RunThreadProcess(Object StateInfo)
        {
            try
            {
                CAsynchEcmThreadManager.UseThread();
                
                for (var job = CAsynchEcmThreadManager.GetNext(); job != null; job = CAsynchEcmThreadManager.GetNext())
                {
                    _processor.RunJob(job, false);
                }
            }
            finally
            {
                CAsynchEcmThreadManager.ReleaseThread();
            }
        }

        /// <summary>
        /// Formats the exception with the shared utility and writes it to the event log under the
        /// scheduler service name.
        /// </summary>
        private void RegisterEventLog(Exception ex)
        {

            var sError = Defs.UtilServer.ExtractException(ex);
            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(PrireNor.Defs.UtilServer.GetSchedulerServiceName(), sError);
        }

        public override bool MustHaveExclusiveAccess {
            get { return false; }
        }

        /// <summary>
        /// Reports the same flag that RunCurrentJobs checks before doing any work.
        /// </summary>
        public override bool IsEnabled {
            get {
                return _configuration.CurrentConfiguration.EnableEcmSynchronization;
            }
        }

        public override bool DoMonitor {
            get { return true; }
        }

    }
}
