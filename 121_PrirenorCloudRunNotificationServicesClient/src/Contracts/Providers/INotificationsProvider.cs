/*
 * Defines sending a notification, with a Result holding the service's answer text or an error.
 */
using CSharpFunctionalExtensions;
using Prirenor.Cloud.Run.NotificationServices.Client.Models;

namespace Prirenor.Cloud.Run.NotificationServices.Client.Contracts.Providers
{
    public interface INotificationsProvider
    {
        Result<string> Create(RequestNotification notification);
    }
}
