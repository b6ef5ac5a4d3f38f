/*
 * Tests whether a value is an empty ArrayList; null and non-list values are not considered empty.
 */
using System.Collections;
using PrireNor.PAL.XPath.Parser;
namespace PrireNor.PAL.XPath
{
	public class EmptyExpression : AbstractXPathExpression
	{
		private object collection;

		public EmptyExpression(object collection)
		{
			this.collection = collection;
			CheckValidCollectionParameter(collection);
		}

		public override object eval()
		{
			object test = collection;
			if (test == null)
			{
				// Null counts as not empty, so null does not evaluate to true here.
				return false;
			}
			if (test is ArrayList)
			{
				return ((ArrayList) test).Count == 0;
			}
			return false;
		}
	}
}
