using System;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Exceptions
{
	/// <summary>
	/// UndeclaredVariableException
	/// </summary>
	public class UndeclaredVariableException : ExpressionParserException
	{
		/// <summary>
		/// UndeclaredVariableException constructor
		/// </summary>
		/// <param name="token">Token of the variable read while its value is still null</param>
		public UndeclaredVariableException(Token token) : base("Variable " + token + " not assigned") {}
	}
}
