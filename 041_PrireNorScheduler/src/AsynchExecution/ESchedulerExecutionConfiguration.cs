/*
 * Two enumerations: one for the hosting mode the scheduler is instantiated in, and one for how its
 * job execution is organized.
 */
namespace PrireNor.Scheduler.AsynchExecution
{
    public enum InstantiationMode
    {
        RestService,
        WindowsService,
        WebAppService,
        // Maintenance-window loads (CSchedulerService.ServiceInitialization)
        ManagedWebAppService,
        ManagedService
    }
    public enum ESchedulerExecutionConfiguration
    {
        SingleThreadExecution,
        MultipleThreadExecution,
        ActorControlledExecution
    }
}
