/*
 * Declares a serializable provider exception that adds no fields. Each constructor forwards to
 * ProviderException, so callers tell it apart from other provider errors by type alone.
 */
using System;
using Vision.DA;

namespace Vision.DA.Exceptions
{
	/// <summary>
	/// Summary description for ConnectIdentifierException.
	/// </summary>
	[Serializable()]
	public class ConnectIdentifierException : Vision.DA.ProviderException 
	{
		public ConnectIdentifierException() : base() {}
		public ConnectIdentifierException(System.String  sMessage) : base(sMessage) {}
		public ConnectIdentifierException(System.String  sMessage, Exception inner) : base(sMessage, inner) {}
		/// <summary>
		/// The serialization constructor here is public, unlike the protected one in its base
		/// class.
		/// </summary>
		public ConnectIdentifierException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context){}
	} 
}
