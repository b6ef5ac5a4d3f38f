using System;

namespace Prirenor.Metadata.Scheduler.StartTimer
{
    /// <summary>
    /// Pairs a start timer with its next run time; IdJob keys the entry in the Jobs table
    /// (as 047's ReplicationJob does for replications).
    /// </summary>
    public class StartTimerJob
    {
        public Guid IdJob { get; set; }

        public DateTime NextRunTime { get; set; }

        public Job Job { get; set; }
    }
}
