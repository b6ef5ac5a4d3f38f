/*
 * Holds string constants for authentication failures, grouped as code, type and message triples
 * for a generic failure, an unknown user and a disabled user, plus two standalone values.
 */
namespace PrireNor.Authentication.Util
{
    public class AuthenticationErrors
    {
        /// <summary>
        /// These are static readonly rather than const, so callers read the values at run time
        /// instead of compiling in copies.
        /// </summary>
        public static readonly string AuthenticationGenericCode = "AUTHENTICATION_ERROR";
        public static readonly string AuthenticationGenericType = "AuthenticationException";
        public static readonly string AuthenticationGenericMessage = "The user is not authenticated";

                public static readonly string AuthenticationUserNotFoundCode = "AUTHENTICATION_USER_NOT_FOUND";
        public static readonly string AuthenticationUserNotFoundType = "UserNotFound";
        public static readonly string AuthenticationUserNotFoundMessage = "User not found in Prirenor.";

        public static readonly string AuthenticationUserNotEnabledCode = "USER_NOT_ENABLED";
        public static readonly string AuthenticationUserNotEnabledType = "UserNotEnabled";
        public static readonly string AuthenticationUserNotEnabledMessage = "User not enabled";


        /// <summary>
        /// Unlike the groups above, this message has no matching code or type field.
        /// </summary>
        public static readonly string AuthenticationEmailDuplicateExceptionMessage = "EmailDuplicateError";

        /// <summary>
        /// The value is the same text as the field name.
        /// </summary>
        public static readonly string AuthenticationFederateHTTPHeadersHaveBeenSent = "AuthenticationFederateHTTPHeadersHaveBeenSent";
        
    }
}
