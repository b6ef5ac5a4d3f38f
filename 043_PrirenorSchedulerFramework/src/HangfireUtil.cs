/*
 * Two scheduler helpers. One turns a SchedulingVO into a five-field cron string for recurring
 * jobs. The other runs a function and retries it on any exception with a fixed pause, logging a
 * warning when it succeeded only after retries.
 */
using System;
using System.Threading;
using Prirenor.Injection.ServiceLocator;
using Prirenor.UtilCommon.Logger.EventLogCore;
using Prirenor.UtilCommon.Scheduler.VOs;
using Prirenor.UtilCommon.Scheduler.Enum;
using System.Diagnostics;
using Hangfire;

namespace Prirenor.Scheduler.Framework
{
    /// <summary>
    /// Utilities to hangfire class
    /// </summary>
    public static class HangfireUtil
    {
        /// <summary>
        /// Scheduling Types to customize cron expression
        /// </summary>
        /// <param name="schedule">Schedule information</param>
        /// <returns>A cron expression for recurring task</returns>
        public static string GetSimpleCronExpression(SchedulingVO schedule)
        {
            // Returns an empty string for SchType.None and for any type not listed below.
            var cron = "";
            switch (schedule.SchType)
            {
                case SchType.None: //MINUTES, HOURS: no cron
                    break;
                case SchType.Daily: //DAY
                    if (schedule.Ocurrs.HasValue && schedule.Ocurrs > 0)
                    {
                        cron = schedule.StartDate.HasValue
                            ? $"{schedule.StartDate.Value.Minute} {schedule.StartDate.Value.Hour} */{schedule.Ocurrs} * *"
                            : $"0 0 */{schedule.Ocurrs} * *";
                    }
                    else //Default values.
                    {
                        // Without a positive Ocurrs the job runs once a day at hour SynchUnit,
                        // which must then have a value.
                        cron = Cron.Daily(schedule.SynchUnit.Value);
                    }
                    break;
                case SchType.Weekly: //WEEK
                    if (schedule.StartDate.HasValue)
                    {
                        cron = $"{ schedule.StartDate.Value.Minute} { schedule.StartDate.Value.Hour } */{schedule.Ocurrs * 7} * *";
                    }
                    else
                    {
                        cron = $"0 0 */{schedule.Ocurrs * 7} * *";
                    }
                    break;
                case SchType.Monthly://MONTH
                    if (schedule.StartDate.HasValue)
                    {
                        cron = $"{ schedule.StartDate.Value.Minute} { schedule.StartDate.Value.Hour } { schedule.StartDate.Value.Day} */{schedule.Ocurrs} *";
                    }
                    else
                    {
                        cron = $"0 0 1 */{schedule.Ocurrs} *";
                    }
                    break;
                case SchType.Hourly: //HOUR
                    cron = schedule.StartDate.HasValue
                        ? $"{ schedule.StartDate.Value.Minute} */{schedule.Ocurrs} * * *"
                        : $"0 */{schedule.Ocurrs} * * *";
                    break;
                case SchType.Minutely: //MINUTE
                    cron = $"*/{schedule.Ocurrs} * * * *";
                    break;
            }
            return cron;
        }

        /// <summary>
        /// Execute function with retry policy
        /// </summary>
        /// <param name="function"></param>
        /// <param name="retryCount"></param>
        /// <param name="warningMsg"></param>
        /// <param name="retryInterval"></param>
        /// <returns></returns>
        public static T ExecuteRetryPolicy<T>(Func<T> function, int? retryCount = null, string warningMsg = "", int retryInterval = 100)
        {
            // retryAttempt counts the failures so far. With retryCount 20 the 21st failure throws,
            // so the function runs at most 21 times.
            int retryAttempt = 0;

            T result = default(T);
            while (true)
            {
                try
                {
                    result = function();

                    // A warning is logged only when a retried call finally succeeds.
                    if (retryAttempt > 0)
                    {
                        var msgRetryPolicy = string.Format("Prirenor: Retry policy executed (Attempt number {0}) - {1}", retryAttempt.ToString(), warningMsg);
                        GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(msgRetryPolicy, EventLogEntryType.Warning);
                    }

                    break;
                }
                catch (Exception e)
                {
                    retryAttempt++;

                    // A null retryCount makes this lifted comparison always false, so failures are
                    // then retried without limit. The thrown exception carries warningMsg when one
                    // is given, otherwise the last failure's message.
                    if (retryAttempt > retryCount)
                    {
                        throw new Exception(warningMsg.Length > 0 ? warningMsg : e.Message);
                    }
                }

                // Reached only after a failure, since a success breaks out first; the pause lasts
                // retryInterval milliseconds.
                Thread.Sleep(retryInterval);
            }

            return result;
        }
    }
}
