/*
 * Ordered list of key and value pairs from a with expression; because it is a list, it keeps
 * duplicate keys.
 */
using System.Collections.Generic;

namespace Prirenor.Expression.XPath.Elements
{
    public class XPathWithElements : List<KeyValuePair<string, XPathElement>>
    {
        internal void Add(string key, XPathElement value)
        {
            this.Add(new KeyValuePair<string, XPathElement>(key,value));
        }
    }
}
