/*
 * Base node of the XPath syntax tree built by XPathParser: each node carries a type name taken
 * from the grammar, an optional Token text and a lazily created child list. The parser fills nodes
 * through AddChild, AddChildren and ReduceTokens. The Is* predicates classify a node by checking
 * Type against the names and sets in XPathElementTypes. CombineTokens rebuilds source-like text
 * from a subtree, and Accept walks it with an IXPathVisitor.
 */
using System.Collections.Generic;
using System.Linq;
using Prirenor.Expression.XPath.Elements;
using Prirenor.Expression.XPath.Interfaces;

namespace Prirenor.Expression.XPath.Elements
{
    public class XPathElement
    {
        public string Type { get; protected set; }
        /// <summary>
        /// Stays null until the first AddChild or AddChildren call, and RemoveChildren sets it back
        /// to null, so callers test HasChildren rather than Children.Count.
        /// </summary>
        protected List<XPathElement> children;

        public virtual string Token { get; set; }
        

        public List<XPathElement> Children
        {
            get
            {
                return children;
            }
            internal set
            {
                this.children = value;
            }
        }


        public bool HasChildren
        {
            get { return children != null && children.Count > 0; }
        }

        internal XPathElement(string type)
        {
            this.Type = type;
        }

        internal XPathElement()
        {

        }

        /// <summary>
        /// Visit is bound at compile time to the XPathElement overload for every node, whatever its
        /// subclass. Only this node's Visit result is returned; the results of the children's
        /// Accept calls are dropped.
        /// </summary>
        internal object Accept(IXPathVisitor visitor)
        {
            visitor.PreVisit(this);
            var resutl = visitor.Visit(this);

            if (children != null)
            {
                foreach (var child in children)
                {
                    child.Accept(visitor);
                }
            }

            visitor.PostVisit(this);

            return resutl;
        }

        internal virtual void AddChild(XPathElement element)
        {
            if (children == null)
            {
                children = new List<XPathElement>();
            }

            children.Add(element);
        }

        internal void AddChildren(IEnumerable<XPathElement> elements)
        {
            if (children == null)
            {
                children = new List<XPathElement>();
            }

            children.AddRange(elements);
        }

        internal void  RemoveChildren()
        {
 	        this.children = null;
        }

        public bool IsConstant()
        {
            return XPathElementTypes.KnownConstants.Contains(Type);
        }

        public bool IsOperator()
        {
            return XPathElementTypes.KnownOperators.Contains(Type);
        }

        public bool IsArgument()
        {
            return XPathElementTypes.KnownArguments.Contains(Type);
        }

        public bool IsArguments()
        {
            return Type == XPathElementTypes.Arguments;
        }
        
        public bool IsFunction()
        {
            return Type == XPathElementTypes.Function;
        }


        public bool IsXPathPart()
        {
            return XPathElementTypes.KnownXpathParts.Contains(Type);
        }

        public bool IsXPathExpression()
        {
            return Type == XPathElementTypes.XpathExpression;
        }

        public bool IsXPathFilter()
        {
            return Type == XPathElementTypes.XpathFilterExpression;
        }

        public bool IsWithExpression()
        {
            return Type == XPathElementTypes.WithExpression;
        }

        public bool IsWithElements()
        {
            return Type == XPathElementTypes.WithElements;
        }

        public bool IsWithElement()
        {
            return Type == XPathElementTypes.WithElement;
        }

        public bool IsArgumentValue()
        {
            return Type == XPathElementTypes.Value;
        }

        public bool IsFunctionIdentifier()
        {
            return XPathElementTypes.KnownFunctions.Contains(Type);
        }

        public bool CanContainPostOrderFunction()
        {
            return XPathElementTypes.KnownPostOrderFunctionContainers.Contains(Type);
        }

        public bool IsEmbeddedXPathExpression()
        {
            return IsXPathExpression() && HasChildren && Children[0].Token == "<";
        }

        /// <summary>
        /// Returns null when the child list is null. Otherwise it lazily filters out lexical
        /// elements and, on a function element, its identifier child, leaving the children that
        /// carry meaning.
        /// </summary>
        public IEnumerable<XPathElement> EvaluableChildren()
        {
            return Children == null
                       ? null
                       : Children.Where(
                           child => !((child is XPathLexicalElement) ||
                                      (this is XPathFunctionElement && child is XPathFunctionIdentifierElement)));
        }
        
        /// <summary>
        /// Leaves return GetFullToken. Inside InArgument or NegatedArgument nodes the children are
        /// joined with a space, but the caller's joinCharacter, kept in enterJoinCharacter, is
        /// still passed down, so the space applies at this level only. A NegatedArgument with plain
        /// leaves not and x gives "not x" even for an empty joinCharacter.
        /// </summary>
        public virtual string CombineTokens(string joinCharacter = "")
        {
            var enterJoinCharacter = string.Copy(joinCharacter);
            if (!HasChildren)
            {
                return GetFullToken();
            }

            if (this.Type == "InArgument" || this.Type == "NegatedArgument")
            {
                joinCharacter = " ";
            }

            return string.Join(joinCharacter, Children.Select(e =>
                                                                      {
                return e.CombineTokens(enterJoinCharacter);
            }).ToArray());
        }

        public virtual string GetFullToken()
        {
            return Token;
        }

        /// <summary>
        /// Collapses the subtree into this node's Token: each child is reduced first, then the
        /// children's full tokens are joined and the child list is dropped, so HasChildren turns
        /// false. Operator children add padded text, so plain leaves a and b around an operator =
        /// joined with "" give "a = b".
        /// </summary>
        internal void ReduceTokens(string joinCharacter = "")
        {
            if(!HasChildren)
            {
                return;
            }
            Token =  string.Join(joinCharacter, Children.Select(e=>{
                                    e.ReduceTokens(joinCharacter);
                                    return e.GetFullToken();
            }).ToArray());
 
            RemoveChildren();
        }

    }
}
