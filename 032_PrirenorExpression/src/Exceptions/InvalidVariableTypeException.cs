using System;

namespace Prirenor.Expression.Exceptions
{
	/// <summary>
	/// InvalidVariableTypeException
	/// </summary>
	public class InvalidVariableTypeException : ExpressionParserException
	{
		/// <summary>
		/// InvalidVariableTypeException constructor
		/// </summary>
		/// <param name="internalValue">Value that could not be converted</param>
		/// <param name="newType">Target type name</param>
		public InvalidVariableTypeException(object internalValue, String newType) : base("Cannot convert " + (internalValue == null?null:internalValue.ToString()) + " into a " + newType + " value") {}
	}
}
