using Prirenor.Injection.Factories;
using Prirenor.Metadata.Scheduler;

namespace PrireNor.Scheduler.JobsMetadataExecution.DataTrigger
{
    /// <summary>
    /// Gives the runner of a data trigger action by its type (see ResolveActionTypeKeyTypeMapping).
    /// </summary>
    public interface IActionExecutionFactory : IFactory<ActionType, IActionExecution>
    {
    }
}
