namespace Prirenor.Metadata.Adapter.Process.Common
{
    /// <summary>
    /// Enumerator to define diferent sequence flowns direction on a gateway
    /// </summary>
    internal enum GatewayDirection
    {
        /// <summary>
        /// Values follow declaration order, from Unspecified = 0 to Mixed = 3.
        /// </summary>
        Unspecified,
        Converging,
        Diverging,
        Mixed
    }
}
