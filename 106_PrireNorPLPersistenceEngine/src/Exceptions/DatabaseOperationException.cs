/*
 * A persistence error for failed database operations, built from a message and optionally the
 * exception that caused it.
 */
using System;

namespace PrireNor.PL.PersistenceEngine.Exceptions
{
	public class DatabaseOperationException : PersistenceManagerException
	{
		public DatabaseOperationException (string message)
			: base(message)
		{
		}

		public DatabaseOperationException (string message, Exception innerException)
			: base(message, innerException)
		{
		}

	}
}
