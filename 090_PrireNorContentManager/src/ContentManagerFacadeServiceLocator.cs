/*
 * Exposes IContentManagerFacade through the generic lazy component base and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.ContentManager
{
    public class ContentManagerFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IContentManagerFacade>
    {
    }
}
