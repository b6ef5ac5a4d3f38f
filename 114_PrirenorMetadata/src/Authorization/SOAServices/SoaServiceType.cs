namespace Prirenor.Metadata.Authorization.SOAServices
{
    /// <summary>
    /// The action (web method) of a SOA service, parsed by name (any letter case) from the request.
    /// Which actions the catalog defines is not in the tree: no members are written.
    /// </summary>
    public enum SoaServiceType
    {
    }
}
