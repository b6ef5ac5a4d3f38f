using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represent an invalid credential error
	/// for a user object
	/// </summary>
	[Serializable]
	public class UserInvalidCredentialException : UserAuthenticationException
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="sDomain">The user domain</param>
		/// <param name="sUsername">The user name</param>
		/// <param name="sErrorMessage">The user friendly error messagge</param>
		public UserInvalidCredentialException(string sDomain, string sUsername, ref string sErrorMessage):base(ENumberError.e454, sDomain, sUsername, "Authentication Failed")
		{
			// Only the text is returned here; unlike most sibling exceptions this constructor
			// leaves Prefix as the base class sets it.
			sErrorMessage = "Authentication Failed";
		}


        /// <summary>
        /// Create a new Error setialized
        /// </summary>
        /// <param name="info">Setialized data</param>
        /// <param name="context">Context</param>
        protected UserInvalidCredentialException(SerializationInfo info, StreamingContext context) : base(info,context){
			// The deserialized instance gets EPrefix.Defs even though the normal constructor does
			// not assign it.
			Prefix = EPrefix.Defs;
		}
	}
}
