/*
 * Creates one notification services client provider and shares it between a registration manager
 * and a notification manager that use the same feature configuration. As a singleton, it builds
 * both managers once and exposes them through read-only properties.
 */
using PrireNor.Configuration.Features;
using PrireNor.Interop.PushNotifications.Contracts;
using Prirenor.Cloud.Run.NotificationServices.Client.Implementations.Providers;
using Prirenor.Injection.Attributes;

namespace PrireNor.Interop.PushNotifications.Implementations
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class PushNotificationFacade : IPushNotificationFacade
    {
        public PushNotificationFacade(IPushNotifications _feature)
        {
            var notificationServicesClientProvider = new NotificationServicesClientProvider();

            RegistrationManager = new RegistrationManager(_feature, notificationServicesClientProvider);
            NotificationManager = new NotificationManager(_feature, notificationServicesClientProvider);
        }

        public IRegistrationManager RegistrationManager { get; }

        public INotificationManager NotificationManager { get; }
    }
}
