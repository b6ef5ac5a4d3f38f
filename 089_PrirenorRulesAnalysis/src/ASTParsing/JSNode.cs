/*
 * A tree node for parsed script. Each node holds its production text, the GOLD token for leaves, a
 * node type name, its children and a parent link. AddChild keeps the child and parent links in
 * step. The search methods only ever follow the first child at each level: GetFirstTerminal
 * returns the leftmost leaf, GetFirstValidToken returns the first non-null token on that path, and
 * GetFirstNodeOfType returns the first node on that path whose type matches. ToString joins the
 * leaf token data from left to right.
 */
using GOLD;
using System.Collections.Generic;
using System.Text;

namespace Prirenor.RulesAnalysis.ASTParsing
{
    public class JSNode
    {
        #region Properties

        public string Production { get; set; }
        public Token Token { get; set; }
        public string NodeType { get; set; }
        public List<JSNode> ChildNodes { get; set; }
        public JSNode Parent { get; set; }

        #endregion

        public JSNode()
        {
            ChildNodes = new List<JSNode>();
        }
        public JSNode(Token internalObject) : this()
        {
            Token = internalObject;
        }
        public void AddChild(JSNode child)
        {
            ChildNodes.Add(child);
            // Adding one node to a second parent overwrites Parent, but the node stays in the
            // first parent's ChildNodes.
            child.Parent = this;
        }
        public JSNode GetFirstTerminal()
        {
            var child = this;
            // Follows index 0 only. A node with no children returns itself.
            while (child.ChildNodes.Count > 0)
                child = child.ChildNodes[0];
            return child;
        }
        public override string ToString()
        {
            var sb = new StringBuilder();
            IterateChildToString(this, sb);
            return sb.ToString();
        }
        void IterateChildToString(JSNode node, StringBuilder sb)
        {
            if (node.ChildNodes.Count == 0)
            {
                // A leaf with no token contributes nothing, because appending a null string adds
                // no text.
                sb.Append(node.Token?.Data);
            }
            else
            {
                foreach (var child in node.ChildNodes)
                {
                    IterateChildToString(child, sb);
                }
            }
        }
        public Token GetFirstValidToken()
        {
            return IterateChildForFirstToken(this);
        }
        Token IterateChildForFirstToken(JSNode node)
        {
            Token firstToken = null;

            if (node.ChildNodes.Count == 0)
            {
                return node.Token;
            }
            else
            {
                // Checks the first child's own Token before descending. JSParser builds interior
                // nodes with no Token, so those cause another step down the leftmost path.
                firstToken = node.ChildNodes[0].Token;
                if (firstToken == null)
                {
                    firstToken = IterateChildForFirstToken(node.ChildNodes[0]);
                }
            }

            return firstToken;
        }
        public JSNode GetFirstNodeOfType(string nodeType)
        {
            return IterateChildForFirstNodeOfType(this, nodeType);
        }
        JSNode IterateChildForFirstNodeOfType(JSNode node, string nodeType)
        {
            if (nodeType == node.NodeType) {
                return node;
            }

            if (node.ChildNodes.Count == 0)
            {
                return null;
            }

            // Only the first child is searched. A matching node that sits under a later sibling is
            // never found, and the result is null.
            return IterateChildForFirstNodeOfType(node.ChildNodes[0], nodeType);
        }
    }
}
