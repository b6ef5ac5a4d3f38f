/*
 * Fallback MFA limits; TIME_AFTER_MAX_ATTEMPS is the lockout length in minutes when configuration
 * gives none.
 */
namespace PrireNor.Authentication.Authenticator.MFA.Model
{
    public class MFADefaultConstants
    {
        public static readonly int ATTEMPTS = 10;
        public static readonly int CODE_VALIDITY_TIME_IN_MINUTES = 180;
        public static readonly int TIME_AFTER_MAX_ATTEMPS = 10;
    }
}
