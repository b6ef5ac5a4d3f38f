/*
 * Direct-indexed set of every character that can appear in an operator; 129 slots cover codes up
 * to '|' (124).
 */
namespace PrireNor.PAL.ExpressionEvaluator.Util
{
	public class OperatorCharacterArray : PerformanceHashArray
	{
		public OperatorCharacterArray() : base(129, true)
		{
			add((int) '!');
			add((int) '%');
			add((int) '&');
			add((int) '*');
			add((int) '+');
			add((int) '-');
			add((int) '/');
			add((int) '<');
			add((int) '=');
			add((int) '>');
			add((int) '|');
		}
	}
}
