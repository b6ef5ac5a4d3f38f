namespace PrireNor.PM.UI.Controls.Common
{
    /// <summary>
    /// Defines how an error provider alerts the user.
    /// </summary>
    public enum EErrorProviderAlert
    {
        /// <summary>
        /// Shows the error in a balloon tooltip.
        /// </summary>
        Ballon,
        /// <summary>
        /// Shows the error as a blinking icon.
        /// </summary>
        Blink
    }
}
