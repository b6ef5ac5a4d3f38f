/*
 * Holds an immutable value for a push device. The private constructor and private setters leave
 * the two Define factories as the only way to build one, and each returns a failure Result instead
 * of throwing when a required value is blank.
 */
using CSharpFunctionalExtensions;
using NotificationServicesClient.Enums;

namespace Prirenor.Cloud.Run.NotificationServices.Client.Models
{
    /// <summary>A device registered for push notifications.</summary>
    public class DeviceRegistration
    {
        private DeviceRegistration(string handle, string idRegistration, PlatformType platform, string[] tags)
        {
            Handle = handle;
            IdRegistration = idRegistration;
            Platform = platform;
            // Null tags become an empty array, so Tags is never null.
            Tags = tags ?? new string[0];
        }

        public string Handle { get; private set; }

        public string IdRegistration { get; private set; }

        public PlatformType Platform { get; private set; }

        public string[] Tags { get; private set; }

        /// <summary>A device known only by its handle (token), before the service registers it.</summary>
        public static Result<DeviceRegistration> Define(string handle)
        {
            if (string.IsNullOrWhiteSpace(handle))
            {
                return Result.Failure<DeviceRegistration>("The device handle is required.");
            }

            // The handle-only form has no registration id and uses the FCM platform. It fits
            // Create, but not Update, which needs the id.
            return Result.Success(new DeviceRegistration(handle, null, PlatformType.FCM, null));
        }

        /// <summary>A device the service has registered: it needs its registration id.</summary>
        public static Result<DeviceRegistration> Define(string handle, string idRegistration, PlatformType platform, string[] tags)
        {
            // Handle is checked before the id, so when both are blank the error names the handle.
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
}
