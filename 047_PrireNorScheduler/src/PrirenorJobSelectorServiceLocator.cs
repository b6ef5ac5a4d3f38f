using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// ServiceLocator to instantiate the IPrirenorJobSelector
    /// </summary>
    public class PrirenorJobSelectorServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorJobSelector>
    {
    }
}
