/*
 * Declares a serializable provider exception that carries no extra data. All four constructors
 * forward unchanged to ProviderException, so catching code tells it apart by type.
 */
using System;
using Vision.DA;

namespace Vision.DA.Exceptions
{
	/// <summary>
	/// Summary description for LogonDeniedException.
	/// </summary>
	[Serializable()]
	public class LogonDeniedException : Vision.DA.ProviderException 
	{
		public LogonDeniedException() : base() {}
		public LogonDeniedException(System.String  sMessage) : base(sMessage) {}
		public LogonDeniedException(System.String  sMessage, Exception inner) : base(sMessage, inner) {}
		/// <summary>
		/// The serialization constructor is public here, while the base class keeps its own
		/// protected.
		/// </summary>
		public LogonDeniedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context){}
	}
}
