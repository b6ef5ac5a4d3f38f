/*
 * Defines a family of exceptions that each carry an OAuth2 error response as well as a message.
 * Each concrete subclass returns one of two kinds of response. Most return a fixed member of one
 * shared OAuth2ErrorResponse instance. The user-not-found and generic exceptions instead return a
 * response built from, or stored at, construction. Parameterless and inner-exception-only
 * constructors take their Message from that response's ErrorDescription, while the string
 * constructors let the caller set Message freely. GetOAuth2ErrorResponse does not depend on which
 * message was chosen.
 */
using System;
using PrireNor.Defs.Authentication;
using PrireNor.OAuth2.Errors;
using PrireNor.OAuth2.Model;

namespace PrireNor.OAuth2.Exceptions
{
    /// <summary>
    /// Exceptions Management
    /// </summary>
    public abstract class OAuth2Exception : Exception
    {
        /// <summary>
        /// Created once when the class is first used and read by every subclass, both in
        /// constructor initialisers that need an ErrorDescription for the base message and in
        /// GetOAuth2ErrorResponse; as a static readonly field it is ready before any of those
        /// constructors run.
        /// </summary>
        protected static readonly OAuth2ErrorResponse _errors = new OAuth2ErrorResponse();

        public OAuth2Exception() : base() { }
        public OAuth2Exception(string message) : base(message) { }
        public OAuth2Exception(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Lets code holding only an OAuth2Exception obtain the matching error response without
        /// testing the concrete type.
        /// </summary>
        public abstract AuthErrorResponse GetOAuth2ErrorResponse();
    }
    /// <summary>
    /// A call was made that requires the use of TLS (HTTPS).
    /// </summary>
    public class OAuth2HttpsRequiredException : OAuth2Exception
    {
        /// <summary>
        /// Message equals the HttpsRequired ErrorDescription here, so Message and the returned
        /// response agree; with the string constructors below they can differ.
        /// </summary>
        public OAuth2HttpsRequiredException() : base(_errors.HttpsRequired.ErrorDescription) { }
        public OAuth2HttpsRequiredException(string message) : base(message) { }
        public OAuth2HttpsRequiredException(string message, Exception innerException) : base(message, innerException) { }
        public OAuth2HttpsRequiredException(Exception innerException) : base(_errors.HttpsRequired.ErrorDescription, innerException) { }
        public override AuthErrorResponse GetOAuth2ErrorResponse()
        {
            return _errors.HttpsRequired;
        }
    }
    /// <summary>
    /// The user was not found.
    /// </summary>
    public class OAuth2UserNotFoundException : OAuth2Exception
    {
        /// <summary>
        /// Hold the values with null replaced by "unknown"; GetOAuth2ErrorResponse rebuilds the
        /// response from them.
        /// </summary>
        private string _domain;
        private string _username;
        /// <summary>
        /// The base message is built from the raw arguments, because a constructor initialiser runs
        /// before the body that substitutes "unknown"; a null domain therefore reaches UserNotFound
        /// as null here but as "unknown" later.
        /// </summary>
        public OAuth2UserNotFoundException(string domain, string username) : base(_errors.UserNotFound(domain, username).ErrorDescription)
        {
            _domain = domain ?? "unknown";
            _username = username ?? "unknown";
        }
        public OAuth2UserNotFoundException(string domain, string username, string message, Exception innerException) : base(message, innerException)
        {
            _domain = domain ?? "unknown";
            _username = username ?? "unknown";
        }
        public OAuth2UserNotFoundException(string domain, string username, string message) : base(message)
        {
            _domain = domain ?? "unknown";
            _username = username ?? "unknown";
        }
        public OAuth2UserNotFoundException(string domain, string username, Exception innerException) : base(_errors.UserNotFound(domain, username).ErrorDescription, innerException)
        {
            _domain = domain ?? "unknown";
            _username = username ?? "unknown";
        }
        /// <summary>
        /// Rebuilds the response on each call from the stored fields, e.g. a null domain and
        /// username "user1" give UserNotFound("unknown", "user1").
        /// </summary>
        public override AuthErrorResponse GetOAuth2ErrorResponse()
        {
            return _errors.UserNotFound(_domain, _username);
        }
    }
    /// <summary>
    /// Generic exception.
    /// </summary>
    public class OAuth2GenericException : OAuth2Exception
    {
        /// <summary>
        /// Whatever response the caller passed, null included, is stored unchanged and handed back
        /// by GetOAuth2ErrorResponse; this class has no fixed response of its own.
        /// </summary>
        private AuthErrorResponse _errorResponse;
        /// <summary>
        /// base() leaves Message as the default text Exception supplies when none is given.
        /// </summary>
        public OAuth2GenericException(AuthErrorResponse errorResponse) : base() {
            _errorResponse = errorResponse;
        }
        public OAuth2GenericException(string message, AuthErrorResponse errorResponse) : base(message) {
            _errorResponse = errorResponse;
        }
        public OAuth2GenericException(string message, Exception innerException, AuthErrorResponse errorResponse) : base(message, innerException) {
            _errorResponse = errorResponse;
        }
        public OAuth2GenericException(Exception innerException, AuthErrorResponse errorResponse) : base(_errors.HttpsRequired.ErrorDescription, innerException) {
            _errorResponse = errorResponse;
        }
        public override AuthErrorResponse GetOAuth2ErrorResponse()
        {
            return _errorResponse;
        }
    }
    /// <summary>
    /// OAuth2 Server error.
    /// </summary>
    public class OAuth2ServerErrorException : OAuth2Exception
    {
        /// <summary>
        /// This class offers no custom-message constructor, so its Message is always the
        /// ServerError ErrorDescription.
        /// </summary>
        public OAuth2ServerErrorException() : base(_errors.ServerError.ErrorDescription) { }
        public OAuth2ServerErrorException(Exception innerException) : base(_errors.ServerError.ErrorDescription, innerException) { }
        public override AuthErrorResponse GetOAuth2ErrorResponse()
        {
            return _errors.ServerError;
        }
    }
    /// <summary>
    /// The user is disabled.
    /// </summary>
    public class OAuth2UserDisabledException : OAuth2Exception
    {
        public OAuth2UserDisabledException() : base(_errors.UserDisabled.ErrorDescription) { }
        public OAuth2UserDisabledException(string message, Exception innerException) : base(message, innerException) { }
        public OAuth2UserDisabledException(string message) : base(message) { }
        public OAuth2UserDisabledException(Exception innerException) : base(_errors.UserDisabled.ErrorDescription, innerException) { }
        public override AuthErrorResponse GetOAuth2ErrorResponse()
        {
            return _errors.UserDisabled;
        }
    }
    /// <summary>
    /// Invalid token.
    /// </summary>
    public class OAuth2InvalidTokenException : OAuth2Exception
    {
        /// <summary>
        /// As with the other fixed-response exceptions, the string constructors change only
        /// Message; GetOAuth2ErrorResponse still returns InvalidToken.
        /// </summary>
        public OAuth2InvalidTokenException() : base(_errors.InvalidToken.ErrorDescription) { }
        public OAuth2InvalidTokenException(string message, Exception innerException) : base(message, innerException) { }
        public OAuth2InvalidTokenException(string message) : base(message) { }
        public OAuth2InvalidTokenException(Exception innerException) : base(_errors.InvalidToken.ErrorDescription, innerException) { }
        public override AuthErrorResponse GetOAuth2ErrorResponse()
        {
            return _errors.InvalidToken;
        }
    }
    /// <summary>
    /// Invalid Nonce at Id Token.
    /// </summary>
    public class OAuth2NonceInvalidException : OAuth2Exception
    {
        public OAuth2NonceInvalidException() : base(_errors.InvalidNonce.ErrorDescription) { }
        public OAuth2NonceInvalidException(string message) : base(message) { }
        public OAuth2NonceInvalidException(string message, Exception innerException) : base(message, innerException) { }
        public OAuth2NonceInvalidException(Exception innerException) : base(_errors.InvalidNonce.ErrorDescription, innerException) { }
        public override AuthErrorResponse GetOAuth2ErrorResponse()
        {
            return _errors.InvalidNonce;
        }
    }
    /// <summary>
    /// Upn claim not found in the token.
    /// </summary>
    public class OAuth2UpnNotFoundException : OAuth2Exception
    {
        public OAuth2UpnNotFoundException() : base(_errors.UpnNotFound.ErrorDescription) { }
        public OAuth2UpnNotFoundException(string message) : base(message) { }
        public OAuth2UpnNotFoundException(string message, Exception innerException) : base(message, innerException) { }
        public OAuth2UpnNotFoundException(Exception innerException) : base(_errors.UpnNotFound.ErrorDescription, innerException) { }
        public override AuthErrorResponse GetOAuth2ErrorResponse()
        {
            return _errors.UpnNotFound;
        }
    }
    /// <summary>
    /// Invalid state.
    /// </summary>
    public class OAuth2StateInvalidException : OAuth2Exception
    {
        public OAuth2StateInvalidException() : base(_errors.InvalidState.ErrorDescription) { }
        public OAuth2StateInvalidException(string message) : base(message) { }
        public OAuth2StateInvalidException(string message, Exception innerException) : base(message, innerException) { }
        public OAuth2StateInvalidException(Exception innerException) : base(_errors.InvalidState.ErrorDescription, innerException) { }
        public override AuthErrorResponse GetOAuth2ErrorResponse()
        {
            return _errors.InvalidState;
        }
    }

    /// <summary>
    /// Invalid scope.
    /// </summary>
    public class OAuth2InvalidScopeException : OAuth2Exception
    {
        public OAuth2InvalidScopeException() : base(_errors.InvalidScope.ErrorDescription) { }
        public OAuth2InvalidScopeException(string message, Exception innerException) : base(message, innerException) { }
        public OAuth2InvalidScopeException(string message) : base(message) { }
        public OAuth2InvalidScopeException(Exception innerException) : base(_errors.InvalidScope.ErrorDescription, innerException) { }
        public override AuthErrorResponse GetOAuth2ErrorResponse()
        {
            return _errors.InvalidScope;
        }
    }
}
