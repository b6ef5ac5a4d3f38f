/*
 * Defines the device registration calls, and each returns a Result holding either the registration
 * or id, or an error message.
 */
using CSharpFunctionalExtensions;
using Prirenor.Cloud.Run.NotificationServices.Client.Models;

namespace Prirenor.Cloud.Run.NotificationServices.Client.Contracts.Providers
{
    public interface IDevicesProvider
    {
        Result<DeviceRegistration> Create(DeviceRegistration device);

        Result<DeviceRegistration> Update(DeviceRegistration device);

        Result<string> DeleteById(string idRegistration);
    }
}
