/*
 * Handles the bridge leg of an OAuth2 login: a state starting with
 * OAuth2Constants.PREFIX_STATE_SERVER marks the call, the prefix is stripped, and the rest goes as
 * internal state to IIdentityProviderService.OAuth2Authenticate with otherwise empty credentials.
 * A successful result becomes a redirect to the client callback, carrying code and state or just
 * the internal state depending on the callback strategy. Failures from either provider response
 * type are mapped into an AuthErrorResponse and converge on GetErrorResponse, which redirects to
 * an error URI built by AuthenticationTools.
 */
using PrireNor.Authentication.Util;
using PrireNor.Defs.Authentication;
using PrireNor.OAuth2.Model;
using System.Net;
using System.Net.Http;
using System.Web;

namespace PrireNor.Authentication.Util
{
    public class IdentityProviderServiceUtil : IIdentityProviderServiceUtil
    {
        private readonly IIdentityProviderService _identityProviderService;

        public IdentityProviderServiceUtil(IIdentityProviderService identityProviderService)
        {
            this._identityProviderService = identityProviderService;
        }

        public bool IsAnOAuth2AuthenticationCall(string state)
        {
            // Null or empty state is never treated as an OAuth2 call.
            return !string.IsNullOrEmpty(state) && IsAnBridgeRequest(state);
        }

        public bool IsAnBridgeRequest(string rawState)
        {
            return !string.IsNullOrEmpty(rawState) && rawState.StartsWith(OAuth2Constants.PREFIX_STATE_SERVER);
        }

        public HttpResponseMessage OAuth2AuthenticationFlow(HttpResponseMessage httpResponse, string relayState, HttpRequestMessage request)
        {
            var oauthResponse = OAuth2AuthenticateWithSamlToken(relayState, HttpContext.Current);
            // A failed result with an empty Error still takes the callback redirect; only failures
            // that name an error go to the error path.
            if (!oauthResponse.IsAuthenticate && !string.IsNullOrEmpty(oauthResponse.Error))
            {
                // ClientUrlError travels as post_logout_redirect_uri on the error URI, and no id
                // assertion is passed.
                return SendErrorResponse(httpResponse, oauthResponse, oauthResponse.DomainAndUsername, oauthResponse.ClientUrlError, null, request);
            }
            // The caller's httpResponse is reused, so its status code must already suit a
            // redirect; only the error path creates a fresh 302.
            return RedirectToOAuth2ClientCallback(httpResponse, oauthResponse, request);
        }

        public HttpResponseMessage GetErrorResponse(HttpResponseMessage httpResponse, AuthErrorResponse error, string domainAndUsername, string postLogoutRedirectUri, string idAssertion, HttpRequestMessage request)
        {
            // The passed-in response is replaced by a new 302 Found built from the request.
            httpResponse = request.CreateResponse(HttpStatusCode.Found);
            var uriError = AuthenticationTools.GenerateAuthenticationUriError(error.State, error, HttpContext.Current, AuthenticationTools.GetFullApplicationUrl(HttpContext.Current), idAssertion);
            if (!string.IsNullOrEmpty(domainAndUsername))
            {
                // Values are appended as given, without URL encoding, after whatever query
                // GenerateAuthenticationUriError produced.
                uriError = $"{uriError}&domainAndUsername={domainAndUsername}";
            }
            if (!string.IsNullOrEmpty(postLogoutRedirectUri))
            {
                uriError = $"{uriError}&post_logout_redirect_uri={postLogoutRedirectUri}";
            }
            // System.Uri needs an absolute URI here; a malformed result throws UriFormatException.
            httpResponse.Headers.Location = new System.Uri(uriError);
            return httpResponse;
        }

        public HttpResponseMessage SendErrorResponse(HttpResponseMessage httpResponse, AuthenticationResponse authResponse, string domainAndUsername, string postLogoutRedirectUri, string idAssertion, HttpRequestMessage request)
        {
            var error = new AuthErrorResponse();
            error.Name = authResponse.Error;
            error.ErrorDescription = authResponse.Message;
            error.HttpStatusCode = authResponse.HttpStatusCode;
            error.State = authResponse.ErrorState;
            return GetErrorResponse(httpResponse, error, domainAndUsername, postLogoutRedirectUri, idAssertion, request);
        }

        public HttpResponseMessage SendErrorResponse(HttpResponseMessage httpResponse, OAuth2ProviderResponse authResponse, string domainAndUsername, string postLogoutRedirectUri, string idAssertion, HttpRequestMessage request)
        {
            var error = new AuthErrorResponse();
            error.Name = authResponse.Error;
            error.ErrorDescription = authResponse.Message;
            // The provider reports a numeric status, cast here to the enum, and the error state
            // comes from InternalState instead of ErrorState.
            error.HttpStatusCode = (HttpStatusCode)authResponse.HttpStatusCode;
            error.State = authResponse.InternalState;
            return GetErrorResponse(httpResponse, error, domainAndUsername, postLogoutRedirectUri, idAssertion, request);
        }

        private OAuth2ProviderResponse OAuth2AuthenticateWithSamlToken(string internalState, HttpContext httpContext)
        {
            var credentials = new CredentialsFromClientOAuth2();
            credentials.Domain = string.Empty;
            credentials.UserName = string.Empty;
            credentials.Password = string.Empty;
            credentials.AccessToken = string.Empty;
            // Relies on the state carrying the prefix, as IsAnOAuth2AuthenticationCall checks; a
            // null state or one shorter than the prefix throws.
            credentials.OAuth2InternalState = ExtractOriginalState(internalState);
            credentials.LoginOption = Authentication.Model.LoginOptions.AlwaysAsk;
            return _identityProviderService.OAuth2Authenticate(credentials, HttpContext.Current);
        }

        #region Private Methods

        /// <summary>
        /// Redirects to the OAuth2 client callback.
        /// </summary>
        /// <param name="httpResponse">The response.</param>
        /// <param name="oauth2Response">The oauth2 response.</param>
        /// <param name="request">The request.</param>
        private HttpResponseMessage RedirectToOAuth2ClientCallback(HttpResponseMessage httpResponse, OAuth2ProviderResponse oauth2Response, HttpRequestMessage request)
        {
            var uriError = oauth2Response.CallbackUri;

            if (CallbackUriStrategy.MobileTitleBarBrowser.Key.Equals(oauth2Response.CallbackUriStrategy,
                System.StringComparison.InvariantCultureIgnoreCase))
            {
                // The mobile title-bar strategy receives only the internal state, appended
                // unencoded, and no authorization code.
                uriError = $"{uriError}?oAuth2InternalState={oauth2Response.InternalState}";
            }
            else
            {
                // State is URL-encoded but code is not; for callback cb the result is
                // cb?code=X&state=Y, so CallbackUri should carry no query of its own.
                uriError = $"{uriError}?code={oauth2Response.Code}&state={HttpUtility.UrlEncode(oauth2Response.State)}";
            }

            httpResponse.Headers.Location = new System.Uri(uriError);
            return httpResponse;
        }

        private string ExtractOriginalState(string rawState)
        {
            // Removes exactly the prefix length from the front without confirming the prefix is
            // present.
            return rawState.Substring(OAuth2Constants.PREFIX_STATE_SERVER.Length);
        }
        #endregion
    }
}
