using Prirenor.Injection.Factories;
using PrireNor.Authentication.Authenticator.OAuth2.Providers;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    /// <summary>
    /// Gives the AzureAD flow that acts as client provider for a grant type name (see OAuth2AzureADProviderFlowFactory).
    /// </summary>
    public interface IOAuth2AzureADProviderFlowFactory : IFactory<string, IOAuth2ClientProvider>
    {
    }
}
