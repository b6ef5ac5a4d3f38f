/*
 * Node for a function call: it takes its name and FunctionType from its identifier child at the
 * moment that child is added, and GetArguments extracts the argument nodes.
 */
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Expression.XPath.Elements
{

    public class XPathFunctionElement : XPathElement
    {
        public XPathFunctionType FunctionType { get; private set; }

        /// <summary>
        /// Set by XPathParser when this call is a later symbol of a production whose node is a
        /// post-order container type.
        /// </summary>
        public bool PostOrder { get; set; }

        internal XPathFunctionElement(string type)
            : base(type)
        {
        }

        internal override void AddChild(XPathElement element)
        {
            if (element.IsFunctionIdentifier())
            {
                Token = element.Token;
                FunctionType = XPathFunctionTypes.GetFunctionTypeFromToken(Token);
            }
            base.AddChild(element);
        }

        /// <summary>
        /// If an evaluable child has type Arguments, that child's evaluable children are returned
        /// at once, or null if it has none, and anything gathered before is dropped. Otherwise
        /// every evaluable child that is not an identifier counts as an argument.
        /// </summary>
        public List<XPathElement> GetArguments()
        {
            var results = new List<XPathElement>();            

            foreach (var child in EvaluableChildren())
            {
                if (child.IsFunctionIdentifier())
                {
                    continue;
                }

                if (child.Type == XPathElementTypes.Arguments)
                {
                    var arguments = child.EvaluableChildren();
                    return arguments != null ? arguments.ToList() : null;
                }

                
                results.Add(child);
            }

            return results;
        }
    }

}
