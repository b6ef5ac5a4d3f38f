/*
 * Issues an access token to a client on its own behalf, with no user sign-in and no refresh token.
 * GetAccessToken checks that client id and secret are present. It then checks the application, its
 * grant type, its allowed scopes and its secret, setting one error for the first check that fails.
 * On success it creates and stores a new token record tied to the application's default user, then
 * returns it through GenerateSuccessResponse.
 */
namespace PrireNor.OAuth2
{
    using PrireNor.OAuth2.Errors;
    using PrireNor.OAuth2.DA;
    using PrireNor.OAuth2.Responses;
    using PrireNor.OAuth2.Model;
    using System;
    using System.Collections.Generic;

    internal class ClientCredentialsGrant : IAuthorizationGrant
    {
        private readonly IOAuth2ServerAppDataAccess _appDataAccess;

        private readonly IOAuth2ServerTokenDataAccess _tokenDataAccess;

        private readonly IOAuth2ErrorResponse _errors;

        private readonly IOAuth2Tools _tools;

        public ClientCredentialsGrant(IOAuth2ServerAppDataAccess appDataAccess, IOAuth2ServerTokenDataAccess tokenDataAccess, IOAuth2ErrorResponse errors, IOAuth2Tools tools)
        {
            _appDataAccess = appDataAccess;
            _tokenDataAccess = tokenDataAccess;
            _errors = errors;
            _tools = tools;
        }

        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Response message.</returns>
        public AccessTokenResponse GetAccessToken(AccessTokenParameters parameters)
        {
            AccessTokenResponse responseMessage = new AccessTokenResponse();
            // Only the client id and secret are required for this grant.
            if (string.IsNullOrEmpty(parameters.Client_Id)
                || string.IsNullOrEmpty(parameters.Client_Secret))
            {
                responseMessage.Error = _errors.InvalidRequest;
                return responseMessage;
            }

            OAuth2ServerApp application = _appDataAccess.FindByClientId(parameters.Client_Id);
            if (application != null)
            {
                // The application must be registered for CLIENT_CREDENTIALS_GRANT or ANY;
                // otherwise the result is UnauthorizedClient.
                if (AuthorizationGrantType.CLIENT_CREDENTIALS_GRANT.Equals(application.AuthorizationGrantType)
                    || AuthorizationGrantType.ANY.Equals(application.AuthorizationGrantType))
                {
                    // Accepts the login, api or error logs scope; unlike the authorization code
                    // grant, openid alone does not qualify.
                    if (application.AllowedScope.Contains(OAuth2ScopeParser.Names.LOGIN) 
                            || application.AllowedScope.Contains(OAuth2ScopeParser.Names.API)
                            || application.AllowedScope.Contains(OAuth2ScopeParser.Names.ERROR_LOGS))
                    {
                        if (Authenticate(application, parameters.Client_Secret))
                        {
                            OAuth2ServerToken oauth2ServerToken = new OAuth2ServerToken();
                            // A new record is created on every successful call instead of an
                            // existing one being updated.
                            oauth2ServerToken.Id = _tools.GenerateGuid();
                            oauth2ServerToken.IdApplication = application.Id.Value;

                            // auto-generate the access token and access token expiration time
                            oauth2ServerToken.AccessToken = _tools.GenerateToken();
                            oauth2ServerToken.AccessTokenExpirationTimeUTC = _tools.CalculateUTCExpirationTime(application.AccessTokenLifetimeInMinutes);
                            oauth2ServerToken.TokenType = "bearer";
                            // The token gets every scope the application allows; the request does
                            // not narrow it.
                            oauth2ServerToken.Scope = application.AllowedScope;
                            // No user signs in here, so the record is tied to the application's
                            // configured default user domain and name.
                            oauth2ServerToken.UserDomain = application.DefaultUserDomain;
                            oauth2ServerToken.UserName = application.DefaultUserName;

                            oauth2ServerToken.CreationTimeUTC = DateTime.UtcNow;

                            // Zero affected rows means nothing was stored, and a ServerError is
                            // returned.
                            int rows = _tokenDataAccess.Create(oauth2ServerToken);
                            if (rows > 0)
                            {
                                // For example, an expiry 30 minutes ahead read a moment later
                                // gives about 1799.99 seconds, which rounds to 1800.
                                long expiresIn = Convert.ToInt64((oauth2ServerToken.AccessTokenExpirationTimeUTC - DateTime.UtcNow).TotalSeconds);
                                // No refresh token is returned. The assertion id is whatever the
                                // new record holds, since this method never sets it.
                                responseMessage = GenerateSuccessResponse(oauth2ServerToken.AccessToken, oauth2ServerToken.TokenType, expiresIn, oauth2ServerToken.AssertionId, application.AllowedScope);
                            }
                            else
                            {
                                responseMessage.Error = _errors.ServerError;
                            }
                        }
                        else
                        {
                            responseMessage.Error = _errors.InvalidClient;
                        }
                    }
                    else
                    {
                        responseMessage.Error = _errors.InvalidScope;
                    }
                }
                else
                {
                    responseMessage.Error = _errors.UnauthorizedClient;
                }
            }
            else
            {
                // An unknown client id gives InvalidRequest rather than InvalidClient.
                responseMessage.Error = _errors.InvalidRequest;
            }

            return responseMessage;
        }

        /// <summary>
        /// Authenticates.
        /// </summary>
        /// <param name="appRegister">The application register.</param>
        /// <param name="clientSecret">The client secret.</param>
        /// <returns>
        ///   <c>true</c> if is authenticated; otherwise, <c>false</c>.
        /// </returns>
        private bool Authenticate(OAuth2ServerApp appRegister, string clientSecret)
        {
            bool isAuthenticated = false;
            // An exact, case-sensitive match of the stored secret is required, and a null
            // application is never authenticated.
            if (appRegister != null
                && appRegister.ClientSecret.Equals(clientSecret))
            {
                isAuthenticated = true;
            }

            return isAuthenticated;
        }

        /// <summary>
        /// Generates the success response.
        /// </summary>
        /// <param name="accessToken">The access token.</param>
        /// <param name="tokenType">Type of the token.</param>
        /// <param name="expiresIn">The expires in.</param>
        /// <param name="assertionId">The assertion identifier</param>
        /// <returns>A response message.</returns>
        private AccessTokenResponse GenerateSuccessResponse(string accessToken, string tokenType, long expiresIn, string assertionId, List<string> scope)
        {
            AccessTokenResponse responseMessage = new AccessTokenResponse();
            responseMessage.AccessToken = accessToken;
            responseMessage.TokenType = tokenType;
            responseMessage.ExpiresIn = expiresIn;
            responseMessage.Scope = _tools.ParseScopes(scope);
            responseMessage.HttpStatusCode = 200;
            // The assertion id is added only when it is non-empty.
            if (!string.IsNullOrEmpty(assertionId))
            {
                responseMessage.AssertionId = assertionId;
            }

            return responseMessage;
        }
    }
}
