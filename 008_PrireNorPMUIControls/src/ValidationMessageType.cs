namespace PrireNor.PM.UI.Controls
{
    /// <summary>
    /// Enum que describe los posibles tipos de mensaje de validación
    /// </summary>
    public enum ValidationMessageType : byte
    {
        /// <summary>
        /// Blocks the action the message is about.
        /// </summary>
        Error,
        Warning,
        Info
    }
}
