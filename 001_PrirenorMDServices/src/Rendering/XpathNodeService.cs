/*
 * Serves XpathNode definitions as a singleton, passing catalog services to ServiceBase, which
 * supplies GetAll; GetRootAttributes reads the Definition text of the first definition that GetAll
 * returns.
 */
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Persistence.Internal;
using Prirenor.MD.BusinessEntities.Rendering;

namespace Prirenor.MD.Services.Rendering
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class XpathNodeService : ServiceBase<XpathNodeDefinition>, IXpathNodeService
    {
        public XpathNodeService(ICatalogServices catalogServices) : base(catalogServices)
        {
        }

        /// <summary>
        /// Returns the attributes of the Root element
        /// </summary>
        /// <returns></returns>
        public string GetRootAttributes()
        {
            // Only the first entry is read, so any further XpathNode definitions play no part in
            // the result.
            return GetAll()[0].Definition;
        }
    }
}
