/*
 * Exception for rollback failures. The cause-only constructor reads cause.Message, so a null cause
 * throws NullReferenceException.
 */
using System;
using PrireNor.PAL;

namespace PrireNor.PAL.historylog
{
	public class RollbackException : Exception
	{
        public RollbackException(string message)
			: base(message)
		{ }

		public RollbackException(Exception cause)
			: base(cause.Message, cause)
		{ }

		public RollbackException(string message, Exception cause)
			: base(message, cause)
		{ }
	}
}
