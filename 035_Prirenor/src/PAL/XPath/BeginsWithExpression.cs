using System;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Tells whether a text begins with another, with the same ordinal comparison as LikeExpression.
	/// </summary>
	public class BeginsWithExpression: AbstractXPathExpression
	{

		private string expression;
		private string subExpression;
		
		/// <summary>
		/// A null on either side is stored as an empty string, as in LikeExpression.
		/// </summary>
		public BeginsWithExpression(string expression, string subExpression) :base()
		{
			this.expression = expression;
			this.subExpression = subExpression;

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
			// Ordinal test with no wildcards; an empty subExpression always matches.
			return expression.StartsWith(subExpression, StringComparison.Ordinal);
		}
	}
}
