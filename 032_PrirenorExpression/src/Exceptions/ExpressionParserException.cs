using System;

namespace Prirenor.Expression.Exceptions
{
	/// <summary>
	/// ExpressionParserException
	/// </summary>
	public class ExpressionParserException : Exception
	{
		/// <summary>
		/// ExpressionParserException constructor
		/// </summary>
		/// <param name="message">Exception message</param>
		public ExpressionParserException(String message) : base(message) {}

		/// <summary>
		/// ExpressionParserException constructor
		/// </summary>
		/// <param name="message">Exception message</param>
		/// <param name="inner">Inner exception</param>
		public ExpressionParserException(String message, Exception inner) : base(message, inner) {}
	}
}
