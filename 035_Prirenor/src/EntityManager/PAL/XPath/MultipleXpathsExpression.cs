using System.Collections;
using PrireNor.PAL.XPath.Parser;

namespace PrireNor.EntityManager.PAL.XPath
{
    /// <summary>
    /// MultipleXpathValues(xpath1, xpath2, ...): the values of its arguments, in order, as one list.
    /// </summary>
    internal class MultipleXpathsExpression : AbstractXPathExpression
    {
        private readonly object[] _values;

        public MultipleXpathsExpression(object[] values)
        {
            _values = values;
        }

        public override object eval()
        {
            return new ArrayList(_values);
        }
    }
}
