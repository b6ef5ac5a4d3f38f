/*
 * Serves as the base for the client-not-installed, connect-identifier, integrity-constraint,
 * logon-denied and lost-connection exceptions, so a single catch of it handles them all. Its
 * constructors only forward to ApplicationException.
 */
using System;


namespace Vision.DA
{
	/// <summary>
	/// Summary description for ProviderException.
	/// </summary>
   	[Serializable()]
	public class ProviderException : ApplicationException 
	{
		public ProviderException() : base() {}
		public ProviderException(System.String  sMessage) : base(sMessage) {}
		public ProviderException(System.String  sMessage, Exception inner) : base(sMessage, inner) {}
		protected ProviderException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context){}
	}
}
