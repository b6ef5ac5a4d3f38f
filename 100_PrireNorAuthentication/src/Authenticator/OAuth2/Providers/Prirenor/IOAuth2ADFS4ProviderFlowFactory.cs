using Prirenor.Injection.Factories;
using PrireNor.Authentication.Authenticator.OAuth2.Providers;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    /// <summary>
    /// Gives the ADFS4 flow that acts as client provider for a grant type name (see OAuth2ADFS4ProviderFlowFactory).
    /// </summary>
    public interface IOAuth2ADFS4ProviderFlowFactory : IFactory<string, IOAuth2ClientProvider>
    {
    }
}
