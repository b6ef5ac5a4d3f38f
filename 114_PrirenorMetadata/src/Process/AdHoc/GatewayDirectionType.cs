namespace Prirenor.Metadata.Process.AdHoc
{
    /// <summary>
    /// Direction of a live process gateway.
    /// </summary>
    // Written from the callers in 017 (the members they name); the numbers are in order, not from the tree.
    public enum GatewayDirectionType
    {
        Diverging,
        Mixed
    }
}
