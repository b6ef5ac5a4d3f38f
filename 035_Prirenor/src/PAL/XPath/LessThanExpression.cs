/*
 * Yields true only when the inherited Compare of the two operands returns a negative value, so
 * equal operands give false.
 */
using System;
using PrireNor.EntityManager;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for LessThanExpression.
	/// </summary>
	public class LessThanExpression: ComparisonExpression
	{
		public LessThanExpression(System.IComparable elem1, System.IComparable elem2):base(elem1, elem2)
		{
		}


		public override object eval()
		{
			return Compare() < 0;
		}
	}
}
