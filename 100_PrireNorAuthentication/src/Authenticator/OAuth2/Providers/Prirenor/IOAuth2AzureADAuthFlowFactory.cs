using Prirenor.Injection.Factories;

namespace PrireNor.Authentication.Authenticator.OAuth2.Providers.Prirenor
{
    /// <summary>
    /// Gives the AzureAD flow that authenticates for a grant type name (see OAuth2AzureADAuthFlowFactory).
    /// </summary>
    public interface IOAuth2AzureADAuthFlowFactory : IFactory<string, IAuthenticator>
    {
    }
}
