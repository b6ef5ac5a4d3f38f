/*
 * Exchanges an authorization code for an access token, a new refresh token and, for OpenID
 * clients, a signed ID token. GetAccessToken checks the request fields, then the client
 * application's grant type, allowed scopes and secret, then the stored token record found by the
 * code. Each failed check sets one error on the response. On success it overwrites that record's
 * access and refresh tokens and builds the response through GenerateSuccessResponse. That method
 * calls createIdToken, and through it ToUnixTime, when OpenID applies. Finally GetAccessToken asks
 * the authorization code store to remove the code.
 */
namespace PrireNor.OAuth2
{
    using PrireNor.Defs;
    using PrireNor.OAuth2.Errors;
    using PrireNor.OAuth2.DA;
    using PrireNor.OAuth2.Responses;
    using PrireNor.OAuth2.Model;
    using PrireNor.OAuth2.OpenId;
    using PrireNor.Organization;
    using System;
    using System.Collections.Generic;
    using System.Security.Authentication;

    internal class AuthorizationCodeGrant : IAuthorizationGrant
    {
        private readonly IOAuth2ServerAppDataAccess _appDataAccess;

        private readonly IOAuth2ServerTokenDataAccess _tokenDataAccess;

        private readonly IOAuth2ErrorResponse _errors;

        private readonly IOAuth2Tools _tools;

        private readonly IUserManager _userManager;

        private readonly IJWTTool _jwtTool;

        /// <summary>
        /// Codes are looked up through _tokenDataAccess, but after a successful update they are
        /// removed through this separate store.
        /// </summary>
        private readonly IOAuth2AuthorizationCodeDataAccess _authCodeDataAccess;

        public AuthorizationCodeGrant(IOAuth2ServerAppDataAccess appDataAccess, IOAuth2ServerTokenDataAccess tokenDataAccess, IOAuth2ErrorResponse errors, IOAuth2Tools tools, IUserManager userManager, IJWTTool jwtTool, IOAuth2AuthorizationCodeDataAccess authCodeDataAccess)
        {
            _appDataAccess = appDataAccess;
            _tokenDataAccess = tokenDataAccess;
            _errors = errors;
            _tools = tools;
            _userManager = userManager;
            _jwtTool = jwtTool;
            _authCodeDataAccess = authCodeDataAccess;
        }

        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Response message</returns>
        public AccessTokenResponse GetAccessToken(AccessTokenParameters parameters)
        {
            AccessTokenResponse responseMessage = new AccessTokenResponse();
            // A missing client id, secret, code or redirect URI is rejected before any store is
            // read.
            if (!HasRequiredParameters(parameters))
            {
                responseMessage.Error = _errors.InvalidRequest;
                return responseMessage;
            }

            // An unknown client id ends in InvalidRequest at the bottom of the method, not
            // InvalidClient.
            OAuth2ServerApp application = _appDataAccess.FindByClientId(parameters.Client_Id);
            if (application != null)
            {
                // The application must be registered for this grant type or for ANY; otherwise the
                // result is UnauthorizedClient.
                if (AuthorizationGrantType.AUTHORIZATION_CODE_GRANT.Equals(application.AuthorizationGrantType)
                    || AuthorizationGrantType.ANY.Equals(application.AuthorizationGrantType))
                {
                    // At least one of the login, api or openid scopes must be allowed; an
                    // application with only other scopes gets InvalidScope.
                    if (application.AllowedScope.Contains(OAuth2ScopeParser.Names.LOGIN)
                            || application.AllowedScope.Contains(OAuth2ScopeParser.Names.API)
                            || application.AllowedScope.Contains(OAuth2ScopeParser.Names.OPENID))
                    {
                        // The stored secret must match exactly, since string.Equals is ordinal and
                        // case-sensitive; a mismatch gives InvalidClient.
                        if (application.ClientSecret.Equals(parameters.Client_Secret))
                        {
                            OAuth2ServerToken oauth2Token = _tokenDataAccess.FindByAuthorizationCode(parameters.Code);
                            // Avoiding InvalidGrant needs all of these: the record exists, belongs
                            // to this application, its code matches and has not expired, and the
                            // redirect URI is accepted. IsAuthorizationCodeValid runs before the
                            // redirect check, so an expired code's record is deleted even when the
                            // redirect URI would also have failed.
                            if (oauth2Token != null
                                && oauth2Token.IdApplication.Equals(application.Id)
                                && IsAuthorizationCodeValid(oauth2Token, parameters.Code)
                                && _tools.IsRedirectUriValid(application, parameters.Redirect_Uri))
                            {
                                var newAccesToken = _tools.GenerateToken();
                                var newRefreshToken = _tools.GenerateToken();
                                // Computed once, so the same instant is stored in the record and
                                // used for expires_in below.
                                var accessTokenExpirationTimeUTC = _tools.CalculateUTCExpirationTime(application.AccessTokenLifetimeInMinutes);
                                const string TOKEN_TYPE = "bearer";
                                // Overwrites the record found by the code instead of creating a
                                // new one; zero affected rows is treated as ServerError and
                                // nothing else is done.
                                int rows = _tokenDataAccess.UpdateAccesToken(oauth2Token.Id.Value, newAccesToken, newRefreshToken, accessTokenExpirationTimeUTC, TOKEN_TYPE);
                                if (rows > 0)
                                {
                                    // Seconds left until expiry, measured after the update; for
                                    // example, a time 60 minutes ahead read a few milliseconds
                                    // later gives about 3599.99, which Convert.ToInt64 rounds to
                                    // 3600.
                                    long expiresInSeconds = Convert.ToInt64((accessTokenExpirationTimeUTC - DateTime.UtcNow).TotalSeconds);
                                    responseMessage = GenerateSuccessResponse(newAccesToken, TOKEN_TYPE, expiresInSeconds, newRefreshToken, oauth2Token.AssertionId, parameters.Redirect_Uri, application, oauth2Token);
                                    // Runs after any update that affected rows, including when
                                    // GenerateSuccessResponse returned a user or server error from
                                    // building the ID token.
                                    _authCodeDataAccess.RemoveByAuthorizationCode(parameters.Code);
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
                responseMessage.Error = _errors.InvalidRequest;
            }

            return responseMessage;
        }

        /// <summary>
        /// Has the required parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        ///   <c>true</c> if the specified parameters is has the required parameters; otherwise, <c>false</c>.
        /// </returns>
        private bool HasRequiredParameters(AccessTokenParameters parameters)
        {
            bool hasRequiredParameters = true;
            // Empty strings count as missing, the same as null.
            if (string.IsNullOrEmpty(parameters.Client_Id)
                    || string.IsNullOrEmpty(parameters.Client_Secret)
                    || string.IsNullOrEmpty(parameters.Code)
                    || string.IsNullOrEmpty(parameters.Redirect_Uri))
            {
                hasRequiredParameters = false;
            }

            return hasRequiredParameters;
        }

        /// <summary>
        /// Determines whether [is authorization code valid] [the specified oauth2 token].
        /// </summary>
        /// <param name="oauth2Token">The oauth2 token.</param>
        /// <param name="code">The authorization code.</param>
        /// <returns>
        ///   <c>true</c> if [is authorization code valid] [the specified oauth2 token]; otherwises, <c>false</c>.
        /// </returns>
        private bool IsAuthorizationCodeValid(OAuth2ServerToken oauth2Token, string code)
        {
            bool isValid = false;
            // The record was already found by this code, so this repeats the key match; expiry
            // uses a strict comparison, so a code expiring exactly now is invalid.
            if (oauth2Token.AuthorizationCode.Equals(code))
            {
                if (oauth2Token.AuthCodeExpirationTimeUTC > DateTime.UtcNow)
                {
                    isValid = true;
                }
                else
                {
                    // An expired code deletes the whole token record by id, as a side effect of
                    // the check.
                    _tokenDataAccess.Remove(oauth2Token.Id.Value);
                }
            }

            return isValid;
        }

        /// <summary>
        /// Generates the success response.
        /// </summary>
        /// <param name="accessToken">The access token.</param>
        /// <param name="tokenType">Type of the token.</param>
        /// <param name="expiresIn">The expires in.</param>
        /// <param name="refreshToken">The refresh token.</param>
        /// <param name="assertionId">The assertion identifier.</param>
        /// <param name="redirectUri">The redirect URI.</param>
        /// <param name="application">The application.</param>
        /// <param name="oauth2Token">The OAuth2 token.</param>
        /// <returns>A response message</returns>
        private AccessTokenResponse GenerateSuccessResponse(string accessToken, string tokenType, long expiresIn, string refreshToken, string assertionId, string redirectUri, OAuth2ServerApp application, OAuth2ServerToken oauth2Token)
        {
            AccessTokenResponse responseMessage = new AccessTokenResponse();
            try
            {
                // An ID token is made only when the application allows openid and the scope stored
                // on this token record includes it as well.
                if (application.AllowedScope.Contains(OAuth2ScopeParser.Names.OPENID)
                    && oauth2Token.Scope.Contains(OAuth2ScopeParser.Names.OPENID))
                {
                    // Built first, so if it throws, none of the token fields below are set and the
                    // response holds only the mapped error, although the caller has already
                    // updated the stored record.
                    responseMessage.IdToken = createIdToken(application, oauth2Token, expiresIn, redirectUri);
                }

                responseMessage.AccessToken = accessToken;
                responseMessage.TokenType = tokenType;
                responseMessage.ExpiresIn = expiresIn;
                responseMessage.RefreshToken = refreshToken;
                // The reported scope comes from the application's allowed scopes, not from the
                // token record's granted scope.
                responseMessage.Scope = _tools.ParseScopes(application.AllowedScope);
                responseMessage.HttpStatusCode = 200;
                
                if (!string.IsNullOrEmpty(assertionId))
                {
                    responseMessage.AssertionId = assertionId;
                }
            }
            catch (UserNotFoundException ue)
            {
                responseMessage.Error = _errors.UserNotFound(ue.Domain, ue.User);
            }
            catch (UserNotEnabledException)
            {
                responseMessage.Error = _errors.UserDisabled;
            }
            catch (Exception)
            {
                responseMessage.Error = _errors.ServerError;
            }

            return responseMessage;
        }

        /// <summary>
        /// Looks up the record's user and throws for a missing or disabled one. Otherwise it fills
        /// the ID token claims from the user, application and record, and returns the JWT built by
        /// _jwtTool.
        /// </summary>
        private string createIdToken(OAuth2ServerApp application, OAuth2ServerToken oauth2Token, long expiresIn, string redirectUri)
        {
            CUser user = _tools.GetUserForAuthentication(oauth2Token.UserDomain, oauth2Token.UserName);

            string messageError = string.Empty;
            if (null == user)
            {
                throw new UserNotFoundException(oauth2Token.UserDomain, oauth2Token.UserName, ref messageError);
            }

            if (!user.Enabled)
            {
                throw new UserNotEnabledException(oauth2Token.UserDomain, oauth2Token.UserName, ref messageError);
            }

            IdToken idToken = new IdToken();
            idToken.ISS = "https://www.issuer.example/" + application.ClientId;
            // The subject is user.Id converted with ToString.
            idToken.SUB = user.Id.ToString();
            // The audience is the client id.
            idToken.AUD = application.ClientId;
            // EXP is now plus the access token's expires_in, so 3600 gives the epoch seconds one
            // hour ahead; IAT passes 0 and so gets the current epoch seconds.
            idToken.EXP = ToUnixTime(expiresIn);
            idToken.IAT = ToUnixTime(0);
            idToken.BossId = user.BossId;
            idToken.Email = user.Email;
            idToken.UserDomain = user.Domain;
            idToken.UserName = user.UserName;
            // Users without an area get 0.
            idToken.AreaId = user.Area != null ? user.Area.Id : 0;
            // The nonce claim is set only when the stored record has a non-empty nonce.
            if (!string.IsNullOrEmpty(oauth2Token.Nonce))
            {
                idToken.Nonce = oauth2Token.Nonce;
            }

            return _jwtTool.createJWT(idToken);
        }

        /// <summary>
        /// Convert to unix time.
        /// </summary>
        /// <param name="expiresIn">expiresIn.</param>
        /// <returns>Current time in seconds for unix time.</returns>
        private long ToUnixTime(long expiresIn)
        {
            // The offset is added before conversion. For example, at one minute past the epoch,
            // expiresIn 60 returns 120. The UTC value is left unchanged by ToUniversalTime.
            DateTime currentDate = DateTime.UtcNow.AddSeconds(expiresIn);

            // Unix timestamp is seconds past epoch
            System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return Convert.ToInt64((currentDate.ToUniversalTime() - dtDateTime).TotalSeconds);
        }
    }
}
