using PrireNor.Defs.Authentication;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.Responses;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;

namespace PrireNor.OAuth2
{
    /// <summary>
    /// Interface that public the main methods to get all the operations of athorization server
    /// </summary>
    public interface IOAuth2AuthorizationServer
    {
        /// <summary>
        /// Retrieve an access token from authorization application and validates data before
        /// </summary>
        /// <param name="parameters">Parameters to retrive access token</param>
        /// <returns>Response with the result or error ocurred</returns>
        AccessTokenResponse GetAccessToken(AccessTokenParameters parameters);

        /// <summary>
        /// Generate an authorization code and suply they for to construct response
        /// </summary>
        /// <param name="internalState">The internal state token to generate the authorization code</param>        
        /// <param name="domain">The user domain (if it is necessary) for authorization code</param>        
        /// <param name="username">The username for login to authorization code generation</param>        
        /// <param name="assertionId">The user assertion to generate authorization code</param>        
        /// <returns> Response with generated authorization code or some error</returns>
        AuthorizationCodeResponse GenerateAuthorizationCode(string internalState, string domain, string username, string assertionId);

        /// <summary>
        /// Get the authorization code response for a given internal state
        /// </summary>
        /// <param name="internalState">The internal state</param>
        /// <returns>Response with the authorization code or some error</returns>
        AuthorizationCodeResponse GetAuthorizationCodeByInternalState(string internalState);

        /// <summary>
        /// Do all the validations an operations for a simple Authorization Request
        /// </summary>
        /// <param name="parameters">Request Parameters from, url query string (minimal required data)</param>
        /// <param name="httpContext">The current http context to control login process if it is necessary.</param>
        /// <returns>The authorization result</returns>
        string RequestAuthorizationCode(AuthorizeParameters parameters, HttpContext httpContext);

        /// <summary>
        /// Find an invalidate an access token for a given application    
        /// </summary>
        /// <param name="accessToken">The access token to find and invalidate</param>
        /// <returns>The operation response</returns>
        InvalidAccessTokenResponse InvalidAccessToken(string accessToken);

        /// <summary>
        /// Find all oauth2 server applications
        /// </summary>
        /// <returns>A list with all the applications if exists few applications, null otherwise</returns>
        List<OAuth2ServerApp> GetApplications();

        /// <summary>
        /// Find an oauth2 server application by a given id
        /// </summary>
        /// <param name="idApplication">The application id</param>
        /// <returns>The requested application</returns>
        OAuth2ServerApp GetApplicationById(Guid idApplication);

        /// <summary>
        /// Find an oauth2 server application by a given name
        /// </summary>
        /// <param name="name">The application name</param>
        /// <returns>The requested application</returns>
        OAuth2ServerApp GetApplicationByName(string name);

        /// <summary>
        /// Find an oauth2 server token by a given access token
        /// </summary>
        /// <param name="token">The access token</param>
        /// <returns>The requested token</returns>
        OAuth2ServerToken GetOAuth2ServerTokenByAccessToken(string token);

        /// <summary>
        /// Get the OAuth2ServerToken by the given state
        /// </summary>
        /// <param name="state">The state as string</param>
        /// <returns>the OAuth2ServerToken</returns>
        OAuth2ServerToken GetOAuth2TokenByState(string state);

        /// <summary>
        /// Get the OAuth2ServerToken by the given sync token
        /// </summary>
        /// <param name="syncToken">The sync token as string</param>
        /// <returns>the OAuth2ServerToken</returns>
        OAuth2ServerToken GetOAuth2TokenBySyncToken(string syncToken);

        /// <summary>
        /// Find an oauth2 server application's raw scope string by a given id
        /// </summary>
        /// <param name="idApplication">The application id</param>
        /// <returns>The requested raw scye</returns>
        string GetScopeApplicationRawById(Guid idApplication);

        /// <summary>
        /// Validate an access token and return the kind of error if invalid
        /// </summary>
        /// <param name="accessToken">The token to validate</param>
        /// <returns>The result of invalidation</returns>
        IsValidAccessTokenResponse IsAccessTokenValid(string accessToken);

        /// <summary>
        /// Create and persist a new OAuth2 application
        /// </summary>
        /// <param name="appParameters">The application parameters to create it</param>
        /// <param name="httpContext">The request context</param>
        /// <returns>Response created or error at operation</returns>
        OAuth2ApplicationResponse CreateApplication(ApplicationParameters appParameters, HttpContext httpContext);

        /// <summary>
        /// Update an existent OAuth2 application
        /// </summary>
        /// <param name="application">the OAuth2 application that must be updated</param>
        /// <returns>Response created or error at operation</returns>
        OAuth2ApplicationResponse UpdateApplication(OAuth2ServerApp application);

        /// <summary>
        /// Update an existent OAuth2Token only if does not exists
        /// </summary>
        /// <param name="oauth2Token">The OAuth2Token that must be updated</param>
        /// <returns>OAuth2Token</returns>
        OAuth2ServerToken UpdateOAuth2Token(OAuth2ServerToken oauth2Token);

        /// <summary>
        /// Remove an application and all tokens by a given application id
        /// </summary>
        /// <param name="idApplication">The application id</param>
        /// <returns>The removed application</returns>
        OAuth2ServerApp RemoveApplicationAndTokensByIdApplication(Guid idApplication);

        /// <summary>
        /// Remove the oauth2 token that have a given access token
        /// </summary>
        /// <param name="accessToken">The acces token valude to delete</param>
        /// <returns>The removed token</returns>
        OAuth2ServerToken RemoveOAuth2TokenByAccessToken(string accessToken);

        /// <summary>
        /// Remove all the oauth2 tokens for a given application id
        /// </summary>
        /// <param name="idApplication">The application id</param>
        bool RemoveOAuth2TokenByIdApplication(Guid idApplication);

        /// <summary>
        /// Refresh client key and client secret keys and remove all tokens
        /// </summary>
        /// <param name="idApplication">The application id to update and remove tokens</param>
        /// <param name="oldClientId">old client id</param>
        /// <param name="oldClientSecret">old client secret</param>
        /// <param name="newClientId">new client id</param>
        /// <param name="newClientSecret">new client secret</param>
        /// <returns>the updated oauth2 application</returns>
        OAuth2ServerApp RefreshClientSecretKeysAndRemoveTokens(Guid idApplication, string oldClientId, string oldClientSecret, string newClientId, string newClientSecret);

        /// <summary>
        /// Remove all the oauth2 tokens for a given application
        /// </summary>
        /// <param name="idApplication">the application id</param>
        /// <param name="clientId">the application client id</param>
        /// <param name="clientSecret">the application client secret</param>
        /// <returns>the oauth2 application</returns>
        OAuth2ServerApp ClearAllTokens(Guid idApplication, string clientId, string clientSecret);

        /// <summary>
        /// Clear to Sync Token to invalidate it
        /// </summary>
        /// <param name="idOAuth2Token">The Id of OAuth2Token</param>
        /// <returns>True if was reset successfully False otherwise</returns>
        bool ClearSyncToken(Guid idOAuth2Token);

        /// <summary>
        /// Generate a new authorization code (RandomString)
        /// </summary>
        /// <returns>A random string that represents the authorization code or token</returns>
        string GenerateToken();

        /// <summary>
        /// Create a new Authentication Request for SSO
        /// </summary>
        /// <returns>The OAuth2 Server Token</returns>
        OAuth2ServerToken CreateSSOAuthenticateRequest(string domain);

        /// <summary>
        /// Get a token from database
        /// </summary>
        /// <param name="accessToken">Token</param>
        /// <returns>The server token</returns>
        OAuth2ServerToken GetOAuth2ServerToken(string accessToken);

        /// <summary>
        /// Check if the application has sufficient permission to perform the operation
        /// </summary>
        /// <param name="accessToken">access token</param>
        /// <param name="requiredScopes">scopes required by the token to perform operation</param>
        /// <returns>true if it has sufficient permission, false otherwise</returns>
        bool HasAccessTokenSufficientScope(string accessToken, List<OAuth2Scope> requiredScopes);

        /// <summary>
        /// Return the error page URL
        /// </summary>
        /// <param name="queryString">The query string from url</param>
        /// <returns>String</returns>
        string GetUrlOAuth2PageError(HttpContext httpContext, NameValueCollection queryString);

        /// <summary>
        /// Create the url to make an authorization request
        /// </summary>
        /// <param name="domain">Domain</param>
        /// <returns>url to make authorization request</returns>
        OAuth2RedirectAuthorizationData GetOAuth2RedirectAuthorizationData(string domain, OAuth2ClientConfiguration oauth2ClientConfiguration);

        /// <summary>
        /// Create the url to make an authorization request
        /// </summary>
        /// <param name="domain">Domain</param>
        /// <returns>url to make authorization request</returns>
        OAuth2RedirectAuthorizationData GetOAuth2RedirectAuthorizationData(string domain, string state, OAuth2ClientConfiguration oauth2ClientConfiguration);

        /// <summary>
        /// Retrieve the list of all allowed OAuth2 scopes
        /// </summary>
        /// <returns>The list of allowed scopes</returns>
        List<string> GetAllowOAuth2Scopes();

        /// <summary>
        /// Get error page nased on internal state
        /// </summary>
        /// <returns>The error page with it querystring</returns>
        string GetErrorPageByInternalState(string internalState);

        /// <summary>
        /// Get the OAuth2Token by the given code
        /// </summary>
        /// <param name="code">The code as string</param>
        /// <returns>The OAuthAuthorizationCode</returns>
        OAuthAuthorizationCode GetAuthorizationCodeByCode(string code);

        /// <summary>
        /// Get the OAuth2Token by the given id
        /// </summary>
        /// <param name="id">The token's id as string</param>
        OAuth2ServerToken GetOAuth2ServerTokenById(string id);
    }

}
