/*
 * Empty subclass of GlobalLazyComponentForLegacyCode for IMobileUpdatesHandler; all its members
 * are inherited.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Rest.Util
{
    public class MobileUpdatesHandlerServiceLocator : GlobalLazyComponentForLegacyCode<IMobileUpdatesHandler>
    {
    }
}
