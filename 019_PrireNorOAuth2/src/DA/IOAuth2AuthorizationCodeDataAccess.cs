using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.DA
{
    /// <summary>
    /// Represets the base class for oauth2 authorization codes data access
    /// </summary>
    public interface IOAuth2AuthorizationCodeDataAccess
    {
        /// <summary>
        /// Retrieve all saved authorization codes 
        /// </summary>
        /// <returns>All codes</returns>
        OAuthAuthorizationCode[] FindAll();

        /// <summary>
        /// Find an authorization code by a given id
        /// </summary>
        /// <param name="id">The authorization code id</param>
        /// <returns>The authorization code requested</returns>
        OAuthAuthorizationCode FindById(long id);

        /// <summary>
        /// Find an oauth2 authorization code by a given auth code
        /// </summary>
        /// <param name="authorizationCode">The authorization code</param>
        /// <returns>The authorization code requested</returns>
        OAuthAuthorizationCode FindByAuthorizationCode(string authorizationCode);

        /// <summary>
        /// Find an oauth2 client by a given state
        /// </summary>
        /// <param name="state">The client state</param>
        /// <returns>The authorization code requested</returns>
        OAuthAuthorizationCode FindByState(string state);

        /// <summary>
        /// Create a instance od authorization code into data base
        /// </summary>
        /// <param name="oauth2Token">the instance to be saved</param>
        /// <returns>0 No a valid token 1 if insert a new token 2 if update a token</returns>
        int Create(OAuthAuthorizationCode oauth2Token);

        /// <summary>
        /// Update an existent oauth2 token
        /// </summary>
        /// <param name="oauth2Token">The token that must be updated</param>
        /// <returns>0 No a valid token 1 if the oauth2 token was updated</returns>
        int Update(OAuthAuthorizationCode oauth2Token);

        /// <summary>
        /// Remove an oauth2 token base on its id
        /// </summary>
        /// <param name="id">The oauth2 token id to remove it</param>
        /// <returns>0 No a valid token or id 1 if it removed the token</returns>
        int RemoveById(long id);

        /// <summary>
        /// Remove an oauth2 token base on the authorization code
        /// </summary>
        /// <param name="authorizationCode">The oauth2 token authorization code to remove it</param>
        /// <returns>0 No a valid token or code 1 if it removed the token</returns>
        int RemoveByAuthorizationCode(string authorizationCode);
    }
}
