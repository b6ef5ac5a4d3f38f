/*
 * Implements the device calls over NotificationServicesHttpClient. Each method builds a relative
 * path and a body, calls Send, and turns the Result<string> it gets into the interface's result
 * type. Create and Update share ToBody and ToDevice, so both send the same four fields and both
 * read the service's answer back into a DeviceRegistration.
 */
using System;
using System.Net.Http;
using CSharpFunctionalExtensions;
using Newtonsoft.Json.Linq;
using NotificationServicesClient.Enums;
using Prirenor.Cloud.Run.NotificationServices.Client.Contracts.Providers;
using Prirenor.Cloud.Run.NotificationServices.Client.Models;

namespace Prirenor.Cloud.Run.NotificationServices.Client.Implementations.Providers
{
    /// <summary>
    /// Device registrations: POST devices (the service answers the registration with its id),
    /// PUT devices/{id} (platform and tags), DELETE devices/{id}.
    /// </summary>
    internal class DevicesProvider : IDevicesProvider
    {
        private readonly NotificationServicesHttpClient _http;

        internal DevicesProvider(NotificationServicesHttpClient http)
        {
            _http = http;
        }

        public Result<DeviceRegistration> Create(DeviceRegistration device)
        {
            return ToDevice(_http.Send(HttpMethod.Post, "devices", ToBody(device)));
        }

        public Result<DeviceRegistration> Update(DeviceRegistration device)
        {
            // Update needs IdRegistration set. A device made by Define(handle) has none, and
            // Uri.EscapeDataString throws ArgumentNullException for null.
            return ToDevice(_http.Send(HttpMethod.Put, "devices/" + Uri.EscapeDataString(device.IdRegistration), ToBody(device)));
        }

        public Result<string> DeleteById(string idRegistration)
        {
            if (string.IsNullOrWhiteSpace(idRegistration))
            {
                return Result.Failure<string>("The registration id is required.");
            }

            var result = _http.Send(HttpMethod.Delete, "devices/" + Uri.EscapeDataString(idRegistration), null);
            // On success the caller's id is returned rather than the response body, and a failure
            // passes through with its error.
            return result.IsSuccess ? Result.Success(idRegistration) : result;
        }

        private static object ToBody(DeviceRegistration device)
        {
            // Platform is sent as its enum member name, and a handle-only device sends a null id.
            return new { handle = device.Handle, idRegistration = device.IdRegistration, platform = device.Platform.ToString(), tags = device.Tags };
        }

        /// <summary>The service answers the registration as JSON (handle, idRegistration, platform, tags).</summary>
        private static Result<DeviceRegistration> ToDevice(Result<string> response)
        {
            if (response.IsFailure)
            {
                return Result.Failure<DeviceRegistration>(response.Error);
            }

            try
            {
                var json = JObject.Parse(response.Value);
                PlatformType platform;
                // Parsing ignores case. A missing or unknown platform leaves platform at the
                // enum's default value instead of failing.
                Enum.TryParse((string)json["platform"], true, out platform);
                // Define refuses an answer without a handle or idRegistration, so Create yields a
                // failure when the service returns no id.
                return DeviceRegistration.Define((string)json["handle"], (string)json["idRegistration"], platform, json["tags"]?.ToObject<string[]>());
            }
            catch (Exception ex)
            {
                return Result.Failure<DeviceRegistration>("The service answered an unreadable registration: " + ex.Message);
            }
        }
    }
}
