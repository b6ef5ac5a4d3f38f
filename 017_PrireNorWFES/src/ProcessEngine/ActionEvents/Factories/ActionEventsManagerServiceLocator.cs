/*
 * Provides the lazy legacy service-locator component for IActivityActionManager, adding no
 * members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.Factories
{
    public class ActionEventsManagerServiceLocator : GlobalLazyComponentForLegacyCode<IActivityActionManager>
    {
    }
}
