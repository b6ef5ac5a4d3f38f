/*
 * Read-only scheduler settings, made of on/off switches for each task family, a timer interval,
 * logging, threading and garbage collection flags, an execution configuration string, and nested
 * configuration objects for asynchronous workitems, internal and custom jobs, email integration
 * and ECM synchronization. Every member is get-only, so consumers can read settings through this
 * contract but cannot change them.
 */
namespace PrireNor.Scheduler
{
    public interface ISchedulableTasksConfiguration
    {
        bool RunServicesOnIndependentThreads { get; }
        bool DoLogging { get; }
        int TimerInterval { get; }
        bool EnableAsynchWIProcessing { get; }
        bool EnableCustomJobProcessing { get; }
        bool EnableDBManteinanceTask { get; }
        bool EnableEcmSynchronization { get; }
        bool EnableInternalJobProcessing { get; }
        bool EnableLDAPSynchronization { get; }
        bool EnableReplication { get; }
        bool EnableEmailIntegration { get; }
        bool EnableCommonScheduleTasks { get; }
        bool EnableDataTrigger { get; }
        bool EnableProcessTrigger { get; }
        IAsynchWIConfiguration AsynchWIConfiguration { get; }
        IJobConfiguration InternalJobConfiguration { get; }
        ISchCustomJobConfiguration CustomJobConfiguration { get; }
        IEmailAccountBrowserConfiguration EmailIntegration { get; }
        IEcmSynchronizationConfiguration EcmSynchronization { get; }

        bool ForceGarbageCollection { get; }
        string ExecutionConfiguration { get; }
    }
}
