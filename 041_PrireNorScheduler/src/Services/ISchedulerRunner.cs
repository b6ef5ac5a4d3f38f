/*
 * Declares a contract for running a batch of schedulable job runners.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PrireNor.Scheduler.Services
{
    internal interface ISchedulerRunner
    {
        void RunTasks(IEnumerable<ISchedulableJobRunner> schedulerTasks);
    }
}
