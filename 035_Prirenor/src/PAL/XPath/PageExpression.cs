using System;
using System.Collections;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for PageExpression.
	/// </summary>
	public class PageExpression: AbstractXPathExpression
	{
		private object element;
		private int page;
		private int pageSize;

		/// <summary>
		/// Gets the pageSize item(s) of the collection at the given page
		/// </summary>
		/// <param name="collection"></param>
		/// <param name="page"></param>
		/// <param name="pageSize"></param>
		public PageExpression(object collection, int page, int pageSize)
		{
			this.element = collection;
			this.page = page;
			this.pageSize = pageSize;
			CheckValidCollectionParameter(collection);
		}

		public override object eval()
		{
			if (element is ArrayList)
			{										
				// A page size of zero or less turns paging off and returns the whole list.
				if (pageSize <= 0)
				{
					return element;
				}
				ArrayList arr = (ArrayList)element;
						
				ArrayList returnArray = new ArrayList(pageSize);
				int j = 0;
				// Pages start at 1. For page 3 with size 10, items 21 to 30 in 1-based order are
				// returned.
				int startIndex = pageSize * (page-1);
				int converted = 0;
				foreach(Object item in arr)
				{
					converted++;
					// A page past the end gives an empty list.
					if (converted > startIndex)
					{
						if (converted - startIndex > pageSize)
						{
							break;
						}
						returnArray.Add(item);
						j++;
					}
				}	
				return returnArray;
			}

			// A single non-list value is wrapped into a one-item list.
			return new ArrayList(){element};
		}
	}
}
