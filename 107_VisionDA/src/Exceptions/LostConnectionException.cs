/*
 * Declares a serializable provider exception with no extra state. Its constructors only forward to
 * ProviderException, so code that handles it can tell it apart from other provider errors by type.
 */
using System;
using Vision.DA;

namespace Vision.DA.Exceptions
{
	/// <summary>
	/// Summary description for LostConnectionException.
	/// </summary>
	[Serializable()]
	public class LostConnectionException : Vision.DA.ProviderException 
	{
		public LostConnectionException() : base() {}
		public LostConnectionException(System.String  sMessage) : base(sMessage) {}
		public LostConnectionException(System.String  sMessage, Exception inner) : base(sMessage, inner) {}
		public LostConnectionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context){}
	}
}
