namespace Prirenor.Interfaces.Licensing.Model
{
    /// <summary>
    /// Kind of response returned by a licensing operation
    /// </summary>
    public enum ResponseType
    {
        /// <summary>
        /// Error is 0, so an unset ResponseType reads as Error.
        /// </summary>
        Error,
        Warning,
        ValidKey,
        ActivationKey,
        Success
    }
}
