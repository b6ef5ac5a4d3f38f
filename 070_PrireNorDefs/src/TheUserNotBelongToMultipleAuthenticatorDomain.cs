using System;
using System.Runtime.Serialization;
namespace PrireNor.Defs
{
    /// <summary>
    /// Represent an exeption to the domain mismatch error
    /// between a user and the multiple authenticator
    /// </summary>
    [Serializable()]
    public class TheUserNotBelongToMultipleAuthenticatorDomain : UserAuthenticationException
    {

        /// <summary>
        /// TheUserNotBelongToMultipleAuthenticatorDomain
        /// </summary>
        /// <param name="domainMultipleAuthenticator"></param>
        /// <param name="domainUser"></param>
        /// <param name="username"></param>
        /// <param name="message"></param>
        public TheUserNotBelongToMultipleAuthenticatorDomain(string domainMultipleAuthenticator, string domainUser, string username, ref string message)
            : base(ENumberError.e11501, domainUser, username, "Domain \"" + domainMultipleAuthenticator + "\" was used in Multiple Authenticator but authenticated user \"" + username + "\" has domain \"" + domainUser + "\" in table WFUSER. The user must have the same domain as the Multiple Authenticator used in the domain selector.", username)
        {
            // The message carries both domains so an administrator can compare the domain picked
            // in the selector with the user's domain in the WFUSER table; it repeats the base text
            // word for word.
            message = "Domain \"" + domainMultipleAuthenticator + "\" was used in Multiple Authenticator but authenticated user \"" + username + "\" has domain \"" + domainUser + "\" in table WFUSER. The user must have the same domain as the Multiple Authenticator used in the domain selector.";
            // The username is also passed as the base detail argument, so the base sees it twice.
            Prefix = EPrefix.Defs;
        }

        /// <summary>
        /// Create a new Error setialized
        /// </summary>
        /// <param name="info">Setialized data</param>
        /// <param name="context">Context</param>
        protected TheUserNotBelongToMultipleAuthenticatorDomain(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Deserialization skips the public constructor, so the prefix is set again here.
            Prefix = EPrefix.Defs;
        }
    }
}
