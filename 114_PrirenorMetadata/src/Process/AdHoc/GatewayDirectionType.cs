namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Direction of a live process gateway.
    /// </summary>
    public enum GatewayDirectionType
    {
        Diverging,
        Mixed
    }
}
