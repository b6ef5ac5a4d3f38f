/*
 * A function-call node. It takes its name and function type from the identifier child as that
 * child is added, and GetArguments gives the argument nodes for evaluation.
 */
namespace Prirenor.Cloud.Catalog.Common.XPath.Elements {
    using System.Collections.Generic;
    using System.Linq;

    public class XPathFunctionElement : XPathElement {
        public XPathFunctionType FunctionType { get; private set; }

        public bool PostOrder { get; set; }

        internal XPathFunctionElement(string type) : base(type) { }

        internal override void AddChild(XPathElement element) {
            // The identifier still goes into the child list, where EvaluableChildren hides it. If
            // several identifiers are added, the last one sets the name and type.
            if (element.IsFunctionIdentifier()) {
                this.Token = element.Token;
                this.FunctionType = XPathFunctionTypes.GetFunctionTypeFromToken(this.Token);
            }

            base.AddChild(element);
        }

        /// <summary>
        /// When an Arguments child is found, its evaluable children are returned at once, or null
        /// if it has none, and anything already collected is dropped. Otherwise every
        /// non-identifier evaluable child is returned as an argument.
        /// </summary>
        public List<XPathElement> GetArguments() {
            var arguments = new List<XPathElement>();
            var children = this.EvaluableChildren();
            foreach (var child in children) {
                if (!child.IsFunctionIdentifier()) {
                    if (child.Type == XPathElementTypes.Arguments) {
                        var evaluableChildren = child.EvaluableChildren();
                        return evaluableChildren != null ? evaluableChildren.ToList() : null;
                    }

                    arguments.Add(child);
                }
            }

            return arguments;
        }
    }
}
