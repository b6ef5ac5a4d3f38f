namespace Prirenor.Authentication.WsFed.Fw461.Models
{
    /// <summary>
    /// Fault codes of <see cref="Message"/>, in the form the authentication provider compares them.
    /// </summary>
    public static class WsFedFaultCodes
    {
        private const string Prefix = "WSFederateAuthenticatorProvider->WsFed:";

        public const string GenericError = Prefix + "GenericError";
        public const string MetadataLocationNotFoundError = Prefix + "MetadataLocationNotFoundError";
        public const string MessageNotFound = Prefix + "MessageNotFound";
        public const string WResultNull = Prefix + "WResultNull";
        public const string TokenNull = Prefix + "TokenNull";
        public const string PrincipalNull = Prefix + "PrincipalNull";
    }
}
