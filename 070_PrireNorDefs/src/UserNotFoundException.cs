using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represent an not found user error for
	/// an specific user
	/// </summary>
	[Serializable()]
	public class UserNotFoundException : UserAuthenticationException
	{
        /// <summary>
        /// Represent a user not found exception
        /// </summary>
        /// <param name="sDomain">The user domain</param>
        /// <param name="sUsername">The user name</param>
        /// <param name="message">The user friendly error messagge</param>
        public UserNotFoundException(string sDomain, string sUsername, ref string message)
            : base(ENumberError.e1150, sDomain, sUsername, "The user " + sUsername + "@" + sDomain + " does not exists in Prirenor",
                        String.IsNullOrEmpty(sDomain) ? sUsername : sDomain + "\\" + sUsername)
        {

            // With an empty or null domain only the user name is shown, so "jdoe" rather than
            // "\jdoe"; with domain "CORP" it reads "CORP\jdoe". The base message instead always
            // uses "user@domain", giving "jdoe@" for an empty domain.
            message = "The user " + (String.IsNullOrEmpty(sDomain) ? sUsername : sDomain + "\\" + sUsername) + " does not exist in Prirenor";
            Prefix = EPrefix.Defs;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="email">The user email</param>
        /// <param name="message">The user friendly error messagge</param>
        public UserNotFoundException(string email, ref string message)
            :base(ENumberError.e1150, "", email, "The user " + email + " does not exists in Prirenor", email){
			
			// Overload for lookups by email: the domain passed to the base is empty and the email
			// stands in as the user name and as the extra detail argument.
			message = "The user " + email + " does not exist in Prirenor";
			Prefix = EPrefix.Defs;
		}
		/// <summary>
		/// Create a new Error deserialized
		/// </summary>
		/// <param name="info">Serialized data</param>
		/// <param name="context">Context</param>
		protected UserNotFoundException(SerializationInfo info, StreamingContext context) : base(info,context){
			// Reapplied because deserialization does not run the public constructors.
			Prefix = EPrefix.Defs;
		}
	}
}
