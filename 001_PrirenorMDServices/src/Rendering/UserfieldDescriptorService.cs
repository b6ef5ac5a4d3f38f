/*
 * Serves userfield descriptors through the catalog-backed ServiceBase; it adds no members of its
 * own beyond passing the injected catalog services to the base.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Rendering;
using Prirenor.MD.Catalog;

namespace Prirenor.MD.Services.Rendering
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    public class UserfieldDescriptorService : ServiceBase<UserfieldDescriptor>, IUserfieldDescriptorService
    {
        public UserfieldDescriptorService(ICatalogServices catalogServices) : base(catalogServices)
        { }
    }
}
