using PrireNor.Commons;
using PrireNor.Scheduler.Repository;
using System.ServiceProcess;
using PrireNor.Scheduler.Services.Agents;
using PrireNor.Defs;
using Prirenor.DependencyInjector;

namespace PrireNor.Scheduler.Services
{
    #region Enums 

    /// <summary>
    /// Execution scheduler configurations
    /// </summary>
    public enum ESchedulerExecutionConfiguration
    {
        /// <summary>
        /// In this mode the scheduler only run one job at a time, the next will begin only if the current has
        /// finished. This remains main thread busy.
        /// </summary>
        SingleThreadExecution = 0,

        /// <summary>
        /// Here the scheduler executes all its jobs in parallel. 
        /// </summary>
        MultipleThreadExecution = 1,

        /// <summary>
        /// More complex, here is available a factory that provides an actor, which decides how jobs can be 
        /// concurrency executed, in order to do not kill server's performance.
        /// </summary>
        ActorControlledExecution = 2
    }


    /// <summary>
    /// Instantiation modes for the scheduler
    /// </summary>
    public enum InstantiationMode
    {
        /// <summary>
        /// In this mode the scheduler is running as a RestService
        /// </summary>
        RestService = 0,

        /// <summary>
        /// In this mode the scheduler is running as a WindowsService
        /// </summary>
        WindowsService = 1,

        /// <summary>
        /// Unsuported mode. Scheduler not yet implemented as AppService
        /// </summary>
        AppService = 2
    }

    /// <summary>
    /// Contains the available agent types.
    /// </summary>
    public enum SchedulerAgentVersion
    {
        /// <summary>
        /// Agent: SchedulerAgentAsTimedService
        /// </summary>
        SchedulerAgentAsTimedService = 1,
    }

    #endregion
}
