using System;
using PrireNor.Defs;

namespace PrireNor.EntityManager.Persistence
{
	/// <summary>
	/// ObjectNotFoundException class.
	/// </summary>
	public class ObjectNotFoundException : RuntimeException
	{
		private System.String className;
		private System.Int32 id;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="className">The class name of the instance to be loaded</param>
		/// <param name="id">The id of the instance to be loaded</param>
		public ObjectNotFoundException(System.String className, System.Int32 id)
			: base("Object not found. ClassName: " + className + ", id: " + id)
		{
			// Kept so callers can read which class and id failed to load without parsing the
			// message.
			this.className = className;
			this.id = id;
		}

		/// <summary>
		/// getClassName
		/// </summary>
		/// <returns></returns>
		public System.String getClassName()
		{
			return className;
		}

		/// <summary>
		/// getId
		/// </summary>
		/// <returns></returns>
		public System.Int32 getId()
		{
			return id;
		}

		/// <summary>
		/// Retrieve the exception message
		/// </summary>
		/// <returns>String with the exception message</returns>
		public override System.String getMessage()
		{
			// Builds the same text that was given to the base constructor.
			return "Object not found. ClassName: " + className + ", id: " + id;
		}
	}

	/// <summary>
	/// Generic Persistence Exception
	/// </summary>
	public class PersistenceException : Exception
	{
		private Exception cause;

		private string message;

		public PersistenceException()
		{
		}

		/// <summary>
		/// The message is kept only in this field and not passed to the base, so Exception.Message
		/// stays the default text; use getMessage.
		/// </summary>
		public PersistenceException(string message)
		{
			this.message = message;
		}

		/// <summary>
		/// Copies the inner message, so the cause must not be null or this throws.
		/// </summary>
		public PersistenceException(Exception cause)
			: base(cause.Message, cause)
		{
			this.cause = cause;
			this.message = cause.Message;
		}

		public PersistenceException(string message, Exception cause)
			: base(message, cause)
		{
			this.cause = cause;
			this.message = message;
		}

		/// <summary>
		/// getCause
		/// </summary>
		/// <returns></returns>
		public System.Exception getCause()
		{
			return cause;
		}

		/// <summary>
		/// Prints the inner stack trace when there is a cause, otherwise this exception's own.
		/// </summary>
		public virtual void printStackTrace()
		{
			if (cause != null)
			{
				Console.Out.WriteLine(cause.StackTrace);
			}
			else
			{
				Console.Out.WriteLine(base.StackTrace);
			}
		}

		/// <summary>
		/// Returns null when built with the parameterless constructor.
		/// </summary>
		public virtual System.String getMessage()
		{
			return message;
		}
	}

}
