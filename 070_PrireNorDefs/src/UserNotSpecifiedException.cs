using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represent an user no specified error, 
	/// (this occurs when there is a wrong user name in URL)
	/// </summary>
	[Serializable()]
	public class UserNotSpecifiedException : UserAuthenticationException
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="sDomain">The user domain</param>
		/// <param name="sUsername">The user name</param>
		/// <param name="message">The user friendly error messagge</param>
		public UserNotSpecifiedException(string sDomain, string sUsername, ref string message)
			:base(ENumberError.e880, sDomain, sUsername, "The user name and domain are empty"){
			
			// The domain and user name reach the base even though the text says they are empty.
			// Prefix is not set here, so it stays as the base class assigns it.
			message = "The user name and domain are empty";
		}

		/// <summary>
		/// Create a new Error
		/// </summary>
		/// <param name="info">Serialized data</param>
		/// <param name="context">Context data</param>
		protected UserNotSpecifiedException( SerializationInfo info, StreamingContext context ): base( info, context ){}
	}
}
