/*
 * Registered as the default singleton IFeatureFacade, it only holds the two feature-settings
 * objects the container passes in and exposes them unchanged, so one dependency gives access to
 * both.
 */
using Prirenor.Injection.Attributes;

namespace PrireNor.Configuration.Features
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class FeatureFacade : IFeatureFacade
    {
        public FeatureFacade(IMobileAnalyticsSolution mobileAnalyticsSolution, IPushNotifications pushNotifications)
        {
            MobileAnalyticsSolution = mobileAnalyticsSolution;
            PushNotifications = pushNotifications;
        }

        public IMobileAnalyticsSolution MobileAnalyticsSolution { get; }
        public IPushNotifications PushNotifications { get; }
    }
}
