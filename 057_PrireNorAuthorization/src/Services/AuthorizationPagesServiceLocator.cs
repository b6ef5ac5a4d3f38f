using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Authorization.Services
{
    /// <summary>
    /// Provide a locator service for the interface IAuthorizationPagesService.
    /// </summary>
    /// <seealso cref="Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode{PrireNor.Authorization.Services.IAuthorizationPagesService}" />
    public class AuthorizationPagesServiceLocator : GlobalLazyComponentForLegacyCode<IAuthorizationPagesService>
    {
    }
}
