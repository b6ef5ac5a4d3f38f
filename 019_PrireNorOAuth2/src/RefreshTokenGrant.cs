/*
 * Exchanges a refresh token for a new access token and a new refresh token. GetAccessToken
 * requires the refresh token, client id and secret, then checks that the application exists and
 * its secret matches. It then finds the token record by refresh token and requires it to belong to
 * that application. Finally it overwrites the record's tokens and expiry and returns them through
 * GenerateSuccessResponse, with the scope taken from the record.
 */
namespace PrireNor.OAuth2
{
    using PrireNor.OAuth2.Errors;
    using PrireNor.OAuth2.DA;
    using PrireNor.OAuth2.Responses;
    using PrireNor.OAuth2.Model;
    using System;
    using System.Collections.Generic;

    internal class RefreshTokenGrant : IAuthorizationGrant
    {
        private readonly IOAuth2ServerAppDataAccess _appDataAccess;

        private readonly IOAuth2ServerTokenDataAccess _tokenDataAccess;

        private readonly IOAuth2ErrorResponse _errors;

        private readonly IOAuth2Tools _tools;

        public RefreshTokenGrant(IOAuth2ServerAppDataAccess appDataAccess, IOAuth2ServerTokenDataAccess tokenDataAccess, IOAuth2ErrorResponse errors, IOAuth2Tools tools)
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
            // All three fields are required, and empty strings count as missing.
            if (string.IsNullOrEmpty(parameters.Refresh_Token)
                || string.IsNullOrEmpty(parameters.Client_Id)
                || string.IsNullOrEmpty(parameters.Client_Secret))
            {
                responseMessage.Error = _errors.InvalidRequest;
                return responseMessage;
            }

            OAuth2ServerApp application = _appDataAccess.FindByClientId(parameters.Client_Id);
            if (application != null)
            {
                // Unlike the other two grants, this one checks neither the application's grant
                // type nor its allowed scopes.
                if (Authenticate(application, parameters.Client_Secret))
                {
                    OAuth2ServerToken oauth2Token = _tokenDataAccess.FindByRefreshToken(parameters.Refresh_Token);
                    // A refresh token issued to another application is rejected as InvalidGrant,
                    // the same as an unknown one.
                    if (oauth2Token != null && oauth2Token.IdApplication.Equals(application.Id))
                    {
                        var newAccesToken = _tools.GenerateToken();
                        // Both tokens are replaced in the update below, and the response hands
                        // back the new refresh token.
                        var newRefreshToken = _tools.GenerateToken();
                        var accessTokenExpirationTimeUTC = _tools.CalculateUTCExpirationTime(application.AccessTokenLifetimeInMinutes);
                        // Computed before the update, so for a 60-minute lifetime the value rounds
                        // to 3600 seconds.
                        long expiresIn = Convert.ToInt64((accessTokenExpirationTimeUTC - DateTime.UtcNow).TotalSeconds);
                        const string TOKEN_TYPE = "bearer";
                        // Updates the existing record in place; zero affected rows gives
                        // ServerError.
                        int rows = _tokenDataAccess.UpdateAccesToken(oauth2Token.Id.Value, newAccesToken, newRefreshToken, accessTokenExpirationTimeUTC, TOKEN_TYPE);
                        if (rows > 0)
                        {
                            // The scope comes from the record's granted scope, not from the
                            // application's allowed list.
                            responseMessage = GenerateSuccessResponse(newAccesToken, TOKEN_TYPE, expiresIn, newRefreshToken, oauth2Token.AssertionId, oauth2Token.Scope);
                        }
                        else
                        {
                            responseMessage.Error = _errors.ServerError;
                        }
                    }
                    else
                    {
                        responseMessage.Error = _errors.InvalidGrant;
                    }
                }
                else
                {
                    responseMessage.Error = _errors.InvalidClient;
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
        /// Authenticates the specified application.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="clientSecret">The client secret.</param>
        /// <returns>
        ///   <c>true</c> if the specified application is authenticated; otherwise, <c>false</c>.
        /// </returns>
        private bool Authenticate(OAuth2ServerApp application, string clientSecret)
        {
            bool isAuthenticated = false;
            // An exact, case-sensitive match of the stored secret is required, and a null
            // application is never authenticated.
            if (application != null && application.ClientSecret.Equals(clientSecret))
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
        /// <param name="refreshToken">The refresh token.</param>
        /// <param name="assertionId">The assertion identifier.</param>
        /// <param name="scope">The response scope.</param>
        /// <returns>A response message.</returns>
        private AccessTokenResponse GenerateSuccessResponse(string accessToken, string tokenType, long expiresIn, string refreshToken, string assertionId, List<string> scope)
        {
            AccessTokenResponse responseMessage = new AccessTokenResponse();
            responseMessage.AccessToken = accessToken;
            responseMessage.TokenType = tokenType;
            responseMessage.ExpiresIn = expiresIn;
            responseMessage.RefreshToken = refreshToken;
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
