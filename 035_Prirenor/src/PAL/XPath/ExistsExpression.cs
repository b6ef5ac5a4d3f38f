using System.Collections;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
    public class ExistsExpression : AbstractXPathExpression
    {
        private object collection;

        public ExistsExpression(object collection)
        {
            this.collection = collection;
            CheckValidCollectionParameter(collection);
        }

        public override object eval()
        {
            object test = collection;
            // Null does not exist, a list exists only when it has at least one item, and any other
            // non-null value exists.
            if (test == null)
            {
                return false;
            }
            if (test is ArrayList)
            {
                return ((ArrayList) test).Count > 0;
            }
            return true;
        }
    }
}
