using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Derives from BaseApplicationException rather than UserAuthenticationException, so handlers
	/// catching only authentication errors will not see it. The detail message is appended to a
	/// fixed prefix naming the machine key as the thing to check.
	/// </summary>
	[Serializable()]
	public class CantNotEncryptTikectException : BaseApplicationException
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="message">The error detail</param>
		public CantNotEncryptTikectException(string message)
			: base(ENumberError.e1168, "Cant does not encrypt the ticket, review the machine key algorithm and values. Detail: " + message)
		{
			// Set after the base constructor to override its prefix.
			Prefix = EPrefix.Defs;
		}


		/// <summary>
		/// Create a new Error setialized
		/// </summary>
		/// <param name="info">Setialized data</param>
		/// <param name="context">Context</param>
		protected CantNotEncryptTikectException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Reapplied for instances rebuilt by deserialization.
			Prefix = EPrefix.Defs;
		}
	}
}
