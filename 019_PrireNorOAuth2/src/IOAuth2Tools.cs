using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.Organization;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.Responses;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Web;

namespace PrireNor.OAuth2
{
    /// <summary>
    /// Interface that defines a public set of functionalities
    /// about general utilities to implement a OAuth2 client or server.
    /// </summary>
    public interface IOAuth2Tools
    {
        /// <summary>
        /// Generate a new token
        /// </summary>
        /// <returns>A random string that represents the authorization code or token</returns>
        string GenerateToken();

        /// <summary>
        /// Generate a unique global id
        /// </summary>
        /// <returns>A unique global id</returns>
        Guid GenerateGuid();

        /// <summary>
        /// Determine if an uri is valid absolute
        /// </summary>
        /// <param name="uri">The uri to parse</param>
        /// <returns>True if it is valid, false otherwise</returns>
        bool IsValidAbsoluteUri(string uri);

        /// <summary>
        /// Extract the client keys from a http request
        /// </summary>
        /// <param name="request">The HTTP request object to erxtract cliwnt keys</param>
        /// <returns>a string with client id and client secret in the follofing format {client_id}:{client_secret}</returns>
        string GetClientKeysFromAuthorizationHeader(HttpRequest request);

        /// <summary>
        /// Validate HTTPS protocol for a HTTP request
        /// </summary>
        /// <param name="httpRequest">The HTTP request</param>
        /// <returns>True if https validation success false otherwise</returns>
        bool HttpsValidationSuccess(HttpRequest httpRequest);

        /// <summary>
        /// Parse a scopes string to a scopes list with all the valid scopes
        /// </summary>
        /// <param name="allowedScopeRaw">A string with al allowed scopes</param>
        /// <returns>The List of scopes parsed</returns>
        List<string> ParseScopes(string allowedScopeRaw);

        /// <summary>
        /// Parse a string from a list of allowed scopes
        /// </summary>
        /// <param name="allowedScopes">The list of allowed scopes</param>
        /// <returns>The scopes as string</returns>
        string ParseScopes(List<string> allowedScopes);

        /// <summary>
        /// Request an access token to oauth2 server
        /// </summary>
        /// <param name="tokenUrl">The url to request the access token</param>
        /// <param name="application">The application to request the access token</param>
        /// <param name="code">The authorization code</param>
        /// <returns>The response from server request</returns>
        AccessTokenResponse RequestAccessToken(string tokenUrl, OAuth2ServerApp application, string code);

        /// <summary>
        /// Request an access token to oauth2 server
        /// </summary>
        /// <param name="tokenUrl">The url to request the access token</param>
        /// <param name="application">The application to request the access token</param>
        /// <param name="code">The authorization code</param>
        /// <returns>The response from server request</returns>
        AccessTokenResponse RequestAccessTokenOAuth2(string tokenUrl, OAuth2ServerApp application, string code);

        /// <summary>
        /// Construct a http basic authorization header
        /// </summary>
        /// <param name="clientId">The client id to fill the header</param>
        /// <param name="clientSecret">The client secret client id to fill the header</param>
        /// <returns>the header authorization value for a http request message</returns>
        AuthenticationHeaderValue CreateBasicAuthorizationHeader(string clientId, string clientSecret);

        /// <summary>
        /// Construct a bearer authorization header
        /// </summary>
        /// <param name="token">the token value to fill header</param>
        /// <returns>AuthenticationHeaderValue to construct http request message authorization header</returns>
        AuthenticationHeaderValue CreateBearerAuthorizationHeader(string token);

        /// <summary>
        /// Get the access token from Authorization Header
        /// </summary>
        /// <param name="request">The request with the authorization header</param>
        /// <returns>the token saved on authorization header</returns>
        string GetAccessTokenFromAuthorizationHeader(HttpRequest request);

        /// <summary>
        /// Hydrate data from access token response
        /// </summary>
        /// <param name="oauth2Token">The token to populate</param>
        /// <param name="accessTokenResponse">the access token response</param>
        /// <returns>OAuth2Token</returns>
        OAuth2ServerToken PopulateOAuth2TokenFromResponse(OAuth2ServerToken oauth2Token, AccessTokenResponse accessTokenResponse);

        /// <summary>
        /// Get the valid Scopes from a request scopes and the allowed scopes
        /// </summary>
        /// <param name="requestScopes">The requested scopes</param>
        /// <param name="allowedScopes">The allowed scopes</param>
        /// <returns>The valid scopes</returns>
        List<string> GetValidScopes(List<string> requestScopes, List<string> allowedScopes);

        /// <summary>
        /// Create a dictionary with the original state and the redirect Uri
        /// </summary>
        /// <param name="parameters">The authorize parameters with the original state and the redirect uri</param>
        /// <returns>Dictionary<string, string></returns>
        Dictionary<string, string> CreateClientStateList(AuthorizeParameters parameters);

        /// <summary>
        /// Extract the original state. It is done because to make comparisons
        /// with the original state included in oauth2 tokens table
        /// </summary>
        /// <param name="rawState">The original and the concatenated with the applications uri</param>
        /// <returns>The original state</returns>
        string ExtractOriginalState(string rawState);

        /// <summary>
        /// Determines if the OAuth2 request was sent by a native application
        /// with the atribute "bridge" with a true value
        /// </summary>
        /// <param name="rawState">The current state and JSON string </param>
        /// <returns>True if it is an bridge request, false otherwise</returns>
        bool IsAnBridgeRequest(string rawState);

        /// <summary>
        /// Determines if the URL request is with oauth2 params (code or error)
        /// </summary>
        bool IsOAuth2Request(HttpContext httpContext);

        /// <summary>
        /// Get clientid from clientsecret format
        /// </summary>
        /// <param name="clientKeys">format of clientid clientsecret</param>
        /// <returns>Clientid from client keys</returns>
        string GetClientIdFromClientKeys(string clientKeys);

        /// <summary>
        /// Get clientsecret from clientsecret format
        /// </summary>
        /// <param name="clientKeys">format of clientid clientsecret</param>
        /// <returns>Clientsecret from client keys</returns>
        string GetClientSecretFromClientKeys(string clientKeys);

        /// <summary>
        /// Generate a response with a redirecte script and internal state
        /// </summary>
        /// <param name="response">The authorization code response</param>
        /// <returns>string</returns>
        string GetHtmlApprovalResponse(AuthorizationCodeResponse response);

        /// <summary>
        /// Get the access token from request cookie
        /// </summary>
        /// <param name="httpContext">Current context</param>
        /// <returns>Access token</returns>
        string GetAccessToken(HttpContext httpContext);

        /// <summary>
        /// Get the OAuth2 cookie from request
        /// </summary>
        /// <param name="httpContext">Current context</param>
        /// <returns>The OAuth2 cookie</returns>
        HttpCookie GetOAuth2Cookie(HttpContext httpContext);

        /// <summary>
        /// Get User For Authentication
        /// </summary>
        /// <returns>CUser</returns>
        CUser GetUserForAuthentication(string domain, string username);

        /// <summary>
        /// Check if email are valid format
        /// </summary>
        /// <param name="address">Email Address to validate</param>
        /// <returns>bool</returns>
        bool IsEmailValidFormat(string address);

        /// <summary>
        /// Check if is Redirect uri valid
        /// </summary>
        /// <param name="application">Host App</param>
        /// <param name="redirectUri">Redirect uri to validate</param>
        /// <returns>bool</returns>
        bool IsRedirectUriValid(OAuth2ServerApp application, string redirectUri);

        /// <summary>
        /// Create JWT for id_token
        /// </summary>
        string createJWT(OAuth2UserProfile userProfile, string audience, string issuer);

        /// <summary>
        /// Calculate the ExpirationTime for the access token with their expiration time in minutes
        /// </summary>
        DateTime CalculateUTCExpirationTime(int? accessTokenLifetimeInMinutes);


    }
}
