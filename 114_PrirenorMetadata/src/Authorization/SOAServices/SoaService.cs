using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Authorization.SOAServices
{
    /// <summary>
    /// A SOA service definition of the metadata catalog; its Id is the object whose
    /// authorization configuration 057's CServiceAuthorizationManager checks.
    /// </summary>
    public class SoaService : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.SoaService; }
        }

        /// <summary>The service and the action (web method) this definition authorizes.</summary>
        public SoaServicesCategoryType SoaServicesCategory { get; set; }

        public SoaServiceType SoaServiceType { get; set; }
    }
}
