using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.ContentManager.ExceptionManagement
{
	/// <summary>
	/// This exception indicates that there is a configuration problem on content managers.
	/// </summary>
	[Serializable()]
	public class ECMConfigurationException : ECMException
	{
		/// <summary>
		/// Constructor for the specific exception that indicates that there is a configuration
		/// problem.
		/// </summary>
		/// <param name="Configuration">Content manager configuration</param>
		public ECMConfigurationException(CECMConfiguration Configuration)
			: base(Configuration)
		{
		}
		/// <summary>
		/// Constructor for the specific exception that indicates that there is a configuration
		/// problem.
		/// </summary>
		/// <param name="idError">Error Id</param>
		/// <param name="Message">Error message</param>
		/// <param name="Configuration">Content manager configuration</param>
		public ECMConfigurationException(BaseApplicationException.ENumberError idError,
			string Message, CECMConfiguration Configuration)
			: base(idError, Message, Configuration)
		{
		}
		/// <summary>
		/// Constructor for the specific exception that indicates that there is a configuration
		/// problem.
		/// </summary>
		/// <param name="idError">Error Id</param>
		/// <param name="Message">Error message</param>
		/// <param name="Inner">Exception iner</param>
		/// <param name="Configuration">Content manager configuration</param>
		public ECMConfigurationException(BaseApplicationException.ENumberError idError,
			string Message, Exception Inner, CECMConfiguration Configuration)
			: base(idError, Message, Inner, Configuration)
		{
		}

		/// <summary>
		/// Constructor for the specific exception that indicates that there is a configuration
		/// problem.
		/// </summary>
		/// <param name="Info">Serialization information</param>
		/// <param name="Context">Context</param>
		/// <param name="Configuration">Content manager configuration</param>
		protected ECMConfigurationException(SerializationInfo Info, StreamingContext Context,
			CECMConfiguration Configuration)
			: base(Info, Context, Configuration)
		{
		}
	}
}
