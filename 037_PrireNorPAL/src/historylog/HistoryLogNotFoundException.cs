/*
 * Exception for a history log that is not found. The cause-only constructor reads cause.Message,
 * so a null cause throws NullReferenceException.
 */
using System;

namespace PrireNor.PAL.historylog
{
	public class HistoryLogNotFoundException : Exception
	{
		public HistoryLogNotFoundException()
		{ }

		public HistoryLogNotFoundException(string message)
			: base(message)
		{ }

		public HistoryLogNotFoundException(Exception cause)
			: base(cause.Message, cause)
		{ }

		public HistoryLogNotFoundException(string message, Exception cause)
			: base(message, cause)
		{ }
	}
}
