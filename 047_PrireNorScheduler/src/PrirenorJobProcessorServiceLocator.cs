using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// ServiceLocator to instantiate the IPrirenorJobProcessor
    /// </summary>
    public class PrirenorJobProcessorServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorJobProcessor>
    {
    }
}
