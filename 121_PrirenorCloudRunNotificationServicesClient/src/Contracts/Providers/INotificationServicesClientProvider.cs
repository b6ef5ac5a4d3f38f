/*
 * Groups the device and notification providers behind one entry point.
 */
namespace Prirenor.Cloud.Run.NotificationServices.Client.Contracts.Providers
{
    public interface INotificationServicesClientProvider
    {
        IDevicesProvider Devices { get; }

        INotificationsProvider Notifications { get; }
    }
}
