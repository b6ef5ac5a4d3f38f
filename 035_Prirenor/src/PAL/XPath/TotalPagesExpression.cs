using System;
using System.Collections;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for TotalPagesExpression.
	/// </summary>
	public class TotalPagesExpression : AbstractXPathExpression
	{
		private object element;
		private int pageSize;

		public TotalPagesExpression(object element, int pageSize)
		{
			this.pageSize = pageSize;
			this.element = element;
		}

        /// <summary>
        /// Returns the total number of pages of all the records
        /// </summary>
        /// <returns></returns>
        public override object eval()
        {
            if (element == null)
            {
                return 0;
            }

            if (element is ArrayList)
            {
                // Rounds up, so 21 items with a page size of 10 gives 3 pages. A page size of 0 or
                // less produces a meaningless page count.
                return (Int32)Math.Ceiling((((ArrayList)element).Count / (Double)pageSize));
            }

            // A single non-list value counts as one page.
            return 1;
        }
	}
}
