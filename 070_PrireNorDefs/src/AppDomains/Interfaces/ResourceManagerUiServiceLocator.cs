/*
 * Adds no members; all behavior comes from the generic base over IResourceManagerUi.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Defs.AppDomains.Interfaces
{
    public class ResourceManagerUiServiceLocator : GlobalLazyComponentForLegacyCode<IResourceManagerUi>
    {
    }
}
