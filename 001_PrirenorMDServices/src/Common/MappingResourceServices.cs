/*
 * Provides the standard ServiceBase catalog operations for MappingResource objects, with no
 * behaviour of its own.
 */
using Prirenor.Catalog.Tags;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.Catalog;
namespace Prirenor.MD.Services.Common
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class MappingResourceServices : ServiceBase<MappingResource>, IMappingResourceServices, ICrudServices<MappingResource>
    {
        public MappingResourceServices(ICatalogServices catalogServices) : base(catalogServices)
        {
        }
    }
}
