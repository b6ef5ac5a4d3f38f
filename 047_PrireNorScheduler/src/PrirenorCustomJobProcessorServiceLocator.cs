using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// ServiceLocator to instantiate the IPrirenorCustomJobProcessor
    /// </summary>
    public class PrirenorCustomJobProcessorServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorCustomJobProcessor>
    {
    }
}
