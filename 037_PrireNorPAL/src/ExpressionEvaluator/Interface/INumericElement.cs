/*
 * Contract for resolving an element to a double or boolean value.
 */
namespace PrireNor.PAL.ExpressionEvaluator.Interface
{
	public interface INumericElement
	{
		double resolveDouble();
		bool resolveBoolean();
		bool mayBeBoolean();
	}
}
