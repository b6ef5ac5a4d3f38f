/*
 * Sends lists of template push notifications through an Azure Notification Hubs client on a
 * background task. The client is built on first use from two settings and then reused for the life
 * of this singleton. Each notification goes to its single tag or to its tag list, and every send
 * or client-creation error is written to the event log.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;

using Microsoft.Azure.NotificationHubs;

namespace PrireNor.Interop.PushNotifications
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class AzureHubConnector : IAzureHubConnector
    {
        /// <summary>
        /// Set only by GetHub on first successful creation. If creation throws, it stays null and
        /// creation is tried again for the next notification.
        /// </summary>
        NotificationHubClient _hub;

        private readonly ISettingsFactory prirenorSettings;
        private readonly IEventLogService _eventLogService;

        public AzureHubConnector(ISettingsFactory settings, IEventLogService eventLogService)
        {
            prirenorSettings = settings;
            _eventLogService = eventLogService;
        }

        public void SendNotifications(List<MobileNotification> notifications)
        {
            // The method returns without waiting and gives the caller no result or exception.
            // Notifications are sent one after another, each blocking until its send completes.
            Task.Run(() => {
                notifications.ForEach(notification =>
                {
                    try
                    {
                        // A non-null single tag wins; the tags list is used only when tag is null.
                        if (notification.tag != null)
                        {
                            GetHub().SendTemplateNotificationAsync(notification.templatePorperties, notification.tag).GetAwaiter().GetResult();
                        }
                        else
                        {
                            GetHub().SendTemplateNotificationAsync(notification.templatePorperties, notification.tags).GetAwaiter().GetResult();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions thrown by a send are caught here, and one
                        // failure is logged without stopping the remaining notifications.
                        _eventLogService.WriteErrorInEventLog(ex.Message);
                    }
                });
            });
        }

        NotificationHubClient GetHub()
        {
            if (_hub == null)
            {
                _hub = NotificationHubClient.CreateClientFromConnectionString(GetConnectionString(), GetHubName());
            }

            return _hub;
        }

        internal string GetConnectionString() => prirenorSettings.GetSetting("PushN-NHConnectionString");

        internal string GetHubName() => prirenorSettings.GetSetting("PushN-NHName");

    }
}
