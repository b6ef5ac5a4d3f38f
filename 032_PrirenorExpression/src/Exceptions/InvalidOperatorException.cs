using System;
using Prirenor.Expression.Tokens;

namespace Prirenor.Expression.Exceptions
{
	/// <summary>
	/// InvalidOperatorException
	/// </summary>
	public class InvalidOperatorException : ExpressionParserException
	{
		/// <summary>
		/// InvalidOperatorException constructor
		/// </summary>
		/// <param name="token">Operator token that has no class to create</param>
		public InvalidOperatorException(Token token) : base("Cannot parse operator token --> " + token) {}
	}
}
