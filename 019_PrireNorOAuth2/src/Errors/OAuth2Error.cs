using PrireNor.Defs.Authentication;
using System.Net;

namespace PrireNor.OAuth2.Errors
{

    #region RFC 6749
    /*
    Error Code	Error Description
    invalid_request

    The request is missing a required parameter, includes an invalid parameter value, includes a parameter more than once, or is otherwise malformed.
    invalid_client

    Client authentication failed (e.g., unknown client, no client authentication included, or unsupported authentication method).  The authorization server MAY return an HTTP 401 (Unauthorized) status code to indicate which HTTP authentication schemes are supported.  If the client attempted to authenticate via the “Authorization” request header field, the authorization server MUST respond with an HTTP 401 (Unauthorized) status code, and include the “WWW-Authenticate” response header field matching the authentication scheme used by the client.
    invalid_grant

    The provided authorization grant (e.g., authorization code, resource owner credentials) or refresh token is invalid, expired, revoked, does not match the redirection URI used in the authorization request, or was issued to another client.
    unauthorized_client

    The authenticated client is not authorized to use this authorization grant type.
    unsupported_grant_type

    The authorization grant type is not supported by the authorization server.
    invalid_scope

    The requested scope is invalid, unknown, malformed, or exceeds the scope granted by the resource owner.

    */
    #endregion
    #region RFC 6750
    /*
    invalid_request

        The request is missing a required parameter, includes an unsupported parameter or parameter value, repeats the same parameter, uses more than one method for including an access token, or is otherwise malformed.  The resource server SHOULD respond with the HTTP 400 (Bad Request) status code.

    invalid_token

        The access token provided is expired, revoked, malformed, or invalid for other reasons.  The resource SHOULD respond with the HTTP 401 (Unauthorized) status code.  The client MAY request a new access token and retry the protected resource request.

    insufficient_scope

        The request requires higher privileges than provided by the access token.  The resource server SHOULD respond with the HTTP 403 (Forbidden) status code and MAY include the "scope" attribute with the scope necessary to access the protected resource.

    */
    #endregion

    public static class OAuth2Error
    {
        /// <summary>
        /// An OAuth2 error code and its text; equality compares only Key.
        /// </summary>
        public class Error
        {
            private string _key;
            private string _tag;
            public Error(string value, string tag)
            {
                _key = value;
                _tag = tag;
            }

            public string Key
            {
                get { return _key; }
            }

            public string Text
            {
                get { return _tag; }
            }

            /// <summary>
            /// Equals is overridden without GetHashCode, so two equal errors may hash differently
            /// in dictionaries or sets.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                Error oAuth2Error = obj as Error;
                if (oAuth2Error == null) return false;
                else return Key.Equals(oAuth2Error.Key);
            }
        }

        public readonly static Error OneOrMoreParametersAreRequired = new Error("OAuth2-001", "One or more parameters are required");
        public readonly static Error RedirectUriIsMalformed = new Error("OAuth2-002", "Redirect Uri is malformed");
        public readonly static Error RedirectUriStrategyIsWrong = new Error("OAuth2-003", "Redirect Uri Strategy (redirect_uri_strategy) is wrong");
    }

    /// <summary>
    /// Each property returns a new instance so callers can modify one response without affecting
    /// others.
    /// </summary>
    public class OAuth2ErrorResponse : IOAuth2ErrorResponse
    {
        /// <summary>
        /// Used for generic malformed requests; several other errors reuse the name
        /// "invalid_request" with more specific descriptions and the same 400 status.
        /// </summary>
        public AuthErrorResponse InvalidRequest
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "invalid_request",
                    ErrorDescription = "The request is missing a required parameter, includes an unsupported parameter value or unknown than grant type, repeats a parameter, includes multiple credentials, utilizes more than one mechanism for authenticating the client, or is otherwise malformed",
                    HttpStatusCode = HttpStatusCode.BadRequest
                };
            }
        }

        public AuthErrorResponse HttpsRequired
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "invalid_request",
                    ErrorDescription = "The request requires HTTPS",
                    HttpStatusCode = HttpStatusCode.BadRequest
                };
            }
        }

        /// <summary>
        /// 401 as RFC 6749 allows for failed client authentication; when the client used the
        /// Authorization header, the standard also requires a WWW-Authenticate header, which is not
        /// set here.
        /// </summary>
        public AuthErrorResponse InvalidClient
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "invalid_client",
                    ErrorDescription = "Client authentication failed, e.g. unknown client, no client authentication included, or unsupported authentication method.",
                    HttpStatusCode = HttpStatusCode.Unauthorized
                };
            }
        }

        public AuthErrorResponse InvalidRedirectUri
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "invalid_request",
                    ErrorDescription = "The redirect_uri format is invalid. Example: https://mydomain.com/path",
                    HttpStatusCode = HttpStatusCode.BadRequest
                };
            }
        }

        public AuthErrorResponse InvalidState
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "invalid_request",
                    ErrorDescription = "The state is invalid.",
                    HttpStatusCode = HttpStatusCode.BadRequest
                };
            }
        }

        public AuthErrorResponse InvalidNonce
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "invalid_request",
                    ErrorDescription = "The OpenId Connect nonce is invalid.",
                    HttpStatusCode = HttpStatusCode.BadRequest
                };
            }
        }

        /// <summary>
        /// Returns 401 here although RFC 6749 reports token endpoint errors with 400.
        /// </summary>
        public AuthErrorResponse InvalidGrant
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "invalid_grant",
                    ErrorDescription = "The provided authorization grant or refresh token is invalid, expired, revoked, does not match the redirection URI used in the authorization request, or was issued to another client.",
                    HttpStatusCode = HttpStatusCode.Unauthorized
                };
            }
        }

        public AuthErrorResponse UnauthorizedClient
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "unauthorized_client",
                    ErrorDescription = "The authenticated client is not authorized to use this authorization grant type or code.",
                    HttpStatusCode = HttpStatusCode.Unauthorized
                };
            }
        }

        public AuthErrorResponse UnsupportedGrantType
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "unsupported_grant_type",
                    ErrorDescription = "The authorization grant type is not supported by the authorization server.",
                    HttpStatusCode = HttpStatusCode.BadRequest
                };
            }
        }

        /// <summary>
        /// Returns 401, unlike UnsupportedGrantType and InvalidRequest, which return 400.
        /// </summary>
        public AuthErrorResponse InvalidScope
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "invalid_scope",
                    ErrorDescription = "The requested scope is invalid, unknown, malformed, or exceeds the scope granted by the resource owner.",
                    HttpStatusCode = HttpStatusCode.Unauthorized
                };
            }
        }

        public AuthErrorResponse InvalidToken
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "invalid_token",
                    ErrorDescription = "The access token provided is expired, revoked, malformed, or invalid for other reasons.",
                    HttpStatusCode = HttpStatusCode.Unauthorized
                };
            }
        }

        /// <summary>
        /// 403 as RFC 6750 recommends for a token that lacks the required privileges.
        /// </summary>
        public AuthErrorResponse InsufficientScope
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "insufficient_scope",
                    ErrorDescription = "he request requires higher privileges than provided by the access token.",
                    HttpStatusCode = HttpStatusCode.Forbidden
                };
            }
        }

        /// <summary>
        /// Also covers wrong client_id, client_secret or redirect_uri, all answered with 401.
        /// </summary>
        public AuthErrorResponse AccessDenied
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "access_denied",
                    ErrorDescription = "The resource owner or authorization server denied the request. The client_id, client_secret or redirect_uri are wrong or do not match",
                    HttpStatusCode = HttpStatusCode.Unauthorized
                };
            }
        }

        public AuthErrorResponse UnsupportedResponseType
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "unsupported_response_type",
                    ErrorDescription = "The authorization server does not support obtaining an authorization code using this method.",
                    HttpStatusCode = HttpStatusCode.BadRequest
                };
            }
        }

        public AuthErrorResponse ServerError
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "server_error",
                    ErrorDescription = "The authorization server encountered an unexpected condition that prevented it from fulfilling the request.",
                    HttpStatusCode = HttpStatusCode.InternalServerError
                };
            }
        }

        public AuthErrorResponse TemporarilyUnavailable
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "temporarily_unavailable",
                    ErrorDescription = "The authorization server is currently unable to handle the request due to a temporary overloading or maintenance of the server.",
                    HttpStatusCode = HttpStatusCode.ServiceUnavailable
                };
            }
        }

        public AuthErrorResponse UserDisabled
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "user_disabled",
                    ErrorDescription = "The user is not enabled in Prirenor",
                    HttpStatusCode = HttpStatusCode.Unauthorized
                };
            }
        }

        public AuthErrorResponse UserNotFound(string domain, string username)
        {
            domain = domain ?? "unknown";
            username = username ?? "unknown";
            return new AuthErrorResponse()
            {
                Name = "user_not_found",
                ErrorDescription = "The user " + domain + "\\" + username + " is not found in Prirenor",
                HttpStatusCode = HttpStatusCode.Unauthorized
            };
        }

        /// <summary>
        /// Same text as UserNotFound but with status 404, for callers that report a missing
        /// resource rather than an authentication failure.
        /// </summary>
        public AuthErrorResponse UserNotFound404(string domain, string username)
        {
            domain = domain ?? "unknown";
            username = username ?? "unknown";
            return new AuthErrorResponse()
            {
                Name = "user_not_found",
                ErrorDescription = "The user " + domain + "\\" + username + " is not found in Prirenor",
                HttpStatusCode = HttpStatusCode.NotFound
            };
        }

        /// <summary>
        /// Raised when the directory response lacks the upn, email and unique_name claims.
        /// </summary>
        public AuthErrorResponse UpnNotFound
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "invalid_configuration",
                    ErrorDescription = "The Active Directory did not send a user -upn-, -email- or -unique_name-",
                    HttpStatusCode = HttpStatusCode.BadRequest
                };
            }
        }

        /// <summary>
        /// The status is 401 Unauthorized, as for the other errors about the user signing in.
        /// </summary>
        public AuthErrorResponse EmailDuplicate
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "invalid_user",
                    ErrorDescription = "The email account is assigned to more than one user",
                    HttpStatusCode = HttpStatusCode.Unauthorized
                };
            }
        }

        public AuthErrorResponse HttpBasicUnauthorized
        {
            get
            {
                return new AuthErrorResponse()
                {
                    Name = "http_basic_authentication_error",
                    ErrorDescription = "Unauthorized user",
                    HttpStatusCode = HttpStatusCode.Unauthorized
                };
            }
        }
    }

}
