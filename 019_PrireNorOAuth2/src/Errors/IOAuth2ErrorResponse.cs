using PrireNor.Defs.Authentication;

namespace PrireNor.OAuth2.Errors
{
    /// <summary>
    /// Interface to implement different ways to localize error response
    /// </summary>
    public interface IOAuth2ErrorResponse
    {
        /// <summary>
        /// Get the default error response for error InvalidRequest
        /// </summary>
        AuthErrorResponse InvalidRequest { get; }

        /// <summary>
        /// Get the default error response for error InvalidClient
        /// </summary> 
        AuthErrorResponse InvalidClient { get; }

        /// <summary>
        /// Get the default error response for error InvalidGrant
        /// </summary>
        AuthErrorResponse InvalidGrant { get; }

        /// <summary>
        /// Get the default error response for error UnauthorizedClient
        /// </summary> 
        AuthErrorResponse UnauthorizedClient { get; }

        /// <summary>
        /// Get the default error response for error UnsupportedGrantType
        /// </summary>
        AuthErrorResponse UnsupportedGrantType { get; }

        /// <summary> 
        /// Get the default error response for error InvalidScope
        /// </summary>
        AuthErrorResponse InvalidScope { get; }

        /// <summary>
        /// Get the default error response for error InvalidToken
        /// </summary>
        AuthErrorResponse InvalidToken { get; }

        /// <summary>
        /// Get the default error response for error InsufficientScope
        /// </summary>
        AuthErrorResponse InsufficientScope { get; }

        /// <summary>
        /// Get the default error response for error AccessDenied
        /// </summary>
        AuthErrorResponse AccessDenied { get; }

        /// <summary> 
        /// Get the default error response for error UnsupportedResponseType
        /// </summary>
        AuthErrorResponse UnsupportedResponseType { get; }

        /// <summary>
        /// Get the default error response for error ServerError
        /// </summary> 
        AuthErrorResponse ServerError { get; }

        /// <summary>
        /// Get the default error response for error TemporarilyUnavailable
        /// </summary>
        AuthErrorResponse TemporarilyUnavailable { get; }

        /// <summary>
        /// Get the default error response for error HttpsRequired
        /// </summary>
        AuthErrorResponse HttpsRequired { get; }

        /// <summary>
        /// Get the default error response for error InvalidRedirectUri
        /// </summary>
        AuthErrorResponse InvalidRedirectUri { get; }

        /// <summary>
        /// Get the default error response for error InvalidState
        /// </summary>
        AuthErrorResponse InvalidState { get; }

        /// <summary>
        /// Get the default error response for error InvalidNonce
        /// </summary>
        AuthErrorResponse InvalidNonce { get; }

        /// <summary>
        /// Get the default error response for error UserDisabed
        /// </summary>
        AuthErrorResponse UserDisabled { get; }

        /// <summary>
        /// Get the error requested for the Domain or Username
        /// </summary>                
        /// <param name="domain">Name of domain message argument</param>
        /// <param name="username">Username message argument</param>        
        /// <returns>Localized error for the locale</returns>
        AuthErrorResponse UserNotFound(string domain, string username);

        /// <summary>
        /// Get the error requested for the HTTP 404 status code
        /// </summary>
        /// <param name="domain">Name of domain message argument</param>
        /// <param name="username">Username message argument</param>
        /// <returns>Localized error for the locale</returns>
        AuthErrorResponse UserNotFound404(string domain, string username);
        
        /// <summary>
        /// Get the error requested UserNotFoundByUPN error
        /// </summary>
        /// <returns>Localized error for the locale</returns>
        AuthErrorResponse UpnNotFound { get; }

        /// <summary>
        /// Get the error requested EmailDuplicate error
        /// </summary>
        /// <returns>Localized error for the locale</returns>
        AuthErrorResponse EmailDuplicate { get; }

        /// <summary>
        /// Get the error for HTTP Basic authorization Unauthorized case
        /// </summary>
        AuthErrorResponse HttpBasicUnauthorized { get; }

    }
}
