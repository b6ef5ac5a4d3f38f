namespace Prirenor.Metadata.Authorization.SOAServices
{
    /// <summary>
    /// The SOA service a request calls, parsed by name (any letter case) from the .asmx name of
    /// the URL; 072's SoaAuthorizationManager maps the URL name "cache" to CacheServices.
    /// The services of the .asmx files 072 serves (web/WebServices).
    /// </summary>
    public enum SoaServicesCategoryType
    {
        CacheServices,
        WorkflowEngineSOA,
        EntityManagerSOA,
        QuerySOA
    }
}
