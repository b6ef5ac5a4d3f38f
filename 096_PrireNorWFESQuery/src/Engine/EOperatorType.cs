/*
 * Operators a search expression node can carry, from logical And/Or to comparisons and null tests.
 */
namespace PrireNor.WFES.Query.Engine
{
	internal enum EOperatorType
	{
		NoOperator,
		And,
		Or,
		Like,
        NotLike,
		Between,
        NotBetween,
		GreaterThan,
		GreaterOrEqualsThan,
		LowerThan,
		LowerOrEqualsThan,
		Equals,
		NotEquals,
        In,
        NotIn,
        Not,
        IsNull,
        IsNotNull,
        NotEqualsOrNull,
        NotInOrNull
	}
}
