using Prirenor.Injection;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// ServiceLocator to instantiate the IPrirenorCustomJobProcessor
    /// </summary>
    public class PrirenorCustomJobProcessorServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorCustomJobProcessor>
    {
    }
}
