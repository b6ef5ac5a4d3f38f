/*
 * Turns each OperatorCreationCode enum member that the operator factory needs into an int constant
 * with the same value, so an int switch can use named case labels without a cast at every case.
 */
using Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens;

namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Elements.Binary
{
	/// <summary>
	/// The operator creation codes as int constants, for OperatorFactory's switch over
	/// OperatorToken.OperatorCreationCode; the values are those of OperatorCreationCode.
	/// </summary>
	public static class OperatorCreationCodes
	{
		/// <summary>
		/// Because these values are const, they are copied into every caller at compile time, so a
		/// change to OperatorCreationCode values only reaches code that is recompiled against it.
		/// </summary>
		public const int MultiplyOperator = (int)OperatorCreationCode.MULTIPLY;
		public const int DivideOperator = (int)OperatorCreationCode.DIVIDE;
		public const int AddOperator = (int)OperatorCreationCode.ADD;
		public const int SubstractOperator = (int)OperatorCreationCode.SUBSTRACT;
		public const int AndOperator = (int)OperatorCreationCode.AND;
		public const int OrOperator = (int)OperatorCreationCode.OR;
		public const int EqualsOperator = (int)OperatorCreationCode.EQUALS;
		public const int NotEqualsOperator = (int)OperatorCreationCode.NOT_EQUALS;
		public const int GreaterThanOperator = (int)OperatorCreationCode.GREATER_THAN;
		public const int GreaterOrEqualsOperator = (int)OperatorCreationCode.GREATER_THAN_EQUALS;
		public const int LessThanOperator = (int)OperatorCreationCode.LESS_THAN;
		public const int LessOrEqualsOperator = (int)OperatorCreationCode.LESS_THAN_EQUALS;
		/// <summary>
		/// Only the opening parenthesis code is exposed; no constant here stands for a closing one.
		/// </summary>
		public const int ParenthesisOperator = (int)OperatorCreationCode.OPEN_PARENTHESIS;
		public const int LogicalNegationOperator = (int)OperatorCreationCode.NOT;
		public const int LikeOperator = (int)OperatorCreationCode.LIKE;
		public const int InOperator = (int)OperatorCreationCode.IN;
		public const int IsNullOperator = (int)OperatorCreationCode.IS_NULL;
		public const int IsNotNullOperator = (int)OperatorCreationCode.IS_NOT_NULL;
	}
}
