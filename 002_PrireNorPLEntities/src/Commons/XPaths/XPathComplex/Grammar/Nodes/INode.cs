/*
 * Tree node contract: each node exposes a settable parent, its node type and a list of children.
 */
using System.Collections.Generic;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes
{
    public interface INode
    {
        INode Parent { get; set; }
        NodeType NodeType {get;}
        List<INode> Children {get;}
        void AddChild(INode node);
        void RemoveChild(INode node);
    }
}
