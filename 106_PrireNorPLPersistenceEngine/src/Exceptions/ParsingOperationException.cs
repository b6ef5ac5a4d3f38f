/*
 * A persistence error for parsing failures, taking a message and an optional inner exception.
 */
using System;

namespace PrireNor.PL.PersistenceEngine.Exceptions
{
	public class ParsingOperationException : PersistenceManagerException
	{
		public ParsingOperationException (string message) : base(message)
		{
		}

		public ParsingOperationException (string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
