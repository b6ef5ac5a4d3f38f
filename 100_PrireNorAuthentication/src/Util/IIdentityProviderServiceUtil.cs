using PrireNor.Defs.Authentication;
using System.Net.Http;
using System.Web;

namespace PrireNor.Authentication.Util
{
    /// <summary>
    /// Helpers for OAuth2 and bridge requests that come back to the identity provider, and for
    /// sending error replies.
    /// </summary>
    public interface IIdentityProviderServiceUtil
    {
        /// <summary>
        /// Determines whether [is an o authentication call] [the specified state].
        /// </summary>
        bool IsAnOAuth2AuthenticationCall(string state);

        /// <summary>
        /// Determines whether [is a bridge request] [the specified state].
        /// </summary>
        bool IsAnBridgeRequest(string rawState);

        /// <summary>
        /// Initiates the logon procedure to the identity provider
        /// </summary>
        HttpResponseMessage OAuth2AuthenticationFlow(HttpResponseMessage httpResponse, string relayState, HttpRequestMessage request);

        /// <summary>
        /// Gets the response in error case.
        /// </summary>
        HttpResponseMessage GetErrorResponse(HttpResponseMessage httpResponse, AuthErrorResponse error, string domainAndUsername,
                                             string postLogoutRedirectUri, string idAssertion, HttpRequestMessage request);

        /// <summary>
        /// Error reply built from an authentication response; the overload below takes an OAuth2
        /// provider response.
        /// </summary>
        HttpResponseMessage SendErrorResponse(HttpResponseMessage httpResponse,
                                              AuthenticationResponse authResponse,
                                              string domainAndUsername,
                                              string postLogoutRedirectUri,
                                              string idAssertion,
                                              HttpRequestMessage request);

        HttpResponseMessage SendErrorResponse(HttpResponseMessage httpResponse,
                                              OAuth2ProviderResponse authResponse,
                                              string domainAndUsername,
                                              string postLogoutRedirectUri,
                                              string idAssertion,
                                              HttpRequestMessage request);
    }
}
