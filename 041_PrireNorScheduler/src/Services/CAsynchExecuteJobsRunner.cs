/*
 * Runs the daily system jobs from metadata whose time window contains the current local time. Each
 * job's CatalogName is mapped to an EAsynchJobType. The first schedule's StartHour and EndHour are
 * checked against the clock, and the injected factory supplies the matching job, which receives
 * the same window in Execute. Any exception ends the pass for the remaining jobs and is diagnosed
 * and logged, not rethrown.
 */
using System;
using System.Linq;
using PrireNor.Scheduler.AsynchExecutionJobs;
using PrireNor.Defs;
using Prirenor.Diagnostics.Collector;
using Prirenor.Metadata.Scheduler;
using Prirenor.Injection;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Cache;

namespace PrireNor.Scheduler.Services
{
    /// <summary>
    /// Ejecuta los Jobs asincronos
    /// </summary>
    public class CAsynchExecuteJobsRunner : BaseSchedulableJobRunner
    {
        /// <summary>
        /// Supplied by the container; turns an EAsynchJobType into a runnable job instance.
        /// </summary>
        private readonly IAsynchExecutionJobFactory _asynchExecutionJobFactory;
        public CAsynchExecuteJobsRunner(IAsynchExecutionJobFactory asynchExecutionJobFactory, ISchedulerConfigurationService configuration)
            : base(configuration)
        {
            _asynchExecutionJobFactory = asynchExecutionJobFactory;
        }

        public override void RunCurrentJobs()
        {
            try
            {
                // Only system jobs whose first schedule is Daily run; a job without schedules
                // is skipped.
                foreach (var job in
                        from job in ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetSystemJobs(
                            ServiceLocator.GlobalLazyComponentForLegacyCode<ICacheManager>.Service)
                        where job.Schedules.Any() && job.Schedules[0].Frequency.Type == ScheduleType.Daily
                        select job)
                {
                    // A job whose CatalogName matches no EAsynchJobType is skipped, and the
                    // remaining jobs in this cycle still run.
                    if (!Enum.TryParse(job.CatalogName, out EAsynchJobType jobTypeEnumValue))
                    {
                        continue;
                    }
                    // Only the first schedule supplies the window, the same schedule the filter
                    // above tested for Daily frequency.
                    var startHour = job.Schedules[0].StartHour;
                    var endHour = job.Schedules[0].EndHour;

                    if (ValidateSystemJobsExecutionHours(startHour, endHour))
                    {
                        var currentJob = _asynchExecutionJobFactory.GetInstance(jobTypeEnumValue);

                        // The same window is passed to the job; this runner checks it only once,
                        // before the job starts.
                        currentJob.Execute(startHour, endHour);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticEvent.DiagnoseException(ex);
                RegisterEventLog(ex);
            }
        }

        /// <summary>
        /// The first branch covers a window inside one day, the second a window that wraps past
        /// midnight. E.g. 08:00 to 18:00 at 12:00 returns true. Equal bounds such as 08:00 to 08:00
        /// never run, because the time cannot be both above and below one value.
        /// </summary>
        private bool ValidateSystemJobsExecutionHours(TimeSpan startHour, TimeSpan endHour)
        {
            var now = DateTime.Now.TimeOfDay;

            // Both bounds are exclusive; with 22:00 to 02:00 the job runs after 22:00 or
            // before 02:00.
            return startHour <= endHour
                ? now > startHour && now < endHour
                : now > startHour || now < endHour;
        }

        private void RegisterEventLog(Exception ex)
        {
            string strException = UtilServer.ExtractException(ex);

            ServiceLocator.GlobalLazyComponentForLegacyCode<Commons.Logger.EventLogCore.IEventLogService>.Service.WriteErrorInEventLog(UtilServer.GetSchedulerServiceName(), strException);
        }

        #region Worker Propierties

        public override bool MustHaveExclusiveAccess => false;

        /// <summary>
        /// Always enabled; selection happens only through the job filter and the time window.
        /// </summary>
        public override bool IsEnabled => true;

        #endregion
    }
}
