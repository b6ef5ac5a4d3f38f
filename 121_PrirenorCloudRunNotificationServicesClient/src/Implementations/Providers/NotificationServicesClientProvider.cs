/*
 * Exposes the notification service's devices and notifications resources, both built in the
 * constructor over one NotificationServicesHttpClient instance.
 */
using Prirenor.Cloud.Run.NotificationServices.Client.Contracts.Providers;

namespace Prirenor.Cloud.Run.NotificationServices.Client.Implementations.Providers
{
    /// <summary>The devices and notifications resources of the notification service, over one HTTP client.</summary>
    public class NotificationServicesClientProvider : INotificationServicesClientProvider
    {
        public NotificationServicesClientProvider()
        {
            // Construction reads no settings: the client takes its address and credentials from
            // settings at each call.
            var http = new NotificationServicesHttpClient();
            Devices = new DevicesProvider(http);
            Notifications = new NotificationsProvider(http);
        }

        public IDevicesProvider Devices { get; }

        public INotificationsProvider Notifications { get; }
    }
}
