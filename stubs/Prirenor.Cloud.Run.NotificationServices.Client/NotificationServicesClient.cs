// Stand-in for the client library of the cloud notification service (device registrations and
// push notifications through the service's REST API), which is not in the tree and no registry
// serves. The models validate their input as a client would; the provider reaches no service:
// every call answers with a failed Result saying that the service is not available.
using System;
using System.Collections.Generic;
using System.Linq;
using CSharpFunctionalExtensions;
using Prirenor.Cloud.Run.NotificationServices.Client.Models;

namespace NotificationServicesClient.Enums
{
    /// <summary>The push platform of a device.</summary>
    public enum PlatformType
    {
        GCM,
        FCM
    }
}

namespace Prirenor.Cloud.Run.NotificationServices.Client
{
    internal static class NotAvailable
    {
        internal const string Message = "The cloud notification service is not available in this build.";
    }
}

namespace Prirenor.Cloud.Run.NotificationServices.Client.Models
{
    using NotificationServicesClient.Enums;

    /// <summary>A device registered for push notifications.</summary>
    public class DeviceRegistration
    {
        private DeviceRegistration(string handle, string idRegistration, PlatformType platform, string[] tags)
        {
            Handle = handle;
            IdRegistration = idRegistration;
            Platform = platform;
            Tags = tags ?? new string[0];
        }

        public string Handle { get; private set; }

        public string IdRegistration { get; private set; }

        public PlatformType Platform { get; private set; }

        public string[] Tags { get; private set; }

        public static Result<DeviceRegistration> Define(string handle)
        {
            if (string.IsNullOrWhiteSpace(handle))
            {
                return Result.Failure<DeviceRegistration>("The device handle is required.");
            }

            return Result.Success(new DeviceRegistration(handle, null, PlatformType.FCM, null));
        }

        public static Result<DeviceRegistration> Define(string handle, string idRegistration, PlatformType platform, string[] tags)
        {
            if (string.IsNullOrWhiteSpace(handle))
            {
                return Result.Failure<DeviceRegistration>("The device handle is required.");
            }

            if (string.IsNullOrWhiteSpace(idRegistration))
            {
                return Result.Failure<DeviceRegistration>("The registration id is required.");
            }

            return Result.Success(new DeviceRegistration(handle, idRegistration, platform, tags));
        }
    }

    /// <summary>A push notification for the devices a tag expression selects.</summary>
    public class RequestNotification
    {
        private RequestNotification(string alertMessage, string payload, Guid id, string tagExpression)
        {
            AlertMessage = alertMessage;
            Payload = payload;
            Id = id;
            TagExpression = tagExpression;
        }

        public string AlertMessage { get; private set; }

        public string Payload { get; private set; }

        public Guid Id { get; private set; }

        public string TagExpression { get; private set; }

        public static Result<RequestNotification> Define(string alertMessage, string payload, Guid id, string tagExpression)
        {
            if (string.IsNullOrWhiteSpace(alertMessage))
            {
                return Result.Failure<RequestNotification>("The alert message is required.");
            }

            if (string.IsNullOrWhiteSpace(tagExpression))
            {
                return Result.Failure<RequestNotification>("The tag expression is required.");
            }

            return Result.Success(new RequestNotification(alertMessage, payload, id, tagExpression));
        }
    }
}

namespace Prirenor.Cloud.Run.NotificationServices.Client.Contracts.Providers
{
    using NotificationServicesClient.Enums;

    public interface IDevicesProvider
    {
        Result<DeviceRegistration> Create(DeviceRegistration device);

        Result<DeviceRegistration> Update(DeviceRegistration device);

        Result<string> DeleteById(string idRegistration);
    }

    public interface INotificationsProvider
    {
        Result<string> Create(RequestNotification notification);
    }

    public interface INotificationServicesClientProvider
    {
        IDevicesProvider Devices { get; }

        INotificationsProvider Notifications { get; }
    }
}

namespace Prirenor.Cloud.Run.NotificationServices.Client.Implementations.Providers
{
    using Prirenor.Cloud.Run.NotificationServices.Client.Contracts.Providers;

    public class NotificationServicesClientProvider : INotificationServicesClientProvider
    {
        public IDevicesProvider Devices { get; } = new DevicesProvider();

        public INotificationsProvider Notifications { get; } = new NotificationsProvider();

        private class DevicesProvider : IDevicesProvider
        {
            public Result<DeviceRegistration> Create(DeviceRegistration device) => Result.Failure<DeviceRegistration>(NotAvailable.Message);

            public Result<DeviceRegistration> Update(DeviceRegistration device) => Result.Failure<DeviceRegistration>(NotAvailable.Message);

            public Result<string> DeleteById(string idRegistration) => Result.Failure<string>(NotAvailable.Message);
        }

        private class NotificationsProvider : INotificationsProvider
        {
            public Result<string> Create(RequestNotification notification) => Result.Failure<string>(NotAvailable.Message);
        }
    }
}
