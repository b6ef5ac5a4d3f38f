using Prirenor.Injection.Factories;

namespace PrireNor.Scheduler.AsynchExecutionJobs
{
    /// <summary>
    /// Gives the asynchronous job that runs a job type (see MappingAsynchExecutionJobFactory).
    /// </summary>
    public interface IAsynchExecutionJobFactory : IFactory<EAsynchJobType, IAsynchExecutionJobs>
    {
    }
}
