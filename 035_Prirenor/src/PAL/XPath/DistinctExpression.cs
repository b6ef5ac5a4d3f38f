/*
 * Removes duplicates from a value produced by another expression and always returns an ArrayList,
 * wrapping a single value and turning null into an empty list.
 */
using System.Collections;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
    public class DistinctExpression : AbstractXPathExpression
    {
        private readonly object _collection;

        public DistinctExpression(object collection)
        {
            _collection = collection;
        }

        public override object eval()
        {

            if (_collection is ArrayList)
            {
                var result = new ArrayList();
                foreach (object item in (ArrayList)_collection)
                {
                    // Contains compares with Equals against every kept item, so the first
                    // occurrence wins and input order is preserved, e.g. [a, b, a] becomes [a, b].
                    if (!result.Contains(item))
                    {
                        result.Add(item);
                    }
                }

                return result;
            }
            if (_collection == null)
            {
                return new ArrayList();
            }

            // A non-list value becomes a one-item list rather than being passed through.
            return new ArrayList { _collection };
        }
    }

}
