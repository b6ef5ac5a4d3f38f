namespace PrireNor.Interop.PushNotifications.Contracts
{
    public interface IRegistrationManager
    {
        /// <summary>
        /// Registers the device.
        /// </summary>
        /// <param name="rp">The rp.</param>
        IRegisterResponse RegisterDevice(IRegisterParams rp);

        /// <summary>
        /// Takes the same parameter type as registration.
        /// </summary>
        IRegisterResponse UnRegisterDevice(IRegisterParams up);

        IRegisterResponse DeleteRegistration(IRegisterParams up);
    }
}
