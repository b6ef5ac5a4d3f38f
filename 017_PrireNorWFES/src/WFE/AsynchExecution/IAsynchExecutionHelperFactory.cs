using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.WFES.WFE.AsynchExecution
{
    /// <summary>
    /// Resolves the IAsynchExecutionHelper of a scheduler type.
    /// </summary>
    public interface IAsynchExecutionHelperFactory : IFactory<ESchedulerType, IAsynchExecutionHelper>
    {
    }
}
