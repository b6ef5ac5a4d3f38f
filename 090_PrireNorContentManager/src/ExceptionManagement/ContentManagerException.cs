using System;
using System.Runtime.Serialization;
using PrireNor.Defs;

namespace PrireNor.ContentManager.ExceptionManagement
{
	/// <summary>
	/// Base PrireNor content manager provider exception.
	/// </summary>
	[Serializable]
	public abstract class ContentManagerException : BaseApplicationException
	{
		/// <summary>
		/// Base PrireNor content manager provider constructor.
		/// </summary>
		public ContentManagerException() : base()
		{
			// Every constructor, including the serialization one, sets this prefix, so all derived
			// exceptions report under ContentManager no matter which constructor they use.
			Prefix = EPrefix.ContentManager;
		}
		/// <summary>
		/// Base PrireNor content manager provider constructor.
		/// </summary>
		/// <param name="idError">Error Id</param>
		/// <param name="Message">Error message</param>
		public ContentManagerException(ENumberError idError, string Message) : base(idError, Message)
		{
			Prefix = EPrefix.ContentManager;
		}
		/// <summary>
		/// Base PrireNor content manager provider constructor.
		/// </summary>
		/// <param name="idError">Error Id</param>
		/// <param name="Message">Error message</param>
		/// <param name="Inner">Exception iner</param>
		public ContentManagerException(ENumberError idError, string Message, Exception Inner)
			: base(idError, Message, Inner)
		{
			Prefix = EPrefix.ContentManager;
		}
		/// <summary>
		/// Base PrireNor content manager provider constructor.
		/// </summary>
		/// <param name="Info">Serialization object</param>
		/// <param name="Context">Serialization context</param>
		protected ContentManagerException(SerializationInfo Info, StreamingContext Context) : base(Info, Context)
		{
			Prefix = EPrefix.ContentManager;
		}
	}
}
