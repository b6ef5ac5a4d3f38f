using Prirenor.Metadata.Authorization.SOAServices;

namespace PrireNor.Authorization
{
    /// <summary>
    /// Finds the SOA service definition of the metadata catalog for a service and one of its
    /// actions (072's SoaAuthorizationManager; the definition's Id is what
    /// CServiceAuthorizationManager checks). Returns null when no definition exists.
    /// </summary>
    public interface IAuthorizationSoaServices
    {
        SoaService GetBySoaServiceDefinition(SoaServicesCategoryType soaServicesCategory, SoaServiceType soaServiceType);
    }
}
