/*
 * Controls a scheduler agent: initialize, then bool-returning start, stop, pause and resume, plus
 * status over a date range, current state and settings updates.
 */
namespace PrireNor.Scheduler
{
    public interface ISchedulerAgent
    {
        void Initialize();
        bool Start();
        bool Stop();
        bool Pause();
        bool Resume();
        SchedulerAgentStatus GetStatus(System.DateTime fromDate, System.DateTime toDate);
        ESchedulerState CurrentState { get; }
        void UpdateSettings(object newValue);
    }
}
