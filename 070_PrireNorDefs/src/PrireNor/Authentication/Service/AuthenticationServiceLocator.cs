/*
 * A named closed form of GlobalLazyComponentForLegacyCode for IAuthenticationService, with no
 * members of its own.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authentication.Service
{
    public class AuthenticationServiceLocator : GlobalLazyComponentForLegacyCode<IAuthenticationService>
    {
        
    }
}
