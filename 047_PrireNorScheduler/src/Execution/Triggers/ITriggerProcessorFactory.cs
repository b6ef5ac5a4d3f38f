using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Jobs;
using Prirenor.Interfaces.Scheduler.Triggers;

namespace PrireNor.Scheduler.Execution.Triggers
{
    /// <summary>
    /// Gives the processor of a trigger type (see TriggerProcessorFactory).
    /// </summary>
    public interface ITriggerProcessorFactory : IFactory<TriggerType, ITriggerProcessor>
    {
    }
}
