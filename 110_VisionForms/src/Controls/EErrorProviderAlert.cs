namespace Vision.Forms.Controls
{
    /// <summary>
    /// Defines how an error provider alerts the user.
    /// </summary>
    public enum EErrorProviderAlert
    {
        Ballon,
        Blink
    }
}
