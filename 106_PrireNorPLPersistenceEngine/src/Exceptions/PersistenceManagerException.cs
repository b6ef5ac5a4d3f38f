using System;

namespace PrireNor.PL.PersistenceEngine.Exceptions
{
	/// <summary>
	/// Base class for any Persistence exception
	/// </summary>
	public class PersistenceManagerException : Exception
	{
		/// <summary>
		/// Catching this type also catches every persistence error derived from it.
		/// </summary>
		public PersistenceManagerException (string message)
			: base(message)
		{
		}

		public PersistenceManagerException (string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
