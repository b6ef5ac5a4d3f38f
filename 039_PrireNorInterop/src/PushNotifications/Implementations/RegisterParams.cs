/*
 * Carries the inputs for registering or unregistering a device. The private constructor forces use
 * of the two factories. Registration sets credential, device token and provider with a null
 * registration id, while unregistration sets only the registration id and leaves the rest null.
 */
using PrireNor.Defs;
using PrireNor.Interop.PushNotifications.Contracts;

namespace PrireNor.Interop.PushNotifications.Implementations
{
    public class RegisterParams : IRegisterParams
    {
        public ICredential Credential { get; }

        public string DeviceToken { get; }

        public string Provider { get; }

        public string RegistrationId { get; }

        private RegisterParams(ICredential credential = null, string deviceToken = null, string provider = null, string registrationId = null)
        {
            Credential = credential;
            DeviceToken = deviceToken;
            Provider = provider;
            RegistrationId = registrationId;
        }

        public static IRegisterParams CreateRegisterParams(ICredential credential, string deviceToken, string provider)
        {
            return new RegisterParams(credential, deviceToken, provider);
        }

        public static IRegisterParams CreateUnRegisterParams(string registrationId)
        {
            return new RegisterParams(null, null, null, registrationId);
        }
    }
}
