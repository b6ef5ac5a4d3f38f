/*
 * Yields true whenever the inherited Compare of the two operands is nonzero, the inverse of
 * equality by ordering.
 */
using System;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for NotEqualsExpression.
	/// </summary>
	public class NotEqualsExpression: ComparisonExpression
	{
		public NotEqualsExpression(System.IComparable elem1, System.IComparable elem2):base(elem1, elem2)
		{
		}

		public override object eval()
		{						
			return Compare() != 0;
		}
	}
}
