using System;
using System.Collections.Generic;

using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.Cache
{
    /// <summary>
    /// Interface that represents all the cache methods for OAuth2 functionalities
    /// </summary>
    public interface ICacheOAuth2Control
    {
        /// <summary>
        /// Gets the oauth2 server application by id from cache
        /// </summary>
        /// <param name="id">The id of server application</param>
        /// <returns>OAuth2ServerApp</returns>
        OAuth2ServerApp GetOAuth2ServerApplicationById(Guid id);

        /// <summary>
        /// Stores the OAuth2ServerApp by id in cache 
        /// if it already exists a new one will replace it
        /// </summary>
        /// <param name="id">The id of Oauth2App</param>
        /// <param name="oauth2ServerApp">The OAuth2ServerApp</param>
        void StoreOAuth2ServerApplicationById(Guid id, OAuth2ServerApp oauth2ServerApp);

        /// <summary>
        /// Removes the OAuth2ServerApp by id in cache
        /// </summary>
        /// <param name="id">The id of OAuth2ServerApp</param>
        void RemoveOAuth2ServerApplicationById(Guid id);

        /// <summary>
        /// Gets the OAuth2ServerApp by client id from cache
        /// </summary>
        /// <param name="clientId">The id of OAuth2App</param>
        /// <returns>OAuth2ServerApp</returns>
        OAuth2ServerApp GetOAuth2ServerApplicationByClientId(string clientId);

        /// <summary>
        /// Stores the OAuth2ServerApp by client id in cache
        /// if it already exists a new one will replace it
        /// </summary>
        /// <param name="clientId">The id of OAuth2App</param>
        /// <param name="oauth2ServerApp">The OAuth2ServerApp</param>
        void StoreOAuth2ServerApplicationByClientId(string clientId, OAuth2ServerApp oauth2ServerApp);

        /// <summary>
        /// Removes the OAuth2ServerApp by client id in cache
        /// </summary>
        /// <param name="clientId">The id of OAuth2ServerApp</param>
        void RemoveOAuth2ServerApplicationByClientId(string clientId);

        /// <summary>
        /// Gets the OAuth2ServerApp by name from cache
        /// </summary>
        /// <param name="name">The name of OAuth2App</param>
        /// <returns>OAuth2ServerApp</returns>
        OAuth2ServerApp GetOAuth2ServerApplicationByName(string name);

        /// <summary>
        /// Stores the OAuth2ServerApp by name in cache
        /// if it already exists a new one will replace it
        /// </summary>
        /// <param name="name">The name of OAuth2Server</param>
        /// <param name="oauth2ServerApp">The OAuth2ServerApp</param>
        void StoreOAuth2ServerApplicationByName(string name, OAuth2ServerApp oauth2ServerApp);

        /// <summary>
        /// Removes the OAuth2ServerApp from cache
        /// </summary>
        /// <param name="name">The name of OAuth2Server</param>
        void RemoveOAuth2ServerApplicationByName(string name);

        /// <summary>
        /// Gets the OAuth2ServerToken by id from cache
        /// </summary>
        /// <param name="id">The id of OAuth2ServerToken</param>
        /// <returns>OAuth2ServerToken</returns>
        OAuth2ServerToken GetOAuth2ServerTokenById(Guid id);

        /// <summary>
        /// Stores the OAuth2ServerToken by id in cache
        /// </summary>
        /// <param name="id">The id of OAuth2ServerToken</param>
        /// <param name="oauth2ServerToken">The OAuth2ServerToken</param>
        void StoreOAuth2ServerTokenById(Guid id, OAuth2ServerToken oauth2ServerToken);

        /// <summary>
        /// Removes the OAuth2ServerToken by id in cache
        /// </summary>
        /// <param name="id">The token id to remove it</param>
        void RemoveOAuth2ServerTokenById(Guid id);

        /// <summary>
        /// Gets the OAuth2ServerToken by accessToken from cache
        /// </summary>
        /// <param name="accessToken">The accessToken</param>
        /// <returns>OAuth2ServerToken</returns>
        OAuth2ServerToken GetOAuth2ServerTokenByAccessToken(string accessToken);

        /// <summary>
        /// Stores the OAuth2ServerToken by accessToken in cache
        /// </summary>
        /// <param name="accessToken">The accessToken</param>
        /// <param name="oauth2ServerToken">The OAuth2ServerToken</param>
        void StoreOAuth2ServerTokenByAccessToken(string accessToken, OAuth2ServerToken oauth2ServerToken);

        /// <summary>
        /// Removes the OAuth2ServerToken by accessToken in cache
        /// </summary>
        /// <param name="accessToken">The accessToken</param>
        void RemoveOAuth2ServerTokenByAccessToken(string accessToken);

        /// <summary>
        /// Gets all OAuth2 native applications
        /// </summary>
        /// <returns>null if nothing was found</returns>
        Dictionary<Guid, OAuth2ServerApp> GetOAuth2NativeApplications();

        /// <summary>
        /// Stores all OAuth2 native applications in cache
        /// </summary>
        void StoreOAuth2NativeApplications(Dictionary<Guid, OAuth2ServerApp> applications);

        /// <summary>
        /// Removes all OAuth2 native applications
        /// </summary>
        void RemoveOAuth2NativeApplications();

        /// <summary>
        /// Gets the AccessToken by cookie encrypted data from cache
        /// </summary>
        /// <returns>AccessToken</returns>
        string GetAccessTokenByCookieEncryptedData(string encryptedData);

        /// <summary>
        /// Stores the AccessToken by Cookie Encrypted Data in cache
        /// </summary>
        /// <param name="accessToken">The accessToken</param>
        void StoreAccessTokenlByCookieEncryptedData(string encryptedData, string accessToken);

        /// <summary>
        /// Removes the AccessToken by Cookie Encrypted Data with the encryptedData
        /// </summary>
        /// <param name="encryptedData">encrypted data</param>
        void RemoveAccessTokenByCookieEncryptedData(string encryptedData);

        /// <summary>
        /// Gets the hashed data a given accessToken from cache
        /// </summary>
        /// <returns>string with login data</returns>
        string GetHashedDataByAccessToken(string accessToken);

        /// <summary>
        /// Stores the hashed data by access token in cache
        /// </summary>
        /// <param name="accessToken">The access token</param>
        /// <param name="hashedData">the user login info</param>
        /// <param name="expirationTimeInMinutes">the expiration time</param>
        void StoreHashedDataByAccessToken(string accessToken, string hashedData, int expirationTimeInMinutes);

        /// <summary>
        /// Removes the hashed data with given access token
        /// </summary>
        /// <param name="accessToken">The access token</param>
        void RemoveHashedDataByAccessToken(string accessToken);

        /// <summary>
        /// Gets the access token expiration time
        /// </summary>
        /// <param name="accessToken">The access token</param>
        DateTime? GetAccessTokenExpirationTime(string accessToken);

        /// <summary>
        /// Stores the access token expiration time in cache
        /// </summary>
        /// <param name="accessToken">The access token</param>
        /// <param name="expirationTime">the expiration time</param>
        void StoreAccessTokenExpirationTime(string accessToken, DateTime? expirationTime);

        /// <summary>
        /// Removes the access token expiration time
        /// </summary>
        /// <param name="accessToken">The access token</param>
        void RemoveAccessTokenExpirationTime(string accessToken);
    }
}
