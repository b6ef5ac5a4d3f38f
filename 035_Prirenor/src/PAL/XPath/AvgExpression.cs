using System;
using System.Collections;
using System.Globalization;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Average of the numeric values of a list, read like SumExpression reads them (invariant
	/// culture, nulls skipped); a scalar is its own average and an empty list gives 0.
	/// </summary>
	public class AvgExpression: AbstractXPathExpression
	{
		private object element;

		public AvgExpression(object element)
		{
			this.element = element;
		}

		public override object eval()
		{
			if (element is ArrayList)
			{
				Double total = 0;
				int count = 0;
				foreach (object elem in (ArrayList)element)
				{
					if (elem == null)
					{
						continue;
					}
					total += Convert.ToDouble(elem, CultureInfo.InvariantCulture);
					count++;
				}
				return count == 0 ? 0 : total / count;
			}
			if (element == null)
			{
				return 0;
			}
			return Convert.ToDouble(element, CultureInfo.InvariantCulture);
		}
	}
}
