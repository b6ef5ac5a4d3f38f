/*
 * Binds IHeaderManagerService to GlobalLazyComponentForLegacyCode, whose static Service member
 * gives code without injection an instance.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Configuration.Web.Headers
{
    public class HeaderManagerServiceLocator : GlobalLazyComponentForLegacyCode<IHeaderManagerService> { }
}
