/*
 * Declares the entry point that runs one asynchronous workitem execution.
 */
namespace Prirenor.Interfaces.Scheduler
{
    public interface IWFBackgroundExecution
    {
        void doAsynchExecutionsJob(AsynchWorkitemVO asynchWorkitemInfo);
    }
}
