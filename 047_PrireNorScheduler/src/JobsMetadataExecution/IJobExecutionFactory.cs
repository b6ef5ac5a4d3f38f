using Prirenor.Injection.Factories;
using Prirenor.UtilCommon.Scheduler.Enum;
using Prirenor.UtilCommon.Scheduler.Interfaces;

namespace PrireNor.Scheduler.JobsMetadataExecution
{
    /// <summary>
    /// Gives the execution of a metadata job type (see ResolveJobContentTypeKeyTypeMapping).
    /// </summary>
    public interface IJobExecutionFactory : IFactory<JobSchedulerType.JobType, IJobExecution>
    {
    }
}
