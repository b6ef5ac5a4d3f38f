using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.ManagementFacades
{
    /// <summary>
    /// Class that is used by Unity to create the right instance of the interface.
    /// This allows legacy code to use the dependency and IoC benefits (after some refactoring, of course).
    /// No further implementation is needed (used by scheduler internally).
    /// </summary>
    public class BackgroundJobManagerServiceLocator : GlobalLazyComponentForLegacyCode<IBackgroundJobManager> 
    {
    }
}
