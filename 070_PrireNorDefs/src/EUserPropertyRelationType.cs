/*
 * Relation cardinality of a user property; None is 3, not zero.
 */
namespace PrireNor.Defs
{
	public enum EUserPropertyRelationType
	{
		SingleMultiple = 1,
		MultipleMultiple = 2,
		None = 3
	}
}
