/*
 * Defines a mutable record for one failed authentication, and a static set of string codes, types
 * and messages that describe common authentication failures.
 */
using System;

namespace PrireNor.Defs.Authentication
{
    public class AuthenticationError
    {
        /// <summary>
        /// The error code every new AuthenticationError starts with until a caller sets another.
        /// </summary>
        private const int DEFAULT_AUTHENTICATION_ERROR_CODE = 121;
		
		public string Error { get; set; }
        public string Message { get; set; }
        public string Domain { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// DomainAndUsername is stored on its own and is not built from Domain and Username, so
        /// setting those two does not change it.
        /// </summary>
        public string DomainAndUsername { get; set; }
        public int ErrorCode { get; set; }
        public BaseApplicationException ApplicationException { get; set; }

        /// <summary>
        /// Every string starts as empty rather than null, so callers can read or concatenate them
        /// without null checks.
        /// </summary>
        public AuthenticationError()
        {
            this.Error = "";
            this.Message = "";
            this.Domain = "";
            this.Username = "";
            this.DomainAndUsername = "";
            this.ErrorCode = DEFAULT_AUTHENTICATION_ERROR_CODE;
        }
    }

    /// <summary>
    /// Most entries come in Code, Type and Message triples per failure kind; the last two stand
    /// alone. They are static readonly fields rather than constants.
    /// </summary>
    public class AuthenticationErrors
    {
        public static readonly string AuthenticationGenericCode = "AUTHENTICATION_ERROR";
        public static readonly string AuthenticationGenericType = "AuthenticationException";
        public static readonly string AuthenticationGenericMessage = "The user is not authenticated";

        public static readonly string AuthenticationUserNotFoundCode = "AUTHENTICATION_USER_NOT_FOUND";
        public static readonly string AuthenticationUserNotFoundType = "UserNotFound";
        public static readonly string AuthenticationUserNotFoundMessage = "User not found in Prirenor.";

        public static readonly string AuthenticationUserNotEnabledCode = "USER_NOT_ENABLED";
        public static readonly string AuthenticationUserNotEnabledType = "UserNotEnabled";
        public static readonly string AuthenticationUserNotEnabledMessage = "User not enabled";
        
        public static readonly string AuthenticationEmailDuplicateExceptionMessage = "EmailDuplicateError";
        public static readonly string AuthenticationFederateHTTPHeadersHaveBeenSent = "AuthenticationFederateHTTPHeadersHaveBeenSent";
    }
}
