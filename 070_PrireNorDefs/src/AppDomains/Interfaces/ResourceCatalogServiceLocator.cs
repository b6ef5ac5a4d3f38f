/*
 * Adds no members; all behavior comes from the generic base over IResourceCatalog.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Defs.AppDomains.Interfaces
{
    public class ResourceCatalogServiceLocator : GlobalLazyComponentForLegacyCode<IResourceCatalog>
    {
    }
}
