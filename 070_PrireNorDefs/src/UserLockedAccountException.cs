using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represent an exeption to the locked account error,
	/// on a user object
	/// </summary>
	[Serializable()]
	public class UserLockedAccountException : UserAuthenticationException
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="sDomain">The user domain</param>
		/// <param name="sUsername">The user name</param>
		/// <param name="message">The user friendly error messagge</param>
		public UserLockedAccountException(string sDomain, string sUsername, ref string message)
			:base(ENumberError.e123, sDomain, sUsername, "The user has the account locked"){
			
			// Uses error e123; the wording matches the base message so both views of the error
			// agree.
			message = "The user has the account locked";
			// Set only on construction: the serialization constructor leaves Prefix as the base
			// class restores or sets it.
			Prefix = EPrefix.Defs;
		}
		/// <summary>
		/// Create a new Error setialized
		/// </summary>
		/// <param name="info">Setialized data</param>
		/// <param name="context">Context</param>
		protected UserLockedAccountException(SerializationInfo info, StreamingContext context) : base(info,context){}
	}
}
