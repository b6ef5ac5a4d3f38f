using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represent an error raised when the federate HTTP headers
	/// have already been sent
	/// </summary>
	[Serializable()]
	public class FederateHTTPHeadersHaveBeenSentException : UserAuthenticationException
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="current">The current value</param>
		/// <param name="message">The user friendly error messagge</param>
		public FederateHTTPHeadersHaveBeenSentException(string current, ref string message)
			: base(ENumberError.e1156, "", "", "The Federate HTTP Headers Have Been Sent", current)
		{
			// The current value goes only to the base as detail; the text returned to the caller
			// never includes it.
			message = "The Federate HTTP Headers Have Been Sent";
		}

		/// <summary>
		/// Create a new Error
		/// </summary>
		/// <param name="info">Serialized data</param>
		/// <param name="context">Context data</param>
		protected FederateHTTPHeadersHaveBeenSentException( SerializationInfo info, StreamingContext context ): base( info, context ){}
	}
}
