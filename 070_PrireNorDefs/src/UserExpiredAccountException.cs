using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represent a user expired account message
	/// </summary>
	[Serializable()]
	public class UserExpiredAccountException : UserAuthenticationException
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="sDomain">The user domain</param>
		/// <param name="sUsername">The user name</param>
		/// <param name="message">The user friendly error messagge</param>
		public UserExpiredAccountException(  string sDomain, string sUsername, ref string message)
			:base(ENumberError.e451, sDomain, sUsername, "The account is expired"){
			
			// Written through ref so the caller gets the user-facing text even when the exception
			// is caught and only the message is shown.
			message = "The account is expired";
			Prefix = EPrefix.Defs;
		}
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="numberError">The error number</param>
		/// <param name="sDomain">The user domain</param>
		/// <param name="sUsername">The user name</param>
		/// <param name="message">The user friendly error messagge</param>
		public UserExpiredAccountException(  ENumberError numberError, string sDomain, string sUsername, string message)
			:base(ENumberError.e451, sDomain, sUsername, "The account is expired"){
			// The numberError and message arguments are ignored here: the error number is always
			// e451 and the text always "The account is expired".
			Prefix = EPrefix.Defs;
		}		

		/// <summary>
		/// Create a new Error
		/// </summary>
		/// <param name="info">Serialized datatype</param>
		/// <param name="context">Context</param>
		protected UserExpiredAccountException(SerializationInfo info, StreamingContext context) : base(info,context)
		{
			// Deserialization rebuilds only base state, so the prefix is set again here.
			Prefix = EPrefix.Defs;
		}
	}
}
