namespace PrireNor.PM.UI.Controls.Registration
{
    /// <summary>
    /// Defines the registration options.
    /// </summary>
    public enum RegistrationType
    {
        /// <summary>
        /// Product is already registered, so no reminder is needed.
        /// </summary>
        isRegistered,
        RegisterNow,
        RegisterLater
    }
}
