/*
 * Removes the item at a 1-based position and returns a new list. A single entity or null is
 * treated as a one-item list, and any other non-list value is rejected in the constructor.
 */
using System;
using PrireNor.EntityManager;
using System.Collections;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for RemoveExpression.
	/// </summary>
	public class RemoveExpression: AbstractXPathExpression
	{
		private string indexToRemove;
		private object collection;
		/// <summary>
		/// RemoveExpression.
		/// </summary>
		/// <param name="collection"></param>
		/// <param name="indexToRemove"></param>
		public RemoveExpression(object collection, string indexToRemove)
		{
			// The index is kept as text, trimmed and stripped of one leading single quote, and is
			// parsed only in eval.
			this.indexToRemove = indexToRemove.Trim();
			this.collection = collection;
			if (collection != null && !(collection is ArrayList) && !(collection is IBaseEntity))
			{
				throw new Exception("Illegal Argument");
			}
			if (this.indexToRemove.StartsWith("'"))
			{
				this.indexToRemove = this.indexToRemove.Substring(1,this.indexToRemove.Length-1);
			}
		}

		public override object eval()
		{
			object elements = this.collection;
			ArrayList items;

			if (elements is ArrayList)
			{
				items =  (ArrayList)elements;
			}
			else
			{
				items = new ArrayList();
				items.Add(elements);
			}
			
			return getNewCollection(items);
		}

		/// <summary>
		/// Returns a new collection without a element
		/// </summary>
		/// <param name="items"></param>
		/// <returns></returns>
		private ArrayList getNewCollection(ArrayList items)
		{
			ArrayList newItems = new ArrayList();
			
			// An empty list returns before parsing, so a malformed index only throws
			// FormatException when there are items.
			if (items.Count == 0)
			{
				return newItems;
			}
			int index = Convert.ToInt32(indexToRemove);
			int count = 1;
			// count runs from 1: for [a, b, c] and index 2 the result is [a, c]. An index of 0 or
			// one past the end copies every item.
			foreach (Object item in items)
			{
				if (count != index)
				{
					newItems.Add(item);
				}
				count ++;
			}
			return newItems;
		}
	}
}
