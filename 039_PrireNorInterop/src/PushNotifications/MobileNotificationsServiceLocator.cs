/*
 * A concrete type with no members that exposes the global locator entry for INotificationsManager.
 */
using PrireNor.Configuration;

using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;


namespace PrireNor.Interop.PushNotifications
{
    public class MobileNotificationsServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<INotificationsManager>
    {
    }
}
