/*
 * A node of the parsed expression tree. It holds a type string from XPathElementTypes, a token,
 * and a child list that is created only when the first child is added. Accept walks the tree
 * depth-first with a visitor. The Is* predicates classify a node only by its type string.
 * CombineTokens rebuilds text from a subtree without changing it, while ReduceTokens folds a
 * subtree into one token and drops the children.
 */
namespace Prirenor.Cloud.Catalog.Common.XPath.Elements {
    using System.Collections.Generic;
    using System.Linq;
    using Prirenor.Cloud.Catalog.Common.XPath.Interfaces;

    public class XPathElement {
        /// <summary>
        /// The list stays null until a child is added, and RemoveChildren sets it back to null, so
        /// code that reads it must check HasChildren or test for null.
        /// </summary>
        protected List<XPathElement> children;

        public string Type { get; protected set; }

        public virtual string Token { get; set; }

        public List<XPathElement> Children {
            get { return this.children; }
            internal set { this.children = value; }
        }

        public bool HasChildren {
            get { return this.children != null && this.children.Count > 0; }
        }

        internal XPathElement(string type) {
            this.Type = type;
        }

        internal XPathElement() {
        }

        /// <summary>
        /// The order is PreVisit, then Visit on this node, then Accept on each child in list order,
        /// then PostVisit. Only this node's Visit result is returned; the children's results are
        /// discarded.
        /// </summary>
        internal object Accept(IXPathVisitor visitor) {
            visitor.PreVisit(this);
            var result = visitor.Visit(this);
            if (this.children != null) {
                foreach (var child in this.children) {
                    child.Accept(visitor);
                }
            }

            visitor.PostVisit(this);
            return result;
        }

        internal virtual void AddChild(XPathElement element) {
            if (this.children == null) {
                this.children = new List<XPathElement>();
            }

            this.children.Add(element);
        }

        internal void AddChildren(IEnumerable<XPathElement> elements) {
            if (this.children == null) {
                this.children = new List<XPathElement>();
            }

            this.children.AddRange(elements);
        }

        internal void RemoveChildren() {
            this.children = null;
        }

        public bool IsConstant() {
            return XPathElementTypes.KnownConstants.Contains(this.Type);
        }

        public bool IsArgument() {
            return XPathElementTypes.KnownArguments.Contains(this.Type);
        }

        public bool IsArguments() {
            return this.Type == XPathElementTypes.Arguments;
        }

        public bool IsFunction() {
            return this.Type == XPathElementTypes.Function;
        }

        public bool IsXPathPart() {
            return XPathElementTypes.KnownXpathParts.Contains(this.Type);
        }

        public bool IsXPathExpression() {
            return this.Type == XPathElementTypes.XpathExpression;
        }

        public bool IsXPathFilter() {
            return this.Type == XPathElementTypes.XpathFilterExpression;
        }

        public bool IsWithExpression() {
            return this.Type == XPathElementTypes.WithExpression;
        }

        public bool IsWithElements() {
            return this.Type == XPathElementTypes.WithElements;
        }

        public bool IsWithElement() {
            return this.Type == XPathElementTypes.WithElement;
        }

        public bool IsArgumentValue() {
            return this.Type == XPathElementTypes.Value;
        }

        public bool IsFunctionIdentifier() {
            return XPathElementTypes.KnownFunctions.Contains(this.Type);
        }

        public bool CanContainPostOrderFunction() {
            return XPathElementTypes.KnownPostOrderFunctionContainers.Contains(this.Type);
        }

        /// <summary>
        /// Returns null, not an empty sequence, when there is no child list. Otherwise it returns a
        /// lazy query that leaves out lexical elements and, under a function element, the function
        /// identifier child. The query is evaluated only when enumerated.
        /// </summary>
        public IEnumerable<XPathElement> EvaluableChildren() {
            if (this.Children == null) {
                return null;
            }

            return this.Children.Where(child => {
                if (child is XPathLexicalElement) {
                    return false;
                }

                if (this is XPathFunctionElement && child is XPathFunctionIdentifierElement) {
                    return false;
                }

                return true;
            });
        }

        public virtual string CombineTokens(string joinCharacter = "") {
            // A leaf returns its full token. Otherwise the children's combined tokens are joined
            // recursively; for example, children "a", "/" and "b" with the default "" give "a/b".
            return !this.HasChildren ? this.GetFullToken() : string.Join(joinCharacter, this.Children.Select(e => e.CombineTokens(joinCharacter)).ToArray());
        }

        public virtual string GetFullToken() {
            return this.Token;
        }

        /// <summary>
        /// Works bottom-up: each child is reduced first and then gives its full token. The joined
        /// result becomes this node's token and the children are dropped, so the node ends up a
        /// leaf.
        /// </summary>
        internal void ReduceTokens(string joinCharacter = "") {
            if (!this.HasChildren)
                return;

            this.Token = string.Join(joinCharacter, this.Children.Select(e => {
                e.ReduceTokens(joinCharacter);
                return e.GetFullToken();
            }).ToArray());

            this.RemoveChildren();
        }
    }
}
