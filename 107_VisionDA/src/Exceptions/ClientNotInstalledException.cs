/*
 * Declares a serializable provider exception that adds no data of its own. Its four constructors
 * only forward to ProviderException, so only its type sets it apart.
 */
using System;
using Vision.DA;

namespace Vision.DA.Exceptions
{
	/// <summary>
	/// Summary description for ClientNotInstalledException.
	/// </summary>
	[Serializable()]
	public class ClientNotInstalledException : Vision.DA.ProviderException 
	{
		public ClientNotInstalledException() : base() {}
		public ClientNotInstalledException(System.String  sMessage) : base(sMessage) {}
		public ClientNotInstalledException(System.String  sMessage, Exception inner) : base(sMessage, inner) {}
		/// <summary>
		/// This serialization constructor is public, while the one in ProviderException is
		/// protected.
		/// </summary>
		public ClientNotInstalledException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context){}
	}
}
