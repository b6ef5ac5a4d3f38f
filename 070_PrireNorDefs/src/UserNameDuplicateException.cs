using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
    /// <summary>
    /// Represent an exeption to the duplicate user name error,
    /// on a user object
    /// </summary>
    [Serializable()]
    public class UserNameDuplicateException : UserAuthenticationException
    {
        /// <summary>
        /// Despite the name, the single-argument constructor stores the user name here, and the
        /// four-argument one stores the email.
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="username">The user name</param>
        /// <param name="message">The user friendly error messagge</param>
        public UserNameDuplicateException(string username, ref string message)
            : base(ENumberError.e11551, "", username, "The username " + username + " is assigned to more than one user", username)
        {
            // No email is available in this overload, so the user name is kept in Email.
            Email = username;
            message = "The username " + username + " is assigned to more than one user";
            Prefix = EPrefix.Defs;
        }

        public UserNameDuplicateException(string domain, string username, string email, ref string message)
            : base(ENumberError.e11551, domain, username, "The username " + domain + "\\" + username + " is assigned to more than one user", email)
        {
            // The email is stored for callers, while the message names only the duplicated domain
            // and user name.
            Email = email;
            message = "The username " + domain + "\\" + username + " is assigned to more than one user";
            Prefix = EPrefix.Defs;
        }

        /// <summary>
        /// Create a new Error setialized
        /// </summary>
        /// <param name="info">Setialized data</param>
        /// <param name="context">Context</param>
        protected UserNameDuplicateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.Defs;
        }
    }
}
