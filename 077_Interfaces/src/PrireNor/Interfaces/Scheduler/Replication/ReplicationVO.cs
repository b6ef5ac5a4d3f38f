/*
 * Mutable struct of public fields; each assignment copies it, so edits stay local.
 */
using System;

namespace PrireNor.Interfaces.Scheduler.Replication
{
    public struct ReplicationVO
    {
        public Guid Id;
        public DateTime CurNextRunTime;
        public DateTime? ScheduleNowTime;
        public bool Enabled;
    }
}
