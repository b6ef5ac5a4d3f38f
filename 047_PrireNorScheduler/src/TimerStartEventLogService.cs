/*
 * Writes one schedule log entry per call through the CLogManager, tagged with the schedule's
 * start-timer guid. The first overload records a success, optionally with a text note, and the
 * second records a failure with its exception. Both throw CSchedulerException before writing
 * anything if the schedule is marked deleted.
 */
using Prirenor.UtilCommon.Logger;
using Prirenor.UtilCommon.Logger.EventLogCore;

using System;

using BAC = PrireNor.Scheduler.AsynchExecution;
using IBAC = PrireNor.Scheduler.AsynchExecution;
using LOG = PrireNor.Log;
using DEF = PrireNor.Defs;
using Prirenor.Injection;
using StartTimer = PrireNor.Scheduler.JobsMetadataExecution.StartTimer;
using JmeStartTimer = PrireNor.Scheduler.JobsMetadataExecution.StartTimer;
using PrireNor.Log;

namespace PrireNor.Scheduler
{
    using PrireNor.Defs;

    internal class TimerStartEventLogService: ITimerStartEventLogService
    {
        public void AddToExecutionLog(Schedule sched, string logMessage = null)
        {
			if (sched.Deleted)
				throw new CSchedulerException(BaseApplicationException.ENumberError.SCHEDULER_EXEC_SCHEDULER_DELETED, "ScheduleRunner - Schedule has been deleted.");

			var logManager = CLogManager.getInstance();
			var execLog = (ScheduleLog)logManager.getLogger(LogType.SCHEDULE_LOG);
			execLog.ExecutionResult = true;
			execLog.GuidStartTimer = sched.GuidStartTimer;
            if(logMessage != null)
            {
				// The note has no field of its own, so it travels as the message of a new
				// Exception in Ex while ExecutionResult stays true.
				execLog.Ex = new Exception(logMessage);
			}
			logManager.write(execLog);
		}

		public void AddToExecutionLog(Schedule sched, Exception ex)
		{
			if (sched.Deleted)
				throw new CSchedulerException(BaseApplicationException.ENumberError.SCHEDULER_EXEC_SCHEDULER_DELETED, "ScheduleRunner - Schedule has been deleted.");

			var logManager = CLogManager.getInstance();
			var execLog = (ScheduleLog)logManager.getLogger(LogType.SCHEDULE_LOG);

			execLog.ExecutionResult = false;
			execLog.Ex = ex;
			execLog.GuidStartTimer = sched.GuidStartTimer;
			logManager.write(execLog);
		}
	}
}
