using Prirenor.Injection;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// ServiceLocator to instantiate the IPrirenorJobProcessor
    /// </summary>
    public class PrirenorJobProcessorServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorJobProcessor>
    {
    }
}
