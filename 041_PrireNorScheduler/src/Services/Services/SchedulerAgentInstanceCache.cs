/*
 * Holds one CSchedulerService in a static settable property that any code in the process can read
 * or replace.
 */
using PrireNor.Scheduler.AsynchExecution;

namespace PrireNor.Scheduler.Services.Services
{
    public static class SchedulerAgentInstanceCache
    {
        public static CSchedulerService SchedulerAgentInstance { get; set; }
    }
}
