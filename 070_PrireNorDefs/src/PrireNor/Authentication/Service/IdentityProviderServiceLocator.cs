/*
 * A named closed form of GlobalLazyComponentForLegacyCode for IIdentityProviderService, with no
 * members of its own.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authentication.Service
{
    public class IdentityProviderServiceLocator : GlobalLazyComponentForLegacyCode<PrireNor.Defs.Authentication.IIdentityProviderService>
    {
    }
}
