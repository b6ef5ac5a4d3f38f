using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
    /// <summary>
    /// Represents an authentication exception (check SSO)
    /// </summary>
    [Serializable()]
    public class GenericAuthenticationException : UserAuthenticationException
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="sDomain">The user domain</param>
        /// <param name="sUsername">The user name</param>
        /// <param name="message">The user friendly error messagge</param>
        public GenericAuthenticationException(string sDomain, string sUsername, ref string message)
            : base(ENumberError.e121, sDomain, sUsername, "Authentication Failed")
        {

            // Uses error e121 with the same generic text as an invalid credential, so the user
            // sees no detail about why sign-in failed.
            message = "Authentication Failed";
            // Overrides the base prefix; the deserialization constructor repeats it.
            Prefix = EPrefix.Defs;
        }

        /// <summary>
        /// Create a new Error
        /// </summary>
        /// <param name="info">Serialized data</param>
        /// <param name="context">Context data</param>
        protected GenericAuthenticationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.Defs;
        }
    }
}
