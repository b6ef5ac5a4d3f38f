/*
 * Subclasses GlobalLazyComponentForLegacyCode for IOAuth2AuthorizationServer and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.OAuth2 {
    public class OAuth2AuthorizationServerServiceLocator : GlobalLazyComponentForLegacyCode<IOAuth2AuthorizationServer> { }
}
