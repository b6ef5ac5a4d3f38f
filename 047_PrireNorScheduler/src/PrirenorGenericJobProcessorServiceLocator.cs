using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// ServiceLocator to instantiate the ICJobProcessor
    /// </summary>
    public class PrirenorGenericJobProcessorServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<ICJobProcessor>
    {
    }
}
