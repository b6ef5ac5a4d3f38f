using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// ServiceLocator to instantiate the IJobProcessorBuilder
    /// </summary>
    public class PrirenorJobProcessorBuilderServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IJobProcessorBuilder>
    {
    }
}
