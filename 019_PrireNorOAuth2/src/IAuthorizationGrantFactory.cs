using Prirenor.Injection.Factories;

namespace PrireNor.OAuth2
{
    /// <summary>
    /// Gives the grant handler for a grant type name (see AuthorizationGrantType).
    /// </summary>
    public interface IAuthorizationGrantFactory : IFactory<string, IAuthorizationGrant>
    {
    }
}
