/*
 * Enumerates the two scheduler agent variants, numbered explicitly from one.
 */
namespace PrireNor.Scheduler.AsynchExecution
{
    public enum SchedulerAgentVersion
    {
        SchedulerAgentAsTimedService = 1,
        HangfireImplementation = 2
    }
}
