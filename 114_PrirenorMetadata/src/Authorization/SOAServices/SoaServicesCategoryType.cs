namespace Prirenor.Metadata.Authorization.SOAServices
{
    /// <summary>
    /// The SOA service a request calls, parsed by name (any letter case) from the .asmx name of
    /// the URL; 072's SoaAuthorizationManager maps the URL name "cache" to CacheServices.
    /// Only the member the code names; numbers not from the tree.
    /// </summary>
    public enum SoaServicesCategoryType
    {
        CacheServices
    }
}
