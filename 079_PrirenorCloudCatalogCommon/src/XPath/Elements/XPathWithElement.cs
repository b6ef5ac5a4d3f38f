/*
 * Reads the parts of a parsed "with" construct from fixed child positions: child 1 is the
 * argument, and child 3 holds one or several key/value bindings.
 */
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Cloud.Catalog.Common.XPath.Elements
{
    /// <summary>
    /// A list rather than a dictionary, so bindings keep their order and a repeated key appears
    /// twice.
    /// </summary>
    public class XPathWithElements : List<KeyValuePair<string, XPathElement>>
    {
        internal void Add(string key, XPathElement value)
        {
            base.Add(new KeyValuePair<string, XPathElement>(key, value));
        }
    }

    public sealed class XPathWithElement : XPathElement
    {
        internal XPathWithElement(string type) : base(type) { }

        public XPathElement WithArgument
        {
            get
            {
                return Children[1];
            }
        }

        /// <summary>
        /// Rebuilt on every read. When child 3 groups several bindings, each evaluable child of it
        /// is one binding; otherwise child 3 is the single binding.
        /// </summary>
        public XPathWithElements WithElements
        {
            get
            {
                XPathWithElements result = new XPathWithElements();
                XPathElement root = Children[3];
                if (root.IsWithElements())
                {
                    IEnumerable<XPathElement> withChildren = root.EvaluableChildren();
                    result.AddRange(withChildren.Select(c => ParseWithElement(c)));
                }
                else
                {
                    result.Add(ParseWithElement(root));
                }
                return result;
            }
        }

        /// <summary>
        /// Uses children 0 and 2 and skips child 1. The key is child 0's tokens joined with no
        /// spaces. When the value starts with a lexical "." token, its first evaluable child is
        /// taken instead.
        /// </summary>
        private static KeyValuePair<string, XPathElement> ParseWithElement(XPathElement element)
        {
            XPathElement[] children2 = element.Children.ToArray();
            string key = children2[0].CombineTokens("");
            XPathElement with = children2[2];
            if (with.HasChildren && with.Children[0] is XPathLexicalElement && with.Children[0].Token == ".")
            {
                with = with.EvaluableChildren().First();
            }
            return new KeyValuePair<string, XPathElement>(key, with);
        }
    }
}
