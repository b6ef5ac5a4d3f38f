/*
 * Sends push notifications of one type, taking a delegate that produces the notification list.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.Interop.PushNotifications
{
    public interface INotificationsManager
    {
        void SendPushNotification(Func<List<MobileNotification>> notificatioCreator, MobileNotificationType notificationType);
    }
}
