/*
 * Exposes a Run operation and a parameterless status query.
 */
namespace PrireNor.Scheduler
{
    public interface ISchedulerAgentService
    {
        void Run();
        SchedulerAgentStatus GetStatus();
    }
}
