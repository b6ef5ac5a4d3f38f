/*
 * Node for a with expression, read through fixed child positions: index 1 is the argument, and
 * index 3 holds either a WithElements list or a single element. Each of these elements is turned
 * into a key and value pair.
 */
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Expression.XPath.Elements
{
    using System.Collections.Generic;
    using System.Linq;

    public sealed class XPathWithElement : XPathElement
    {
        internal XPathWithElement(string type)
            : base(type)
        {
        }

        public XPathElement WithArgument { get { return Children[1]; } }

        public XPathWithElements WithElements
        {

            get
            {
                XPathWithElements returns = new XPathWithElements();
                // A new list is built on every read, so changes to the returned list do not reach
                // the tree.
                var withAgument = Children[3];
                if (withAgument.IsWithElements())
                {
                    var withElements = withAgument.EvaluableChildren();
                    returns.AddRange(withElements.Select(ParseWithElement));
                }
                else
                {
                    returns.Add(ParseWithElement(withAgument));
                }

                return returns;
            }
        }

        /// <summary>
        /// Uses child 0 as the key, rendered by CombineTokens, and child 2 as the value. When the
        /// value's first child is a lexical "." token, the value's first evaluable child replaces
        /// it.
        /// </summary>
        private static KeyValuePair<string, XPathElement> ParseWithElement(XPathElement element)
        {
            var withElements = element.Children.ToArray();
            var withElementKey = withElements[0].CombineTokens();
            var withElementValue = withElements[2];
            
            if (withElementValue.HasChildren && withElementValue.Children[0] is XPathLexicalElement &&
                withElementValue.Children[0].Token == ".")
            {
                withElementValue = withElementValue.EvaluableChildren().First();
            }

            return new KeyValuePair<string, XPathElement>(withElementKey, withElementValue);
        }
    }
}
