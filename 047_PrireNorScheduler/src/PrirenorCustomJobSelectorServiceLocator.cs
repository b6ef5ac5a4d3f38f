using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// ServiceLocator to instantiate the IPrirenorCustomJobSelector
    /// </summary>
    public class PrirenorCustomJobSelectorServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorCustomJobSelector>
    {
    }
}
