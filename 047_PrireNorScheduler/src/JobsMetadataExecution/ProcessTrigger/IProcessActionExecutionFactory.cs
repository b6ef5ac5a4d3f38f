using Prirenor.Injection.Factories;
using PrireNor.Defs;

namespace PrireNor.Scheduler.JobsMetadataExecution.ProcessTrigger
{
    /// <summary>
    /// Gives the runner of a process trigger's sub-event by task type (see ResolveProcessActionTypeKeyTypeMapping).
    /// </summary>
    public interface IProcessActionExecutionFactory : IFactory<ETaskType, IProcessActionExecution>
    {
    }
}
