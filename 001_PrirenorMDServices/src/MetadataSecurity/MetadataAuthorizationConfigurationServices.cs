/*
 * Registers a singleton catalog service for metadata authorization configurations. It declares no
 * members, so all its behaviour comes from ServiceBase working over the injected ICatalogServices.
 */
using Prirenor.MD.BusinessEntities.MetadataSecurity;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services;
using Prirenor.MD.Services.MetadataSecurity;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.MetadataSecurity
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class MetadataAuthorizationConfigurationServices : ServiceBase<MetadataAuthorizationConfiguration>, IMetadataAuthorizationConfigurationServices
    {
        public MetadataAuthorizationConfigurationServices(ICatalogServices catalogService) : base(catalogService)
        {
        }
    }
}
