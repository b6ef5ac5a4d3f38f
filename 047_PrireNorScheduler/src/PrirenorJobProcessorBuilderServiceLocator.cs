using Prirenor.Injection;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// ServiceLocator to instantiate the IJobProcessorBuilder
    /// </summary>
    public class PrirenorJobProcessorBuilderServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IJobProcessorBuilder>
    {
    }
}
