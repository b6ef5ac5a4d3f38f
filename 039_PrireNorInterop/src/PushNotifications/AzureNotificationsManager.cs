/*
 * Decides whether push notifications of a given type may be sent, and only then builds them and
 * passes them to the hub connector. Three switches must all be on: the feature setting, the cloud
 * setting and the tenant's environment parameter. Only allocation notifications are ever enabled
 * by type.
 */
using PrireNor.Configuration;
using PrireNor.Interop.PushNotifications;

using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Settings;
using System;
using System.Collections.Generic;

namespace PrireNor.Interop.PushNotifications
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class AzureNotificationsManager : INotificationsManager
    {
        private readonly IAzureHubConnector _client;
        private readonly ISettingsFactory _prirenorSettings;
        private readonly IConfigurationManager _configurationManager;

        public AzureNotificationsManager(IAzureHubConnector client, ISettingsFactory prirenorSettings, IConfigurationManager configurationManager)
        {
            _client = client;
            _prirenorSettings = prirenorSettings;
            _configurationManager = configurationManager;
        }

        /// <summary>
        /// Returns false early when either setting converts to false, without reading the tenant
        /// configuration. For example, with both settings true, FAVORITE gives false whatever the
        /// tenant says, while ALLOCATION gives the tenant flag.
        /// </summary>
        bool IsPushNotificationsFeatureEnabled(MobileNotificationType notificationType)
        {
            var isFeatureTypeEnabled = false;
            var EnablePushNotifications = Convert.ToBoolean(_prirenorSettings.GetSetting("PushN_Feature.EnablePushNotifications"));
            var isCloud = Convert.ToBoolean(_prirenorSettings.GetSetting("EngineRunningInCloud"));

            if (!EnablePushNotifications || !isCloud)
            {
                return isFeatureTypeEnabled;
            }

            switch (notificationType)
            {
                case MobileNotificationType.ALLOCATION:
                    isFeatureTypeEnabled = true;
                    break;
                case MobileNotificationType.FAVORITE:
                    isFeatureTypeEnabled = false;
                    break;
                case MobileNotificationType.CASEFOLDER:
                    isFeatureTypeEnabled = false;
                    break;
                default:
                    isFeatureTypeEnabled = false;
                    break;
            }

            // Read even when the type check has already failed, because the switch runs first.
            var tenantConfig = _configurationManager.GetEnvironmentParams();

            var isGLobalPushNotificationConfigurationEnabled = Convert.ToBoolean(tenantConfig.Params.EnablePushNotifications);

            return isGLobalPushNotificationConfigurationEnabled && isFeatureTypeEnabled;
        }

        public void SendPushNotification(Func<List<MobileNotification>> notificationCreator, MobileNotificationType notificationType)
        {
            if (IsPushNotificationsFeatureEnabled(notificationType))
            {
                // The creator runs only after all checks pass, so building the list costs nothing
                // when sending is disabled.
                var notifications = notificationCreator.Invoke();
                _client.SendNotifications(notifications);
            }
        }
    }
}
