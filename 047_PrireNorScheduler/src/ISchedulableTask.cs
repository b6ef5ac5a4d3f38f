/*
 * Maintenance task that also exposes the time it should next run.
 */
using System;

namespace PrireNor.Scheduler
{
    public interface ISchedulableTask : IMaintenanceTask
    {
        DateTime NextRunTime { get; }
    }
}
