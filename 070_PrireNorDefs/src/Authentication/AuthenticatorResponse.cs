using Prirenor.Metadata.Security.Authentication.Multiple;

namespace PrireNor.Defs.Authentication
{
    public class AuthenticatorResponse
    {
        public bool Authenticate { get; set; }
        public string AssertionId { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// This attribute represents whether the authentication step was successfully completed.
        /// </summary>
        public bool CredentialsSuccess { get; set; }
        /// <summary>
        /// This attribute represents whether the authenticator for which validation requires MFA
        /// </summary>
        public bool IsMultiFactorAuthenticationEnabled { get; set; }
        public MFAParameters MFAParameters { get; set; }
        /// <summary>
        /// Derived from ErrorMessage alone: an empty message means no error, whatever
        /// CredentialsSuccess says.
        /// </summary>
        public bool HasError {
            get
            {
                return !string.IsNullOrEmpty(this.ErrorMessage);
            }
        }
        public string ErrorMessage { get; set; }
    }
}
