/*
 * Provides the standard ServiceBase catalog operations for Mapping objects, such as add, update,
 * delete, load and exists checks, adding nothing of its own.
 */
using Prirenor.Catalog.Tags;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities;
using Prirenor.MD.BusinessEntities.Common;
using Prirenor.MD.Catalog;
using Vision.Trace;

namespace Prirenor.MD.Services.Common
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class MappingServices : ServiceBase<Mapping>, IMappingServices, ICrudServices<Mapping>
    {
        public MappingServices(ICatalogServices catalogServices) : base(catalogServices)
        {
        }
    }
}
