/*
 * Inputs for device registration: the caller's credential, the device token, the provider name and
 * the registration id.
 */
using PrireNor.Defs;

namespace PrireNor.Interop.PushNotifications.Contracts
{
    public interface IRegisterParams
    {
        ICredential Credential { get; }

        string DeviceToken { get; }

        string Provider { get; }

        string RegistrationId { get; }
    }
}
