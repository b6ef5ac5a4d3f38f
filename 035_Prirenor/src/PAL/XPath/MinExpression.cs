/*
 * Returns the smallest of the boxed int, float, double, short, decimal or DateTime items in an
 * ArrayList. Any value that is not a list is returned as it is.
 */
using System;
using System.Collections;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
	/// <summary>
	/// Summary description for minExpression.
	/// </summary>
	public class MinExpression: AbstractXPathExpression
	{
		private object collection;

		public MinExpression(object collection)
		{
			this.collection = collection;
		}

		public override object eval()
		{
			// temp holds the best item so far. It stays null, and null is returned, for an empty
			// list or when no item has one of the handled types.
			object temp = null;
			ArrayList elements;
			if (collection is ArrayList)
			{
				elements = (ArrayList)collection;				
			}
			else
			{
				return collection;
			}
			for (int i=0; i<elements.Count; i++)
			{
				object item = elements[i];
				// Nullable values box as their underlying type, so a plain boxed int matches here.
				// Null items match no branch and are skipped, and so are items of other types such
				// as strings.
				if (item is Nullable<int>)
				{
					if (temp == null)
					{
						temp = item;
					}
					else if (((Nullable<int>)temp).Value > ((Nullable<int>)item).Value)
					{
						temp = item;
					}
				}
				else if (item is Nullable<float>)
				{
					if (temp == null)
					{
						temp = item;
					}
					else if (((Nullable<float>)temp).Value > ((Nullable<float>)item).Value)
					{
						temp = item;
					}
				}
				else if (item is Nullable<double>)
				{
					if (temp == null)
					{
						temp = item;
					}
					else if (((Nullable<double>)temp).Value > ((Nullable<double>)item).Value)
					{
						temp = item;
					}
				}
				else if (item is Nullable<short>)
				{
					if (temp == null)
					{
						temp = item;
					}
					else if (((Nullable<short>)temp).Value > ((Nullable<short>)item).Value)
					{
						temp = item;
					}
				}
				else if (item is Nullable<decimal>)
				{
					if (temp == null)
					{
						temp = item;
					}
					else if (((Nullable<decimal>)temp).Value > ((Nullable<decimal>)item).Value)
					{
						temp = item;
					}
				}
				else if (item is DateTime)
				{
					if (temp == null)
					{
						temp = item;
					}
					else if (((DateTime)temp) > ((DateTime)item))
					{
						temp = item;
					}
				}
			}
			return temp;
		}
	}
}
