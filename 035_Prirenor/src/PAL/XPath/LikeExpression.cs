/*
 * Tests whether one string contains another, using the ordinal, case-sensitive substring check of
 * string.Contains.
 */
using System;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for LikeExpression.
	/// </summary>
	public class LikeExpression: AbstractXPathExpression
	{

		private string expression;
		private string subExpression;
		
		public LikeExpression(string expression, string subExpression) :base()
		{
			this.expression = expression;
			this.subExpression = subExpression;

			// Nulls become empty strings so Contains never receives null, and a null subExpression
			// therefore matches any expression, since every string contains the empty string.
			if (this.expression == null)
			{
				this.expression = "";
			}

			if (this.subExpression == null)
			{
				this.subExpression = "";
			}
		}

		public override object eval()
		{
			return expression.Contains(subExpression);
		}
	}
}
