/*
 * Exposes the registration manager and the notification manager through one access point.
 */
namespace PrireNor.Interop.PushNotifications.Contracts
{
    public interface IPushNotificationFacade
    {
        IRegistrationManager RegistrationManager { get; }

        INotificationManager NotificationManager { get; }
    }
}
