/*
 * Legacy job runner that, on each call to RunCurrentJobs, first refreshes the next run time of
 * start timers flagged for it, then fetches the schedules due to run and hands each to a newly
 * built TimerStartEventProcessor. Nothing runs when DisableAsynchCaseClosing is "1". Any exception
 * that escapes is reported to diagnostics and the event log instead of being thrown, and an open
 * log transaction is committed at the end in every case.
 */
using Prirenor.UtilCommon.Logger;
using Prirenor.UtilCommon.Logger.EventLogCore;

using System;
using System.Collections.Generic;

using BAC = PrireNor.Scheduler.AsynchExecution;
using IBAC = PrireNor.Scheduler.AsynchExecution;
using LOG = PrireNor.Log;
using DEF = PrireNor.Defs;
using Prirenor.Injection;
using StartTimer = PrireNor.Scheduler.JobsMetadataExecution.StartTimer;
using JmeStartTimer= PrireNor.Scheduler.JobsMetadataExecution.StartTimer;
using PrireNor.Scheduler.JobsMetadataExecution.StartTimer;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.Scheduler
{
    [Obsolete("Scheduler 1.0  Implementation")]
    public class TimerStartEventRunner : BaseSchedulableJobRunner
    {
        /// <summary>
        /// Static, so the setting is read once when the type is first used; only the exact text "1"
        /// counts here, while the configuration treats any non-zero value as disabling the common
        /// schedule tasks.
        /// </summary>
        private static bool IS_SLAVE_SCHEDULER = Prirenor.Settings.CSettingsFactory.Settings["DisableAsynchCaseClosing"] == "1";

        private readonly IBAC.CommonServices _commonServices = new BAC.CommonServices();
        /// <summary>
        /// One calculator shared by CheckRunTimes and every processor this runner creates.
        /// </summary>
        private readonly TimerStartEventRunTimeCalculator _runtimeCalculator = new TimerStartEventRunTimeCalculator();
        
        public override bool MustHaveExclusiveAccess
        {
            get { return false; }
        }

        public TimerStartEventRunner(ISchedulerConfigurationService configuration)
            : base(configuration)
        {
        }

        public override bool IsEnabled
        {
            get { return _configuration.CurrentConfiguration.EnableCommonScheduleTasks; }
        }

        public override bool DoMonitor
        {
            get { return true; }
        }

        public override void RunCurrentJobs()
        {
            try
            {
                //To kill multiple executions
                if (!IS_SLAVE_SCHEDULER)
                {            
                    // Check active schedules to be updated
                    CheckRunTimes();

                    // Get relevant schedules
                    var schedules = GetSchedulesForRunning();

                	var message = string.Format("Schedule count: {0}", schedules.Count);

					if (_configuration.CurrentConfiguration.DoLogging)
					{
						_commonServices.Log(message);
					}

					CHelperTrace.LogSchedulerInfo(message);

					foreach (var sched in schedules)
					{
						// Each schedule gets fresh service instances; the processor handles its
						// own run errors, so one failing case creation does not stop the loop, but
						// an exception it lets through ends the batch.
						new TimerStartEventProcessor(_configuration, new TimerStartEventLogService(),_runtimeCalculator,new AsynchExecution.CommonServices(),new PrireNor.Scheduler.DA.ScheduleDA(),new Rules.CRuleEngineService()).Process(sched);
					}
				}
			}
			catch (Exception ex)
			{
				Prirenor.Diagnostics.Collector.DiagnosticEvent.DiagnoseException(ex);
				RegisterEventLog(ex);
			}
			finally
            {
                // Committed whether the batch succeeded or not, so schedule log entries written
                // during the run are not left in an open transaction.
                if (LOG.CLogManager.getInstance().inTransaction)
                {
                    LOG.CLogManager.getInstance().commitLogTransaction();
                }
            }
        }

        private List<Schedule> GetSchedulesForRunning()
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<IStartTimerManager>.Service.GetStartTimersForRunning();
        }

        private void CheckRunTimes()
        {
            foreach (Schedule sched in ServiceLocator.GlobalLazyComponentForLegacyCode<IStartTimerManager>.Service.GetStartTimersToUpdateNextRunTime())
            {
                _runtimeCalculator.UpdateNextRunTime(sched);
            }
        }

        private void UpdateSchedule(Schedule sched)
        {
            PrireNor.Scheduler.DA.ScheduleDA da = new PrireNor.Scheduler.DA.ScheduleDA();
            da.UpdateSchedule(sched);
        }

        private void RegisterEventLog(Exception ex)
        {
            var longMessage = DEF.UtilServer.ExtractException(ex);
            ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(DEF.UtilServer.GetSchedulerServiceName(), longMessage);
        }
    }
}
