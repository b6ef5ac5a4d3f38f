using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Scheduler.Email 
{
    /// <summary>
    /// Class that is used by Unity to create the right instance of the interface.
    /// This allows legacy code to use the dependency and IoC benefits (after some refactoring, of course).
    /// No further implementation is needed (used by scheduler internally).
    /// </summary>
    public class EmailProcessorServiceServiceLocator : GlobalLazyComponentForLegacyCode<IEmailProcessorService> 
    {
    }
}
