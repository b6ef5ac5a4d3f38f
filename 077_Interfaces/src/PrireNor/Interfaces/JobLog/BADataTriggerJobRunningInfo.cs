/*
 * Plain holder for a data trigger job's running state, nullable start and end times, and retry
 * count.
 */
using System;

namespace Prirenor.Interfaces.JobLog
{
    public class BADataTriggerJobRunningInfo
    {
        public int RunningState { get; set; }
        public DateTime? StartRunTime { get; set; }
        public DateTime? EndRunTime { get; set; }
        public int RetryingCount { get; set; }
    }
}
