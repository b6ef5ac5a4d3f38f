/*
 * Empty subclass of GlobalLazyComponentForLegacyCode typed to ICollections; all its members are
 * inherited.
 */
using PrireNor.Web.Interfaces.Collections;
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Defs.ServiceLocator
{
    public class CollectionsManagerServiceLocator : GlobalLazyComponentForLegacyCode<ICollections>
    {
    }
}
