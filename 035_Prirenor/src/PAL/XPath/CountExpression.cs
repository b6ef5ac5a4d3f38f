/*
 * Counts the value produced by another expression: an ArrayList yields its Count, null yields 0,
 * and any other value, entity or scalar, counts as one item.
 */
using System.Collections;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Persistence;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.PAL.XPath
{
    public class CountExpression : AbstractXPathExpression
    {
        private object element;

        public CountExpression(object element)
        {
            this.element = element;
            CheckValidCollectionParameter(element);
        }

        public override object eval()
        {
            if (element is ArrayList)
            {
                return ((ArrayList) element).Count;
            }
            if (element is IBaseEntity)
            {
                return 1;
            }
            // A lone scalar counts as one item, so a value of 5 evaluates to 1, not 5.
            if (element != null)
            {
                return 1;
            }
            return 0;
        }
    }
}
