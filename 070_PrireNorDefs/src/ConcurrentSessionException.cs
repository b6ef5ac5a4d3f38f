using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represents a concurrent session error,
	/// because a user has another session oppened
	/// </summary>
	[Serializable()]
	public class ConcurrentSessionException : UserAuthenticationException
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="sDomain">The user domain</param>
		/// <param name="sUsername">The user name</param>
		/// <param name="message">The user friendly error messagge</param>
		public ConcurrentSessionException(string sDomain, string sUsername, ref string message)
			: base(ENumberError.e452, sDomain, sUsername, "There is already an open session")
		{
			// Matches the base message exactly, so the text shown to the user and the logged text
			// agree.
			message = "There is already an open session";
			// Overrides the prefix set by the base class; the serialization constructor repeats it
			// because that path skips this constructor.
			Prefix = EPrefix.Defs;
		}
		/// <summary>
		/// Create a new Error setialized
		/// </summary>
		/// <param name="info">Setialized data</param>
		/// <param name="context">Context</param>
		protected ConcurrentSessionException(SerializationInfo info, StreamingContext context) : base(info,context) 
		{
			Prefix = EPrefix.Defs;
		}
	}
}
