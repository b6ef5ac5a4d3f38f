/*
 * Kinds of output relation: plain column, business key, or business key column.
 */
namespace PrireNor.WFES.Query.Engine
{
	internal enum EOutputRelationType
	{
		Column,
		BusinessKey,
		BusinessKeyColumn
	}
}
