/*
 * Internal contract that sends a whole list of mobile notifications in one call.
 */
using System.Collections.Generic;

namespace PrireNor.Interop.PushNotifications
{
    internal interface IAzureHubConnector
    {
        void SendNotifications(List<MobileNotification> notification);
    }
}
