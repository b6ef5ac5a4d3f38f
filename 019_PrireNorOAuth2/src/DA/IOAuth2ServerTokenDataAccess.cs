using System;

using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.DA
{
    /// <summary>
    /// Represets the base class for oauth2 server token data access
    /// </summary>
    public interface IOAuth2ServerTokenDataAccess
    {
        /// <summary>
        /// Retrieve all saved oauth2 tokens 
        /// </summary>
        /// <returns>All tokens</returns>
        OAuth2ServerToken[] FindAll();

        /// <summary>
        /// Find an oauth2 token by a given id
        /// </summary>
        /// <param name="id">The oauth2 token id</param>
        /// <returns>The server token requested</returns>
        OAuth2ServerToken FindById(Guid id);

        /// <summary>
        /// Find all tokens by a given id application
        /// </summary>
        /// <param name="idApplication">The application id</param>
        /// <returns>All tokens saved by the application</returns>
        OAuth2ServerToken[] FindByIdApplication(Guid idApplication);

        /// <summary>
        /// Find an oauth2 token by a given access token
        /// </summary>
        /// <param name="accessToken">The oauth2 token access token</param>
        /// <returns>The server token requested</returns>
        OAuth2ServerToken FindByAccessToken(string accessToken);

        /// <summary>
        /// Find an oauth2 token by a given refresh token
        /// </summary>
        /// <param name="refreshToken">The oauth2 token refresh token</param>
        /// <returns>The server token requested</returns>
        OAuth2ServerToken FindByRefreshToken(string refreshToken);

        /// <summary>
        /// Find an oauth2 token by a given auth code
        /// </summary>
        /// <param name="authorizationCode">The oauth2 token authorization code</param>
        /// <returns>The server token requested</returns>
        OAuth2ServerToken FindByAuthorizationCode(string authorizationCode);

        /// <summary>
        /// Find an oauth2 token by a given internal state
        /// </summary>
        /// <param name="internalState">The oauth2 token internal state</param>
        /// <returns>The server token requested</returns>
        OAuth2ServerToken FindByInternalState(string internalState);

        /// <summary>
        /// Find an oauth2 token by a given nonce
        /// </summary>
        /// <param name="nonce">The oauth2 token nonce</param>
        /// <returns>The server token requested</returns>
        OAuth2ServerToken FindByNonce(string nonce);

        /// <summary>
        /// Find an oauth2 token by a given state
        /// </summary>
        /// <param name="state">The oauth2 token state</param>
        /// <returns>The server token requested</returns>
        OAuth2ServerToken FindByState(string state);

        /// <summary>
        /// Find an oauth2 token by a given sync token
        /// </summary>
        /// <param name="syncToken">The oauth2 token sync token</param>
        /// <returns>The server token requested</returns>
        OAuth2ServerToken FindBySyncToken(string syncToken);

        /// <summary>
        /// Create a instance od oauth2 token into data base
        /// </summary>
        /// <param name="oauth2Token">the instance to be saved</param>
        /// <returns>0 No a valid token 1 if insert a new token 2 if update a token</returns>
        int Create(OAuth2ServerToken oauth2Token);

        /// <summary>
        /// Update an existent oauth2 token
        /// </summary>
        /// <param name="oauth2Token">The token that must be updated</param>
        /// <returns>0 No a valid token 1 if the oauth2 token was updated</returns>
        int Update(OAuth2ServerToken oauth2Token);

        /// <summary>
        /// Remove an oauth2 token base on its id
        /// </summary>
        /// <param name="id">The oauth2 token id to remove it</param>
        /// <returns>0 No a valid token or id 1 if it removed the token</returns>
        int Remove(Guid id);

        /// <summary>
        /// Update an oauth2 token access token base on its id
        /// </summary>
        /// <param name="id">The oauth2 token id</param>
        /// <param name="accessToken">The access token to update</param>
        /// <param name="refreshToken">The refresh token to update</param>
        /// <param name="accessTokenExpirationTimeUTC">the access token expiration time</param>
        /// <param name="tokenType">The oauth2 token type</param>
        /// <returns>0 No a valid token 1 if the oauth2 token was updated</returns>
        int UpdateAccesToken(Guid id, string accessToken, string refreshToken, DateTime accessTokenExpirationTimeUTC, string tokenType);

        /// <summary>
        /// Update an oauth2 token authotization code base on its id
        /// </summary>
        /// <param name="id">The oauth2 token id</param>
        /// <param name="authorizationCode">The authorization code to update</param>
        /// <param name="authCodeExpirationTimeUTC">the authorization code expiration time</param>
        /// <param name="userDomain">The user domain</param>
        /// <param name="userName">The username</param>
        /// <param name="assertionId">The user assertion id</param>
        /// <returns>0 No a valid token 1 if the oauth2 token was updated</returns>
        int UpdateAuthorizationCode(Guid id, string authorizationCode, DateTime authCodeExpirationTimeUTC, string userDomain, string userName, string assertionId);

        /// <summary>
        /// Clear (null) the authorization code base on its id
        /// </summary>
        /// <param name="id">The oauth2 token id</param>
        /// <returns>0 No a valid token 1 if the oauth2 token was updated</returns>
        int ClearAuthorizationCode(Guid id);

        /// <summary>
        /// Clear (null) the access token base on its id
        /// </summary>
        /// <param name="id">The oauth2 token id</param>
        /// <returns>0 No a valid token 1 if the oauth2 token was updated</returns>
        int ClearAccessToken(Guid id);

        /// <summary>
        /// Clear (null) the SyncToken  base on its id
        /// </summary>
        /// <param name="id">The oauth2 token id</param>
        /// <returns>0 No a valid token 1 if the oauth2 token was updated</returns>
        int ClearSyncToken(Guid id);

        /// <summary>
        /// Remove an oauth2 token base on its id
        /// </summary>
        /// <param name="id">The oauth2 token id to remove it</param>
        /// <returns>0 No a valid token or id 1 if it removed the token</returns>
        int RemoveById(Guid id);

        /// <summary>
        /// Remove an oauth2 tokens with a given idApplication
        /// </summary>
        /// <param name="idApplication">The application id</param>
        /// <returns>0 No a valid id application 1 if it removed the tokens</returns>
        int RemoveByIdApplication(Guid idApplication);
    }
}
