/*
 * Implicit values start at None = 0, so Less is 21; inserting a member renumbers everything after
 * it.
 */
namespace PrireNor.PL.Entities.Util.Mapping
{
	public enum FunctionOperation
	{
		None,
		Concat,
		ConstantNumber,
		ConstantString,
		Substring,
		SubstringBefore,
		SubstringAfter,
		StringLength,
		String,
		Constant,
		If_else,
		BusinessKey,
		Add,
		Substract,
		Multiply,
		Divide,
		Modulus,
		Equal,
		Equal_or_greater,
		Equal_or_less,
		Greater,
		Less
	}
}
