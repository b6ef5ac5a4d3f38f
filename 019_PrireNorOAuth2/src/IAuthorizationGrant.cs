/*
 * One grant type: turns AccessTokenParameters into an AccessTokenResponse.
 */
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.Responses;

namespace PrireNor.OAuth2
{
    public interface IAuthorizationGrant
    {
        AccessTokenResponse GetAccessToken(AccessTokenParameters parameters);
    }
}
