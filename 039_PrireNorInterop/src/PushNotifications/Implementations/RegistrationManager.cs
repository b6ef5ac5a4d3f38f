/*
 * Registers and unregisters mobile devices with the notification services client when the push
 * feature is enabled. Registration is a chain of Result steps: define a device from its token,
 * create it, then update it with platform type and tags. Each step runs only if the one before it
 * succeeded, so the first error flows unchanged into the response. A disabled feature makes every
 * public method return a fixed failure without calling the client.
 */
using PrireNor.Defs;
using PrireNor.Interop.PushNotifications.Contracts;
using Prirenor.Cloud.Run.NotificationServices.Client.Contracts.Providers;
using Prirenor.Cloud.Run.NotificationServices.Client.Models;
using NotificationServicesClient.Enums;
using System;

using CSharpFunctionalExtensions;
using PrireNor.Configuration.Features;

namespace PrireNor.Interop.PushNotifications.Implementations
{
    internal class RegistrationManager : IRegistrationManager
    {
        private readonly INotificationServicesClientProvider _notificationServicesClientProvider;
        private readonly IPushNotifications _feature;
       
        internal RegistrationManager(IPushNotifications feature, INotificationServicesClientProvider notificationServicesClientProvider)
        {
            _notificationServicesClientProvider = notificationServicesClientProvider;
            _feature = feature;
        }

        /// <summary>
        /// Needs params from CreateRegisterParams, because CreateTags dereferences the credential
        /// and would throw on null.
        /// </summary>
        public IRegisterResponse RegisterDevice(IRegisterParams rp)
        {
            if (!_feature.IsEnabled)
            {
                return CreateWrongConfigurationRegisterResponse();
            }

            var deviceResult = DeviceRegistration.Define(rp.DeviceToken);
            var createResult = CreateDevice(deviceResult);
            var registerResult = RegisterProject(createResult, rp);
            
            return CreateRegisterResponse(registerResult);
        }


        public IRegisterResponse UnRegisterDevice(IRegisterParams up)
        {
            if (!_feature.IsEnabled)
            {
                return CreateWrongConfigurationRegisterResponse();
            }

            // DeleteById yields a Result<string>, so the string overload of CreateRegisterResponse
            // is picked and the value is passed through as it is.
            return CreateRegisterResponse(_notificationServicesClientProvider.Devices.DeleteById(up.RegistrationId));
        }

        public Contracts.IRegisterResponse DeleteRegistration(Contracts.IRegisterParams up)
        {
            if (!_feature.IsEnabled)
            {
                return CreateWrongConfigurationRegisterResponse();
            }

            // Makes the same call and builds the same response as UnRegisterDevice.
            return CreateRegisterResponse(_notificationServicesClientProvider.Devices.DeleteById(up.RegistrationId));
        }

        Result<DeviceRegistration> CreateDevice(Result<DeviceRegistration> deviceResult)
        {
            if (deviceResult.IsSuccess)
            {
                return _notificationServicesClientProvider.Devices.Create(deviceResult.Value);
            }

            // A failed result is returned untouched so its error reaches the response.
            return deviceResult;
        }

        Result<DeviceRegistration> UpdateDevice(Result<DeviceRegistration> deviceResult)
        {
            if (deviceResult.IsSuccess)
            {
                return _notificationServicesClientProvider.Devices.Update(deviceResult.Value);
            }

            return deviceResult;
        }

        Result<DeviceRegistration> RegisterProject(Result<DeviceRegistration> createResult, IRegisterParams rp)
        {
            if (createResult.IsSuccess)
            {
                var platformType = CreatePlatformType(rp.Provider);
                var tags = CreateTags(rp.Credential);

                // Rebuilds the device from the created device's handle and registration id, adds
                // platform and tags, and sends it as an update.
                return UpdateDevice(DeviceRegistration.Define(createResult.Value.Handle, createResult.Value.IdRegistration, platformType, tags));
            }

            return createResult;
        }

        private string[] CreateTags(ICredential credential)
        {
            // Gives two tags per device, the client value and the user GUID, which match the tag
            // expression NotificationManager sends to.
            return new []{ _feature.Client, $"{credential.GuidUser}"};
        }

        static PlatformType CreatePlatformType(string platformType)
        {
            // Matches case-insensitively: "fcm" or "FCM" gives FCM, and any other value, including
            // null, gives GCM.
            return PlatformType.FCM.ToString().Equals(platformType, StringComparison.InvariantCultureIgnoreCase)
                            ? PlatformType.FCM
                            : PlatformType.GCM;
        }

        static IRegisterResponse CreateRegisterResponse(Result<DeviceRegistration> result)
        {
            if (result.IsSuccess)
            {
                // Success returns the registration id, not the whole device.
                return new RegisterResponse(true, result.Value.IdRegistration);
            }

            return new RegisterResponse(false, result.Error);
        }

        static IRegisterResponse CreateRegisterResponse(Result<string> result)
        {
            return new RegisterResponse(result.IsSuccess, result.IsSuccess ? result.Value : result.Error);
        }

        static IRegisterResponse CreateWrongConfigurationRegisterResponse()
        {
            // Returned when the feature is disabled; no client call is made.
            return new RegisterResponse(false, "Not properly configured");
        }
    }
}
