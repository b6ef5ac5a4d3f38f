/*
 * Binds ICookieManagerService to GlobalLazyComponentForLegacyCode, whose static Service member
 * gives code without injection an instance.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Configuration.Web.Cookies
{
    public class CookieManagerServiceLocator : GlobalLazyComponentForLegacyCode<ICookieManagerService> { }
}
