/*
 * Base error type; the parser rethrows it unchanged and wraps any other exception in it.
 */
using System;

namespace Vision.Expression.Exceptions
{
	public class ExpressionParserException : Exception
	{
		public ExpressionParserException(string message) : base(message)
		{
		}
		public ExpressionParserException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
