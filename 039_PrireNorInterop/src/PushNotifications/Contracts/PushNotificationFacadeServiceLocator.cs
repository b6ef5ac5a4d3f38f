/*
 * Gives code without constructor injection lazy global access to the registered
 * IPushNotificationFacade.
 */
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Interop.PushNotifications.Contracts
{
    public class PushNotificationFacadeServiceLocator: ServiceLocator.GlobalLazyComponentForLegacyCode<IPushNotificationFacade>
    {
    }
}
