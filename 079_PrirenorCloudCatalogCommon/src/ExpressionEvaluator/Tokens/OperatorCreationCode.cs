namespace Prirenor.Cloud.Catalog.Common.ExpressionEvaluator.Tokens
{
	/// <summary>
	/// Creation code stored in each OperatorToken of the operator table; OperatorFactory builds
	/// the operator class from it (see OperatorCreationCodes, which holds the same values).
	/// </summary>
	public enum OperatorCreationCode
	{
		MULTIPLY = 1,
		DIVIDE = 2,
		ADD = 3,
		SUBSTRACT = 4,
		AND = 5,
		OR = 6,
		EQUALS = 7,
		NOT_EQUALS = 8,
		GREATER_THAN = 9,
		GREATER_THAN_EQUALS = 10,
		LESS_THAN = 11,
		LESS_THAN_EQUALS = 12,
		OPEN_PARENTHESIS = 13,
		NOT = 14,
		LIKE = 15,
		IN = 16,
		IS_NULL = 17,
		IS_NOT_NULL = 18
	}
}
