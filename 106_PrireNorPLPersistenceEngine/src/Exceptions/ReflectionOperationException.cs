/*
 * A persistence error for reflection failures, with a message and optionally the underlying cause.
 */
using System;

namespace PrireNor.PL.PersistenceEngine.Exceptions
{
	public class ReflectionOperationException : PersistenceManagerException
	{
		public ReflectionOperationException (string message)
			: base(message)
		{
		}

		public ReflectionOperationException (string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
