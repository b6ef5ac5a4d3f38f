namespace Vision.Forms.Controls
{
    /// <summary>
    /// Defines how an error provider alerts the user.
    /// </summary>
    public enum EErrorProviderAlert
    {
        Ballon,
        Blink,

        // Added: the alert mode the custom artifact type editor of PrireNor.PM.UI.Controls sets.
        Tooltip
    }
}
