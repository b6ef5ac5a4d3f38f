using System;

namespace Prirenor.Expression.Exceptions
{
	/// <summary>
	/// InvalidNumericValueException
	/// </summary>
	public class InvalidNumericValueException : ExpressionParserException
	{
		/// <summary>
		/// InvalidNumericValueException constructor
		/// </summary>
		/// <param name="invalidValue">Invalid numeric value</param>
		public InvalidNumericValueException(String invalidValue) : base("Invalid numeric value --> " + invalidValue) {}
	}
}
