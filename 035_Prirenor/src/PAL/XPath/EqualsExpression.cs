using System;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// PAL expression that performas '==' operations
	/// </summary>
	public class EqualsExpression : ComparisonExpression
	{
		public EqualsExpression(IComparable elem1, IComparable elem2)
			: base(elem1, elem2)
		{
		}

		public override Object eval()
		{
			// True only when Compare returns 0.
			return Compare() == 0;
		}
	}
}
