/*
 * Defines the node type of every parse tree, plus the marker classes Filter and Search. The
 * markers only serve as the type argument T, so filter and search trees, caches and factories stay
 * separate. Each Element has a Type naming its grammar rule, an optional Token, and children that
 * point back to it through Parent. Subclasses specialise constants, operators and functions.
 */
using Prirenor.oData.Core.Query.Actions.Parsers.Elements;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.oData.Core.Query.Actions.Parsers.Elements
{
    public class ElementParserType
    {
    }

    public class Filter : ElementParserType
    {
    }

    public class Search : ElementParserType
    {
    }

    public class Element<T>
    {
        /// <summary>
        /// Stays null until the first child is added.
        /// </summary>
        protected List<Element<T>> children;

        public string Type { get; protected set; }
        public virtual string Token { get; set; }

        public List<Element<T>> Children
        {
            get
            {
                return children;
            }
        }

        public bool HasChildren
        {
            get { return children != null && children.Count > 0; }
        }

        public Element<T> Parent { get; set; }

        internal Element(string type)
        {
            Type = type;
        }

        internal Element() { }

        /// <summary>
        /// The child's Parent is overwritten, which is how FilterParser re-homes the children of a
        /// Value node onto the Value's parent.
        /// </summary>
        public virtual void AddChild(Element<T> element)
        {
            if (children == null)
                children = new List<Element<T>>();

            children.Add(element);
            element.Parent = this;
        }

        public void AddChildren(IEnumerable<Element<T>> elements)
        {
            if (children == null)
                children = new List<Element<T>>();

            children.AddRange(elements);

            foreach (var element in elements)
            {
                element.Parent = this;
            }

        }
        /// <summary>
        /// Depth-first pre-order: the node itself comes first, then each child's subtree from left
        /// to right.
        /// </summary>
        public IEnumerable<Element<T>> GetNodes()
        {
            yield return this;
            if (Children == null)
                yield break;

            foreach (var child in Children)
            {
                foreach (var element in child.GetNodes())
                {
                    yield return element;
                }

            }
        }

        public bool IsFunctionIdentifier()
        {
            return ElementTypes.KnownFunctions.Contains(Type);
        }

        public bool IsLambdaFunctionIdentifier()
        {
            return Type == ElementTypes.LambdaFunctionIdentifier;
        }

        public bool IsLambdaVariable()
        {
            return Type == ElementTypes.LambdaVariable;
        }

        public bool IsOperatorIdentifier()
        {
            return ElementTypes.KnownOperatorIdentifiers.Contains(Type);
        }

        public bool IsArgumentValue()
        {
            return Type == ElementTypes.Value;
        }

        public bool IsVariable()
        {
            return Type == ElementTypes.Variable;
        }

        /// <summary>
        /// Leaves out LexicalElement children such as punctuation and keywords. Returns null rather
        /// than an empty sequence when no child was ever added.
        /// </summary>
        public IEnumerable<Element<T>> EvaluableChildren()
        {
            if(Children == null)
            {
                return null;
            }

            return Children.Where(child =>
            {
                if(child is LexicalElement<T>)
                {
                    return false;
                }
                return true;
            });
        }

        /// <summary>
        /// Rebuilds source text by recursively joining leaf tokens. For example, leaves "x" and "y"
        /// joined with "," give "x,y".
        /// </summary>
        internal virtual string CombineTokens(string joinCharacter = "") 
        {
            if (!HasChildren)
            {
                return GetFullToken();
            }
            return string.Join(joinCharacter, Children.Select(e => e.CombineTokens(joinCharacter)).ToArray());
        }
        internal virtual string GetFullToken() => Token;
    }
}
