using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.ContentManager.ExceptionManagement
{
	/// <summary>
	/// This class represent an ECM exception base class. This exception will be thrown when an error occurs
	/// </summary>
	[Serializable()]
	public abstract class ECMException : ContentManagerException
	{
		/// <summary>
		/// Configuration of the repository the failing call was made against. It is stored as
		/// given, null included, and derived exceptions pass it through unchanged.
		/// </summary>
		private CECMConfiguration _Configuration;

		/// <summary>
		/// Constructor for the specific exception that indicates that there is a general connection to the external 
        /// content manager problem.
		/// </summary>
		/// <param name="Configuration">Content manager configuration</param>
		public ECMException(CECMConfiguration Configuration)
		{
            // This constructor uses the parameterless base constructor, so the error id and
            // message stay at their defaults and only the prefix and configuration are set.
            this._Configuration = Configuration;
		}

		/// <summary>
		/// Constructor for the specific exception that indicates that there is a general connection to the external 
        /// content manager problem.
		/// </summary>
		/// <param name="idError">Error Id</param>
		/// <param name="Message">Error message</param>
		/// <param name="Configuration">Content manager configuration</param>
		public ECMException(BaseApplicationException.ENumberError idError,
			string Message, CECMConfiguration Configuration)
			: base(idError, Message)
		{
            this._Configuration = Configuration;
		}
		/// <summary>
		/// Constructor for the specific exception that indicates that there is a general connection to the external 
        /// content manager problem.
		/// </summary>
		/// <param name="idError">Error Id</param>
		/// <param name="Message">Error message</param>
		/// <param name="Inner">Exception iner</param>
		/// <param name="Configuration">Content manager configuration</param>
		public ECMException(BaseApplicationException.ENumberError idError,
			string Message, Exception Inner, CECMConfiguration Configuration)
			: base(idError, Message, Inner)
		{
            this._Configuration = Configuration;
		}

		/// <summary>
		/// Constructor for the specific exception that indicates that there is a general connection to the external 
        /// content manager problem.
		/// </summary>
		/// <param name="Info">Serialization object</param>
		/// <param name="Context">Serialization context</param>
		/// <param name="Configuration">Content manager configuration</param>
		protected ECMException(SerializationInfo Info, StreamingContext Context,
			CECMConfiguration Configuration)
			: base(Info, Context)
		{
            this._Configuration = Configuration;
		}
	}
}
