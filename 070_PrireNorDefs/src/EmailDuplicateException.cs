using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
    /// <summary>
    /// Represent an exeption to the duplicate email error,
    /// on a user object
    /// </summary>
    [Serializable()]
    public class EmailDuplicateException : UserAuthenticationException
    {
        /// <summary>
        /// Holds the duplicated address so handlers can report it without parsing the message; it
        /// is not restored by the serialization constructor.
        /// </summary>
        public string Email { get; set; }
        

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="email">The user email</param>
        /// <param name="message">The user friendly error messagge</param>
        public EmailDuplicateException(string email, ref string message)
            : base(ENumberError.e1155, "", email, "The email account " + email + " is assigned to more than one user", email)
        {
            // In this overload the email also fills the user name slot of the base, since no user
            // is known.
            Email = email;
            message = "The email account " + email + " is assigned to more than one user";
            Prefix = EPrefix.Defs;
        }

        /// <summary>
        /// Overload used when the user is known: domain and user name go to the base, while the
        /// email is the detail argument and the Email property.
        /// </summary>
        public EmailDuplicateException(string domain, string username, string email, ref string message)
            : base(ENumberError.e1155, domain, username, "The email account " + email + " is assigned to more than one user", email)
        {
            Email = email;
            message = "The email account " + email + " is assigned to more than one user";
            Prefix = EPrefix.Defs;
        }


        /// <summary>
        /// Create a new Error setialized
        /// </summary>
        /// <param name="info">Setialized data</param>
        /// <param name="context">Context</param>
        protected EmailDuplicateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Prefix = EPrefix.Defs;
        }

    }
}
