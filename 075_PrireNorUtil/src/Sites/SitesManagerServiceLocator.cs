/*
 * Gives code without injection lazy global access to the registered ISitesManager.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Util.Sites
{
    public class SitesManagerServiceLocator : GlobalLazyComponentForLegacyCode<ISitesManager>
    {
    }
}
