using Prirenor.Injection;

namespace PrireNor.Scheduler
{
    /// <summary>
    /// ServiceLocator to instantiate the IPrirenorJobSelector
    /// </summary>
    public class PrirenorJobSelectorServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IPrirenorJobSelector>
    {
    }
}
