/*
 * Sends a RequestNotification through NotificationServicesHttpClient and returns Send's
 * Result<string> unchanged, so a success carries the service's answer text.
 */
using System.Net.Http;
using CSharpFunctionalExtensions;
using Prirenor.Cloud.Run.NotificationServices.Client.Contracts.Providers;
using Prirenor.Cloud.Run.NotificationServices.Client.Models;

namespace Prirenor.Cloud.Run.NotificationServices.Client.Implementations.Providers
{
    /// <summary>Notifications: POST notifications; the result is the service's answer.</summary>
    internal class NotificationsProvider : INotificationsProvider
    {
        private readonly NotificationServicesHttpClient _http;

        internal NotificationsProvider(NotificationServicesHttpClient http)
        {
            _http = http;
        }

        public Result<string> Create(RequestNotification notification)
        {
            // The anonymous object's property names are the field names sent. Payload may be null
            // because RequestNotification.Define does not check it.
            return _http.Send(HttpMethod.Post, "notifications", new
            {
                alertMessage = notification.AlertMessage,
                payload = notification.Payload,
                id = notification.Id,
                tagExpression = notification.TagExpression
            });
        }
    }
}
