/*
 * Empty subclass of GlobalLazyComponentForLegacyCode closed over ILoader; all its behaviour comes
 * from that base.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.MD.Deployment
{
    public class LoaderServiceLocator : GlobalLazyComponentForLegacyCode<ILoader>
    {
    }
}
