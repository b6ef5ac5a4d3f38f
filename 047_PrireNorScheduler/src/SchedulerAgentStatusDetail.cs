/*
 * Three agent status values, declared with implicit values zero to two.
 */
namespace PrireNor.Scheduler
{
    public enum SchedulerAgentStatusDetail
    {
        RUNNING,
        STOPPED,
        STARTING
    }
}
