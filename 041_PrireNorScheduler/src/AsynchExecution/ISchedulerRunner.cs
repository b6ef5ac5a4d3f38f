/*
 * A contract for a runner that executes a batch of schedulable job runners given to it as one
 * sequence.
 */
using System.Collections.Generic;

namespace PrireNor.Scheduler.AsynchExecution
{
    using PrireNor.Scheduler;
    using System.Collections.Generic;

    internal interface ISchedulerRunner
    {
        void RunTasks(IEnumerable<ISchedulableJobRunner> schedulerTasks);
    }
}
