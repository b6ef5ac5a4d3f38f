/*
 * Scheduled job exposing its next interval, an action, and a rescheduling check.
 */
using System;

namespace PrireNor.Scheduler.Job.JobAdapter
{
    interface IJobScheduled
    {
        DateTime NextInterval { get; }
        void DoAction();
        bool DoReschedule();
    }
}
