using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represent an exeption to the not enabled user error,
	/// on a user object
	/// </summary>
	[Serializable()]
	public class UserNotEnabledException : UserAuthenticationException
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="sDomain">The user domain</param>
		/// <param name="sUsername">The user name</param>
		/// <param name="message">The user friendly error messagge</param>
		public UserNotEnabledException(string sDomain, string sUsername, ref string message)
            : base(ENumberError.e122, sDomain, sUsername, "The user " + sDomain + "\\" + sUsername + " is not enabled in Prirenor",
                        String.IsNullOrEmpty(sDomain) ? sUsername : sDomain + "\\" + sUsername)
        {
			
			// The domain separator is dropped for an empty domain, as in UserNotFoundException;
			// the base message always inserts "\", so "\jdoe" appears there when the domain is
			// empty.
			message = "The user " + (String.IsNullOrEmpty(sDomain) ? sUsername : sDomain + "\\" + sUsername) + " is not enabled in Prirenor";
			Prefix = EPrefix.Defs;
		}
        /// <summary>
        /// Create a new Error setialized
        /// </summary>
        /// <param name="info">Setialized data</param>
        /// <param name="context">Context</param>
        protected UserNotEnabledException(SerializationInfo info, StreamingContext context) : base(info,context){
			// Keeps deserialized instances on the same prefix as newly built ones.
			Prefix = EPrefix.Defs;
		}
	}
}
