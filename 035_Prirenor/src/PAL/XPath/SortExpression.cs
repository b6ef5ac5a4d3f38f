/*
 * Sorts a list of entities by comma-separated paths, each optionally followed by a space and desc,
 * and returns a new ArrayList. Null yields an empty list and a non-list value yields a one-item
 * list. An empty sort column returns the same list, unsorted.
 */
using System;
using PrireNor.EntityManager;
using PrireNor.PAL.Util;
using System.Collections;
using System.Collections.Generic;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for SortExpression.
	/// </summary>
	public class SortExpression: AbstractXPathExpression
	{
		private object element;
		private string sortColumn;

		public SortExpression(object element, string sortColumn):base()
		{
			this.element = element;
			this.sortColumn = XPathUtil.removeQuotes(sortColumn);
			
			CheckValidCollectionParameter(element);
		}

		/// <summary>
		/// Sort the collection
		/// </summary>
		/// <returns></returns>
		public override object eval()
		{
			if (element == null)
			{
				return new ArrayList();
			}
			ArrayList collection = element as ArrayList;

			if (collection != null)
			{
				if (!String.IsNullOrEmpty(sortColumn))
				{
					// ToArray with IBaseEntity requires every item to be an entity, and any other
					// item makes the cast throw.
					IBaseEntity[] arr = (IBaseEntity[])collection.ToArray(typeof(IBaseEntity));
					List<BaseEntityComparerUnit> comparers = new List<BaseEntityComparerUnit>();
					foreach (string singleSortColumn in sortColumn.Split(',')) {
						// For "name desc,age" this builds name descending, then age ascending. Any
						// second token other than desc sorts ascending, and an empty first token
						// adds no key.
						string[] singleSortParameters = singleSortColumn.Split(' ');
						string xpath = singleSortParameters[0];
						bool ascending = true;
						if (singleSortParameters.Length > 1)
						{
							ascending = !String.Equals(singleSortParameters[1], "desc", StringComparison.OrdinalIgnoreCase);
						}
						if (!string.IsNullOrEmpty(xpath)) {
							comparers.Add(new BaseEntityComparerUnit(xpath, ascending));
						}
					}
					// Array.Sort is not stable, so creation time and then id are appended as final
					// keys to give equal entries a fixed order.
					comparers.Add(new BaseEntityComparerUnit("baCreatedTime", true));
					comparers.Add(new BaseEntityComparerUnit("id", true));
					
					Array.Sort(arr, new BaseEntityComparer(comparers));
					collection = new ArrayList(arr);
				}

				return collection;
			}

			return new ArrayList(){element};
		}
	}
}
