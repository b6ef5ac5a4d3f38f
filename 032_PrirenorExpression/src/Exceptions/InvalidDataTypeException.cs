using System;
using Prirenor.Expression.Elements;

namespace Prirenor.Expression.Exceptions
{
	/// <summary>
	/// InvalidDataTypeException
	/// </summary>
	public class InvalidDataTypeException : ExpressionParserException
	{
		/// <summary>
		/// InvalidDataTypeException constructor
		/// </summary>
		/// <param name="resolvingElement">Element being resolved</param>
		/// <param name="invalidElement">Operand whose datatype the element cannot take</param>
		public InvalidDataTypeException(Element resolvingElement, Element invalidElement) : base("Cannot resolve expression [" + resolvingElement + "], incompatible datatype for " + invalidElement) {}
	}
}
