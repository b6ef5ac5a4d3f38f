/*
 * A named closed form of GlobalLazyComponentForLegacyCode for ICacheAuthenticationControl, with no
 * members of its own.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authentication.Cache
{
    public class CacheAuthenticationControlServiceLocator : GlobalLazyComponentForLegacyCode<ICacheAuthenticationControl>
    {
        
    }
}
