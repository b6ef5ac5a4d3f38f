/*
 * Bundles the push notification and mobile analytics feature settings into one dependency.
 */
namespace PrireNor.Configuration.Features
{
    public interface IFeatureFacade
    {
        IPushNotifications PushNotifications { get; }
        IMobileAnalyticsSolution MobileAnalyticsSolution { get; }
    }
}
