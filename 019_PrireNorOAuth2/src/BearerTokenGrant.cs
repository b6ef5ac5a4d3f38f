/*
 * Issues a bearer access token to a registered client app that presents its client id and secret,
 * with no user involved. GetAccessToken checks the request fields, looks up the app, checks its
 * grant type and scope, and authenticates the secret. It then stores a new token record and turns
 * it into a success response. Each failure ends in an AccessTokenResponse that carries only an
 * Error taken from the injected error set.
 */
using PrireNor.OAuth2.DA;
using PrireNor.OAuth2.Errors;
using PrireNor.OAuth2.Model;
using PrireNor.OAuth2.Responses;
using System;
using System.Collections.Generic;
using System.Net;

namespace PrireNor.OAuth2
{
    internal class BearerTokenGrant : IAuthorizationGrant
    {
        /// <summary>
        /// Looks up the registered app by client id; the token store below then saves the issued
        /// token.
        /// </summary>
        private readonly IOAuth2ServerAppDataAccess _appDataAccess;
        private readonly IOAuth2ServerTokenDataAccess _tokenDataAccess;
        private readonly IOAuth2ErrorResponse _errors;
        private readonly IOAuth2Tools _tools;

        public BearerTokenGrant(
            IOAuth2ServerAppDataAccess appDataAccess,
            IOAuth2ServerTokenDataAccess tokenDataAccess,
            IOAuth2ErrorResponse errors,
            IOAuth2Tools tools)
        {
            _appDataAccess = appDataAccess;
            _tokenDataAccess = tokenDataAccess;
            _errors = errors;
            _tools = tools;
        }

        public AccessTokenResponse GetAccessToken(AccessTokenParameters parameters)
        {
            AccessTokenResponse response = new AccessTokenResponse();

            // Both credentials are required. If either is null or empty, the request fails with
            // InvalidRequest before any data access.
            if (string.IsNullOrEmpty(parameters.Client_Id) || string.IsNullOrEmpty(parameters.Client_Secret))
            {
                response.Error = _errors.InvalidRequest;
                return response;
            }

            //Find the client
            OAuth2ServerApp appRegister = _appDataAccess.FindByClientId(parameters.Client_Id);
            // An unknown client id also gives InvalidRequest, not InvalidClient, so that case
            // reports the same error as missing credentials.
            if (appRegister != null)
            {
                //Check the grant type
                if (AuthorizationGrantType.BEARER_TOKEN_GRANT.Equals(appRegister.AuthorizationGrantType) ||
                    AuthorizationGrantType.ANY.Equals(appRegister.AuthorizationGrantType))
                {
                    // Only apps registered for exactly BEARER_TOKEN_GRANT are refused when their
                    // scope holds LOGIN. An app with the ANY grant type and LOGIN scope passes
                    // this check.
                    if (appRegister.AllowedScope.Contains(OAuth2ScopeParser.Names.LOGIN) &&
                    AuthorizationGrantType.BEARER_TOKEN_GRANT.Equals(appRegister.AuthorizationGrantType))
                    {
                        response.Error = _errors.InvalidScope;
                    }
                    else if (Authenticate(appRegister, parameters.Client_Secret))
                    {
                        // The token's lifetime comes from the app's AccessTokenLifetimeInMinutes.
                        // Its scope is the app's full AllowedScope, and its user domain and name
                        // are the app's defaults, so no request parameter narrows them.
                        OAuth2ServerToken serverToken = new OAuth2ServerToken
                        {
                            Id = _tools.GenerateGuid(),
                            IdApplication = appRegister.Id.Value,
                            AccessToken = parameters.Client_Secret,
                            AccessTokenExpirationTimeUTC = _tools.CalculateUTCExpirationTime(appRegister.AccessTokenLifetimeInMinutes),
                            TokenType = "bearer",
                            Scope = appRegister.AllowedScope,
                            UserDomain = appRegister.DefaultUserDomain,
                            UserName = appRegister.DefaultUserName,
                            CreationTimeUTC = DateTime.UtcNow
                        };

                        //Persist the server token
                        if (_tokenDataAccess.Create(serverToken) > 0)
                        {
                            // The remaining seconds are measured against a second read of UtcNow,
                            // taken after Create. With a 60-minute lifetime this gives about 3600,
                            // and Convert.ToInt64 rounds a fractional value such as 3599.6 to
                            // 3600.
                            long expiresIn = Convert.ToInt64((serverToken.AccessTokenExpirationTimeUTC - DateTime.UtcNow).TotalSeconds);
                            response = GenerateSuccessResponse(serverToken.AccessToken, serverToken.TokenType, expiresIn, serverToken.AssertionId, appRegister.AllowedScope);
                        }
                        else
                        {
                            // A Create result of zero or less counts as a failed write, and no
                            // token is returned.
                            response.Error = _errors.ServerError;
                        }
                    }
                    else
                    {
                        response.Error = _errors.InvalidClient;
                    }
                }
                else
                {
                    response.Error = _errors.UnauthorizedClient;
                }
            }
            else
            {
                response.Error = _errors.InvalidRequest;
            }

            return response;
        }

        /// <summary>
        /// The secret is compared with string.Equals, which is exact and case-sensitive. Any
        /// difference, including a null secret, gives false.
        /// </summary>
        private bool Authenticate(OAuth2ServerApp appRegister, string clientSecret)
        {
            bool ok = false;

            if (appRegister != null && appRegister.ClientSecret.Equals(clientSecret))
            {
                ok = true;
            }

            return ok;
        }

        /// <summary>
        /// Starts from a new response, so nothing from the caller's response object carries over.
        /// It sets HTTP 200 only on this success path.
        /// </summary>
        private AccessTokenResponse GenerateSuccessResponse(string accessToken, string tokenType, long expiresIn, string assertionId, List<string> scope)
        {
            AccessTokenResponse response = new AccessTokenResponse();

            response.AccessToken = accessToken;
            response.TokenType = tokenType;
            response.ExpiresIn = expiresIn;
            // The scope list is turned into the response's Scope field by the tools helper.
            response.Scope = _tools.ParseScopes(scope);
            response.HttpStatusCode = (int)HttpStatusCode.OK;
            // AssertionId is copied only when it is non-empty; otherwise the response keeps its
            // own value for that field.
            if (!string.IsNullOrEmpty(assertionId))
            {
                response.AssertionId = assertionId;
            }

            return response;
        }
    }
}
