/*
 * Connects an OAuth2 login flow to the authentication service. The OAuth2 methods authenticate by
 * password, by MFA code or by SSO cookie. On success they ask the authorization server for an
 * authorization code, then set or clear cookies; on failure they fill the response with status,
 * error text and the client's error page URL. Logout invalidates the access token, expires the SSO
 * and OAuth2 cookies, then calls the service's logout. Private helpers share the response object,
 * and some replace it through a ref parameter.
 */
using System;
using System.Web;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication.Service;
using PrireNor.Authentication.Util;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.OAuth2;
using PrireNor.OAuth2.Errors;
using PrireNor.OAuth2.Model;

namespace PrireNor.Authentication
{

    /// <summary>
    /// Registered as the default implementation of its interface, with one instance per lifetime
    /// scope.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class IdentityProviderServices : IIdentityProviderService
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IOAuth2AuthorizationServer _oauth2AuthorizationServer;
        private readonly IOAuth2ErrorResponse _oauth2Errors;
        private readonly IAuthenticationUtilities _authUtil;
        private readonly IOAuth2Tools _oauth2Tools;
        private readonly ICookieSSOService _cookieSSOService;

        public IdentityProviderServices(IAuthenticationService authenticationService,
            IOAuth2AuthorizationServer oauth2AuthorizationServer, IOAuth2ErrorResponse oauth2Errors,
            IAuthenticationUtilities authUtil, IOAuth2Tools oauth2Tools, ICookieSSOService cookieSSOService)
        {
            _authenticationService = authenticationService;
            _oauth2AuthorizationServer = oauth2AuthorizationServer;
            _oauth2Errors = oauth2Errors;
            _authUtil = authUtil;
            _oauth2Tools = oauth2Tools;
            _cookieSSOService = cookieSSOService;
        }

        public OAuth2ProviderResponse OAuth2Authenticate(CredentialsFromClientOAuth2 credentialsExternalClient,
            HttpContext httpContext)
        {
            var OAuth2ProviderResponse = new OAuth2ProviderResponse();

            // Only non-empty fields are format-checked, so an empty domain or user name passes on
            // to the authentication service.
            if ((!string.IsNullOrEmpty(credentialsExternalClient.Domain) && !ValidatorFormat.IsValidDomain(credentialsExternalClient.Domain)) ||
                (!string.IsNullOrEmpty(credentialsExternalClient.UserName) && !ValidatorFormat.IsValidUserName(credentialsExternalClient.UserName)))
            {
                // Format failures return before any service call, with 400 as both error and
                // status strings.
                OAuth2ProviderResponse.Message = "Username or domain are invalid";
                OAuth2ProviderResponse.Error = "400";
                OAuth2ProviderResponse.Status = "400";
                OAuth2ProviderResponse.HttpStatusCode = 400;
                OAuth2ProviderResponse.DomainAndUsername = "";
                return OAuth2ProviderResponse;
            }

            // Built before the try so the exception handlers can use the client's domain and user
            // name when building the error parameter.
            var credentialsUser = CreateCredentialsFromUser(credentialsExternalClient, httpContext);

            try
            {
                var authres = _authenticationService.UserAuthenticate(credentialsUser, httpContext);
                if (authres.IsAuthenticate)
                {
                    // Passed by ref because the helper replaces the whole response with the one
                    // built from the authorization code result.
                    AuthenticateResponse(authres, credentialsUser, credentialsExternalClient, httpContext, ref OAuth2ProviderResponse);
                }
                else if (authres.CredentialSuccess && authres.IsMultiFactorAuthenticationEnabled)
                {
                    // Correct credentials with MFA enabled produce no code yet; the caller gets
                    // the MFA parameters and must finish through OAuth2AuthenticateWithMFA.
                    OAuth2ProviderResponse.CredentialSuccessForMFA = true;
                    OAuth2ProviderResponse.MFAParameters = authres.MFAParameters;
                }
                else
                {   SetErrorResponse(authres, credentialsExternalClient, ref OAuth2ProviderResponse);
                }
            }
            catch (UserNotFoundException ex)
            {
                // Specific exceptions are caught first: missing user maps to 404 and disabled user
                // to 401.
                CreateExceptionResponse(OAuth2ProviderResponse, credentialsUser, ex, BaseApplicationException.ENumberError.userNotFoundException, "user_not_found", 404);
            }
            catch (UserNotEnabledException ex)
            {
                CreateExceptionResponse(OAuth2ProviderResponse, credentialsUser, ex, BaseApplicationException.ENumberError.userNotEnabled, "user_not_enabled", 401);
            }
            catch (Exception ex)
            {
                // Any other exception becomes a 500 with the CannotExtractDomain error number,
                // whatever its real cause.
                CreateExceptionResponse(OAuth2ProviderResponse, credentialsUser, ex, BaseApplicationException.ENumberError.CannotExtractDomain, "error", 500);
            }

            return OAuth2ProviderResponse;
        }

        public OAuth2ProviderResponse OAuth2AuthenticateWithMFA(string code, CredentialsFromClientOAuth2 credentialsExternalClient, HttpContext httpContext)
        {
            var OAuth2ProviderResponse = new OAuth2ProviderResponse();               
            // The client credentials are not used to authenticate here; they feed the success
            // cookies and the exception responses only.
            var credentialsUser = CreateCredentialsFromUser(credentialsExternalClient, httpContext);
            try
            {
                // Only the code and the context go to the service, so the user for this second
                // step comes from the session state the service keeps.
                var authres = _authenticationService.UserAuthenticateWithMFA(code, httpContext);

                if (authres.IsAuthenticate)
                {
                    AuthenticateResponse(authres, credentialsUser, credentialsExternalClient, httpContext, ref OAuth2ProviderResponse);
                }
                else if(authres.HasError)
                {
                    // Service errors are passed on as they are, with no Message, Status or HTTP
                    // status set here, unlike SetErrorResponse.
                    OAuth2ProviderResponse.HasError = true;
                    OAuth2ProviderResponse.Error = authres.Error;
                    OAuth2ProviderResponse.DomainAndUsername = authres.DomainAndUsername;
                    OAuth2ProviderResponse.ClientUrlError = _oauth2AuthorizationServer.GetErrorPageByInternalState(credentialsExternalClient.OAuth2InternalState);
                }
                else
                {
                    SetErrorResponse(authres, credentialsExternalClient, ref OAuth2ProviderResponse);
                }

            }
            catch (UserNotFoundException ex)
            {
                CreateExceptionResponse(OAuth2ProviderResponse, credentialsUser, ex, BaseApplicationException.ENumberError.userNotFoundException, "user_not_found", 404);
            }
            catch (UserNotEnabledException ex)
            {
                CreateExceptionResponse(OAuth2ProviderResponse, credentialsUser, ex, BaseApplicationException.ENumberError.userNotEnabled, "user_not_enabled", 401);
            }
            catch (Exception ex)
            {
                CreateExceptionResponse(OAuth2ProviderResponse, credentialsUser, ex, BaseApplicationException.ENumberError.CannotExtractDomain, "error", 500);
            }

            return OAuth2ProviderResponse;
        }

        public OAuth2ProviderResponse OAuth2AuthenticateWithSSOCookie(string oauth2InternalState, bool ssoEnabled, HttpContext httpContext)
        {
            var OAuth2ProviderResponse = new OAuth2ProviderResponse();
            // With SSO disabled the empty response is returned untouched, with IsAuthenticate
            // unset and no code.
            if (ssoEnabled)
            {
                var name = _cookieSSOService.GetDomainAndUserNameFromSSOCookie(httpContext);
                if (!string.IsNullOrEmpty(name))
                {
                    // The cookie's combined name is split into domain and user name by the
                    // authentication service.
                    string domain = _authenticationService.ExtractDomain(name);
                    string userName = _authenticationService.ExtractUsername(name);
                    // No assertion exists for a cookie login, so a null assertion ID is passed.
                    OAuth2ProviderResponse = GenerateAuthorizationCode(oauth2InternalState, domain, userName, null);
                }
                else
                {
                    OAuth2ProviderResponse.Message = "The user could not be authenticated";
                    // The error number is sent as its integer value in string form, as
                    // CreateExceptionResponse also does.
                    OAuth2ProviderResponse.Status = Convert.ToInt32(BaseApplicationException.ENumberError.CannotExtractDomain).ToString();
                    OAuth2ProviderResponse.HttpStatusCode = 401;
                }
            }

            return OAuth2ProviderResponse;
        }

        /// <summary>
        ///     Method that allow close the session 
        /// </summary>
        /// <returns></returns>
        public OAuth2LogOutResponse OAuth2Logout(string sourceLogout, string invalidateAccessToken, string userIdentity, HttpContext httpContext)
        {            
            var oAuth2LogOutResponse = new OAuth2LogOutResponse();
            // An empty token argument is replaced by the one the OAuth2 tools find in the current
            // request.
            if (string.IsNullOrEmpty(invalidateAccessToken))
            {
                invalidateAccessToken = _oauth2Tools.GetAccessToken(httpContext);
            }


            OAuth2ServerToken oAuth2ServerToken = _oauth2AuthorizationServer.GetOAuth2ServerTokenByAccessToken(invalidateAccessToken);
            // The assertion ID is returned only when the lookup found a stored token with an Id.
            if (oAuth2ServerToken.Id.HasValue)
            {
                oAuth2LogOutResponse.AssertionId = oAuth2ServerToken.AssertionId;
            }

            // Invalidation runs before the cookies are expired and before the service logs out,
            // and Logout is reported true whatever each step found.
            InvalidAccessToken(invalidateAccessToken, httpContext);
            ClearAllAuthCookies(httpContext);
            _authenticationService.LogOut(httpContext, sourceLogout, userIdentity);

            oAuth2LogOutResponse.Logout = true;

            return oAuth2LogOutResponse;
        }

        private void AuthenticateResponse(AuthenticationResponse authres, CredentialsFromUser credentialsUser,
            CredentialsFromClientOAuth2 credentialsExternalClient,
            HttpContext httpContext, ref OAuth2ProviderResponse response)
        {
            // Domain and user name are read back from the now-authenticated identity, replacing
            // what the client typed.
            var domainAndUsername = _authenticationService.GetCurrentDomainAndUsername(httpContext);
            credentialsUser.Domain = _authUtil.ExtractDomain(domainAndUsername);
            credentialsUser.UserName = _authUtil.ExtractUsername(domainAndUsername);

            // The response is swapped for a new object, so anything set on the old one is lost.
            response = GenerateAuthorizationCode(credentialsExternalClient.OAuth2InternalState, credentialsUser.Domain, credentialsUser.UserName, authres.AssertionId);

            // The SSO cookie is written only when a code was issued and the client asked to stay
            // signed in; otherwise the BZAUTH cookie is expired.
            if (response.IsAuthenticate && credentialsExternalClient.KeepAuthentication)
            {
                _cookieSSOService.CreateSSOCookie(credentialsUser.Domain, credentialsUser.UserName, httpContext);
            }
            else
            {
                ClearAuthCookie(httpContext);
            }

            // Login option cookies are set in both branches, even when code generation failed.
            _authUtil.SetLoginOptionsCookies(credentialsUser.Domain, credentialsUser.UserName, credentialsUser.Password, credentialsUser.LoginOption, httpContext);
        }

        /// <summary>
        /// Every failed credential check is reported with HTTP 401; Error carries the service's
        /// original status, and Status carries its mapped status.
        /// </summary>
        private void SetErrorResponse(AuthenticationResponse authres, CredentialsFromClientOAuth2 credentialsExternalClient, ref OAuth2ProviderResponse response)
        {                   
            response.Message = authres.Message;
            response.Error = authres.OriginalStatus;
            response.Status = authres.Status;
            response.ParamError = authres.ParamError;
            response.HttpStatusCode = 401;
            response.DomainAndUsername = authres.DomainAndUsername;
            response.ClientUrlError = _oauth2AuthorizationServer.GetErrorPageByInternalState(credentialsExternalClient.OAuth2InternalState);
        }
        
        /// <summary>
        /// Expires the BZOAUTH2 cookie by dating it three years back, reapplying the security
        /// settings and the application path, and sending it on the response so the browser drops
        /// it.
        /// </summary>
        private void ClearOAuth2Cookie(HttpContext httpContext)
        {
            
            var bzoAuthCookie = httpContext.Request.Cookies[PrirenorCookies.BZOAUTH2];
            if (bzoAuthCookie != null)
            {
                //Delete cookie
                _authUtil.SetCookieExpiresValue(bzoAuthCookie, DateTime.UtcNow.AddYears(-3), httpContext.Request);
                _authUtil.SetSecurityToCookie(bzoAuthCookie, httpContext.Request, httpContext.Request.ApplicationPath);
                httpContext.Response.Cookies.Set(bzoAuthCookie);
            }
        }

        /// <summary>
        /// Same expiry steps as ClearOAuth2Cookie, applied to the BZAUTH cookie.
        /// </summary>
        private void ClearAuthCookie(HttpContext httpContext)
        {
            var bzAuthCookie = httpContext.Request.Cookies[PrirenorCookies.BZAUTH];
            if (bzAuthCookie != null)
            {
                //Delete cookie
                _authUtil.SetCookieExpiresValue(bzAuthCookie, DateTime.UtcNow.AddYears(-3), httpContext.Request);
                _authUtil.SetSecurityToCookie(bzAuthCookie, httpContext.Request, httpContext.Request.ApplicationPath);
                httpContext.Response.Cookies.Set(bzAuthCookie);
            }
        }

        /// <summary>
        /// Expires the SSO cookie and the BZOAUTH2 cookie; a cookie absent from the request is
        /// skipped, since there is nothing to overwrite.
        /// </summary>
        private void ClearAllAuthCookies(HttpContext httpContext)
        {
            var cookies = new System.Collections.Generic.List<string>();
            cookies.Add(_cookieSSOService.SSOCookieName);
            cookies.Add(PrirenorCookies.BZOAUTH2);
            foreach (var cookieName in cookies)
            {
                var authCookie = httpContext.Request.Cookies[cookieName];
                if (authCookie != null)
                {
                    //Delete cookie
                    _authUtil.SetCookieExpiresValue(authCookie, DateTime.UtcNow.AddYears(-3), httpContext.Request);
                    _authUtil.SetSecurityToCookie(authCookie, httpContext.Request, httpContext.Request.ApplicationPath);
                    httpContext.Response.Cookies.Set(authCookie);
                }
            }
            
        }
        /// <summary>
        /// The token is resolved in order: the argument, then the Authorization header, then the
        /// OAuth2 tools' lookup. The server call is made even if all three are empty.
        /// </summary>
        private void InvalidAccessToken(string accessToken, HttpContext httpContext)
        {
            if (string.IsNullOrEmpty(accessToken))
            {
                accessToken = _oauth2Tools.GetAccessTokenFromAuthorizationHeader(httpContext.Request);

                if (string.IsNullOrEmpty(accessToken))
                {
                    accessToken = _oauth2Tools.GetAccessToken(httpContext);
                }
            }

            _oauth2AuthorizationServer.InvalidAccessToken(accessToken);
        }

        /// <summary>
        /// Maps the authorization server's result onto a new provider response. On success it sets
        /// Status SUCCESS, the code, the redirect URI, the strategy and the states, but not
        /// HttpStatusCode. On error it sets Status ERROR, the error name, the description, the
        /// numeric HTTP status and the client's error page.
        /// </summary>
        private OAuth2ProviderResponse GenerateAuthorizationCode(string internalState, string domain, string userName, string assertionId)
        {
            var authorizationCode = new OAuth2ProviderResponse();
            var authorizationCodeResponse = _oauth2AuthorizationServer.GenerateAuthorizationCode(internalState,domain,userName,assertionId);

            if (!authorizationCodeResponse.HasError)
            {
                authorizationCode.IsAuthenticate = true;
                authorizationCode.Status = "SUCCESS";
                authorizationCode.Code = authorizationCodeResponse.Code;
                authorizationCode.CallbackUri = authorizationCodeResponse.RedirectUri;
                authorizationCode.CallbackUriStrategy = authorizationCodeResponse.CallbackUriStrategy;
                authorizationCode.State = authorizationCodeResponse.State;
                authorizationCode.InternalState = internalState;
            }
            else
            {
                authorizationCode.Status = "ERROR";
                authorizationCode.Error = authorizationCodeResponse.Error.Name;
                authorizationCode.ErrorDescription = authorizationCodeResponse.Error.ErrorDescription;
                authorizationCode.HttpStatusCode = (int)authorizationCodeResponse.Error.HttpStatusCode;
                authorizationCode.ClientUrlError = _oauth2AuthorizationServer.GetErrorPageByInternalState(internalState);
            }

            return authorizationCode;
        }

        private void CreateExceptionResponse(OAuth2ProviderResponse response, CredentialsFromUser credentialsUser, Exception ex, BaseApplicationException.ENumberError status, string message, int httpStatusCode)
        {
            string paramError = string.Empty;
            // If either part is empty both fields stay empty rather than holding a partial name.
            if (credentialsUser != null && !string.IsNullOrEmpty(credentialsUser.Domain) && !string.IsNullOrEmpty(credentialsUser.UserName))
            {
                //avoid the params are set to empty or null because the error popup still shows
                paramError = credentialsUser.Domain + "\\" + credentialsUser.UserName;
            }
            response.Message = ex.Message;
            response.Status = Convert.ToInt32(status).ToString();
            response.HttpStatusCode = httpStatusCode;
            response.ParamError = paramError;
            response.Error = message;
            response.DomainAndUsername = paramError;
        }

        /// <summary>
        /// Copies the client's fields into the user credentials. HostIp comes directly from
        /// Request.UserHostAddress, or an empty string when there is no request. IgnoreRemoteUser
        /// is always set to true.
        /// </summary>
        private CredentialsFromUser CreateCredentialsFromUser(CredentialsFromClientOAuth2 credentialsExternalClient, HttpContext httpContext)
        {
            return new CredentialsFromUser()
            {
                Domain = credentialsExternalClient.Domain,
                UserName = credentialsExternalClient.UserName,
                Password = credentialsExternalClient.Password,
                AccessToken = credentialsExternalClient.AccessToken,
                LoginOption = credentialsExternalClient.LoginOption,
                HostIp = httpContext.Request != null ? httpContext.Request.UserHostAddress : "",
                IgnoreRemoteUser = true
            };
        }
    }
}
