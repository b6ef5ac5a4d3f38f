using Prirenor.Injection;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// ServiceLocator to instantiate the IPrirenorCustomJobSelector
    /// </summary>
    public class PrirenorCustomJobSelectorServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorCustomJobSelector>
    {
    }
}
