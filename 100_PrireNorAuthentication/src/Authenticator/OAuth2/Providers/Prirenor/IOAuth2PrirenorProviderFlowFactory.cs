using Prirenor.Injection.Factories;
using PrireNor.Authentication.Authenticator.OAuth2.Providers;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    /// <summary>
    /// Gives the Prirenor flow that acts as client provider for a grant type name (see OAuth2PrirenorProviderFlowFactory).
    /// </summary>
    public interface IOAuth2PrirenorProviderFlowFactory : IFactory<string, IOAuth2ClientProvider>
    {
    }
}
