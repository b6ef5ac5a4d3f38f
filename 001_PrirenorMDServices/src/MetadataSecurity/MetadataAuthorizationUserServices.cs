/*
 * Registers a singleton catalog service for metadata authorization users with no members of its
 * own. The GetById lookups that the group and authorization services use to resolve users come
 * from ServiceBase.
 */
using Prirenor.MD.BusinessEntities.MetadataSecurity;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services;
using Prirenor.MD.Services.MetadataSecurity;
using Prirenor.Injection.Attributes;

namespace Prirenor.MD.Services.MetadataSecurity
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class MetadataAuthorizationUserServices : ServiceBase<MetadataAuthorizationUser>, IMetadataAuthorizationUserServices
    {
        private ICatalogServices _catalogService;

        public MetadataAuthorizationUserServices(ICatalogServices catalogService)
            : base(catalogService)
        {
            this._catalogService = catalogService;
        }
        
    }
}
