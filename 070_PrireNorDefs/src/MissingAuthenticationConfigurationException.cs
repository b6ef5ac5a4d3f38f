using System;
using System.Runtime.Serialization;

namespace PrireNor.Defs
{
	/// <summary>
	/// Represent a missing authentication configuration error
	/// </summary>
	[Serializable()]
	public class MissingAuthenticationConfigurationException : UserAuthenticationException
	{
		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="current">The current authentication</param>
		/// <param name="message">The user friendly error messagge</param>
		public MissingAuthenticationConfigurationException(string current, ref string message)
			: base(ENumberError.e1151, "", "", "Missing authentication configuration, review the IIS configuration. Current Authentication in Prirenor is: {0}", current)
		{
			
			// The base receives a "{0}" placeholder and current as a separate argument, while the
			// text returned to the caller is joined directly; formatting of the base text is left
			// to the base class.
			message = "Missing authentication configuration, review the IIS configuration. Current Authentication in Prirenor is: " + current;
		}

		/// <summary>
		/// Create a new Error
		/// </summary>
		/// <param name="info">Serialized data</param>
		/// <param name="context">Context data</param>
		protected MissingAuthenticationConfigurationException( SerializationInfo info, StreamingContext context ): base( info, context ){}
	}
}
