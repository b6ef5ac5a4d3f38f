/*
 * Defines the node kinds of an expression tree for complex XPath expressions. Each kind implements
 * INode with a Parent link, a fixed NodeType tag and a Children list. Container nodes (function,
 * filter, parentheses) keep an internal list that changes only through AddChild and RemoveChild.
 * Operator nodes expose their operands through typed properties and ignore AddChild and
 * RemoveChild. Rule and name nodes are leaves with no children. Whenever AddChild or an operand
 * setter attaches a node, it also points that node's Parent back at the receiver, so the tree can
 * be walked in both directions as long as nodes are attached through these members.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes
{
    /// <summary>
    /// Function-call node with a fixed name, a single Argument slot and a separate child list.
    /// </summary>
    public class FunctionXPathNode : INode
    {
        private INode _parent;
        private INode _internalArgument;
        private readonly string _functionName;
        private readonly List<INode> _children = new List<INode>();

        public FunctionXPathNode(INode parentNode, string functionName)
        {
            _parent = parentNode;
            _functionName = functionName;
        }

        public string FunctionName
        {
            get { return _functionName; }
        }

        /// <summary>
        /// The Argument is stored apart from _children, so a node set here is not returned by
        /// Children unless it is also passed to AddChild.
        /// </summary>
        public INode Argument
        {
            get
            {
                return _internalArgument;
            }
            set
            {
                // Assigning null empties the slot but leaves the previous argument's Parent still
                // pointing at this node.
                _internalArgument = value;
                if (_internalArgument != null)
                {
                    _internalArgument.Parent = this;
                }
            }
        }

        public INode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public NodeType NodeType
        {
            get { return NodeType.XPathFunction; }
        }

        public List<INode> Children
        {
            get
            {
                // Returns a new copy on each call, so callers can change the result without
                // altering this node; real changes must go through AddChild or RemoveChild.
                return new List<INode>(_children);
            }
        }

        public void AddChild(INode node)
        {
            // A node already in the list, as judged by List.Contains, is not added twice, but its
            // Parent is set again either way, so re-adding an existing child is harmless.
            if (!_children.Contains(node))
            {
                _children.Add(node);
            }
            node.Parent = this;
        }

        public void RemoveChild(INode node)
        {
            // List.Remove just returns false when the node is not a child here, yet Parent is
            // still set to null afterwards.
            _children.Remove(node);
            node.Parent = null;
        }
    }

    /// <summary>
    /// Filter node with the same copy-on-read Children and duplicate-free AddChild rules as
    /// FunctionXPathNode, but with no name or argument.
    /// </summary>
    public class FilterXPathNode : INode
    {
        private INode _parent;
        private readonly List<INode> _children = new List<INode>();

        public FilterXPathNode(INode parentNode)
        {
            _parent = parentNode;
        }

        public INode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public NodeType NodeType
        {
            get { return NodeType.Filter; }
        }

        public List<INode> Children
        {
            get
            {
                return new List<INode>(_children);
            }
        }

        public void AddChild(INode node)
        {
            if (!_children.Contains(node))
            {
                _children.Add(node);
            }
            node.Parent = this;
        }

        public void RemoveChild(INode node)
        {
            _children.Remove(node);
            node.Parent = null;
        }
    }

    /// <summary>
    /// Leaf node that carries a Rule object in the tree.
    /// </summary>
    public class RuleNode : INode
    {
        private INode _parent;
        private readonly Entities.PrireNorObjects.Rules.Rule _rule;

        public RuleNode(INode parentNode, Entities.PrireNorObjects.Rules.Rule rule)
        {
            _parent = parentNode;
            _rule = rule;
        }

        [PersistenceEngine.Attributes.ReferencingMethodAttribute(PersistenceEngine.Attributes.ReferencingMethodType.ById), 
         PersistenceEngine.Attributes.ReferenceRelationUsedAttribute(true)]
        public Entities.PrireNorObjects.Rules.Rule Rule
        {
            get { return _rule; }
        }

        public INode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public NodeType NodeType
        {
            get { return NodeType.Rule; }
        }

        public List<INode> Children
        {
            // Leaf nodes return null rather than an empty list, so code that walks Children must
            // test for null before iterating.
            get { return null; }
        }

        /// <summary>
        /// Does nothing, because a rule node holds no children.
        /// </summary>
        public void AddChild(INode node)
        {
        }

        public void RemoveChild(INode node)
        {
        }
    }

    /// <summary>
    /// Leaf node that carries one string value.
    /// </summary>
    public class NameNode : INode
    {
        private INode _parentNode;
        private readonly string _value;

        public NameNode(INode parentNode, string value)
        {
            _parentNode = null;
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }

        public INode Parent
        {
            get { return _parentNode; }
            set { _parentNode = value; }
        }

        public NodeType NodeType
        {
            get { return NodeType.Name; }
        }

        public List<INode> Children
        {
            get { return null; }
        }

        public void AddChild(INode node)
        {}

        public void RemoveChild(INode node)
        {}
    }

    /// <summary>
    /// Operator node with exactly two operand slots; its operator type and display text are fixed
    /// at construction.
    /// </summary>
    public class BinaryOperatorNode : INode
    {
        #region Attributes

        private INode _parent;
        private INode _leftOperand;
        private INode _rightOperand;
        private readonly BinaryOperatorType _operatorType;
        private readonly string _operatorDesc;

        #endregion

        #region Constructors

        public BinaryOperatorNode(INode parentNode, BinaryOperatorType operatorType, string operatorDesc)
        {
            _parent = parentNode;
            _leftOperand = _rightOperand = null;
            _operatorType = operatorType;
            _operatorDesc = operatorDesc;
        }

        #endregion

        #region Properties

        public BinaryOperatorType OperatorType
        {
            get { return _operatorType;  }
        }

        public string OperatorDesc
        {
            get { return _operatorDesc;  }
        }

        #endregion

        #region INode Members

        public INode Parent
        {
            get
            {
                return _parent;
            }

            set
            {
                _parent = value;
            }
        }

        public NodeType NodeType
        {
            get { return NodeType.BinaryOperator; }
        }

        public List<INode> Children
        {
            get
            {
                // The list always has two entries, left then right, and an operand not yet set
                // appears as null. A new list is built on each call, so editing it does not change
                // the operands.
                var children = new List<INode> { _leftOperand, _rightOperand };
                return children;
            }
        }

        /// <summary>
        /// Operands are attached only through LeftOperand and RightOperand; AddChild and
        /// RemoveChild do nothing on this node.
        /// </summary>
        public void AddChild(INode node)
        {
        }

        public void RemoveChild(INode node)
        {
        }

        #endregion

        #region Internal stuff

        public INode LeftOperand
        {
            get { return _leftOperand; }
            set
            {
                // Setting an operand makes this node its parent; replacing an operand leaves the
                // old operand's Parent unchanged.
                _leftOperand = value;
                if (_leftOperand != null)
                {
                    _leftOperand.Parent = this;
                }
            }
        }

        public INode RightOperand
        {
            get { return _rightOperand; }
            set
            {
                _rightOperand = value;
                if (_rightOperand != null)
                {
                    _rightOperand.Parent = this;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Operator node with a single operand, exposed as Operand although it is stored in
    /// _leftOperand.
    /// </summary>
    public class UnaryOperatorNode : INode
    {
        #region Attributes

        private INode _parent;
        private INode _leftOperand;
        private readonly UnaryOperatorType _operatorType;
        private readonly string _operatorDesc;

        #endregion

        #region Constructors

        public UnaryOperatorNode(INode parentNode, UnaryOperatorType operatorType, string operatorDesc)
        {
            _parent = parentNode;
            _leftOperand = null;
            _operatorType = operatorType;
            _operatorDesc = operatorDesc;
        }

        #endregion

        #region Properties

        public UnaryOperatorType OperatorType
        {
            get { return _operatorType; }
        }

        public string OperatorDesc
        {
            get { return _operatorDesc; }
        }

        #endregion

        #region INode Members

        public INode Parent
        {
            get
            {
                return _parent;
            }

            set
            {
                _parent = value;
            }
        }

        public NodeType NodeType
        {
            get { return NodeType.UnaryOperator; }
        }

        public List<INode> Children
        {
            get
            {
                // Single-entry list holding the operand, or holding null if no operand has been
                // set.
                var children = new List<INode> { _leftOperand };
                return children;
            }
        }

        #endregion

        #region Internal stuff

        public INode Operand
        {
            get { return _leftOperand; }
            set
            {
                _leftOperand = value;
                if (_leftOperand != null)
                {
                    _leftOperand.Parent = this;
                }
            }
        }

        public void AddChild(INode node)
        {
        }

        public void RemoveChild(INode node)
        {
        }

        #endregion
    }

    /// <summary>
    /// Operator node with one left operand and a list of right operands.
    /// </summary>
    public class NAryOperatorNode : INode
    {
        #region Attributes

        private INode _parent;
        private INode _leftOperand;
        private List<INode> _rightOperandNodes;
        private readonly NAryOperatorType _operatorType;
        private readonly string _operatorDesc;

        #endregion

        #region Constructors

        public NAryOperatorNode(INode parentNode, NAryOperatorType operatorType, string operatorDesc)
        {
            _parent = parentNode;
            _leftOperand = null;
            _rightOperandNodes = null;
            _operatorType = operatorType;
            _operatorDesc = operatorDesc;
        }

        #endregion

        #region Properties

        public NAryOperatorType OperatorType
        {
            get { return _operatorType; }
        }

        public string OperatorDesc
        {
            get { return _operatorDesc; }
        }

        #endregion

        #region INode Members

        public INode Parent
        {
            get
            {
                return _parent;
            }

            set
            {
                _parent = value;
            }
        }

        public NodeType NodeType
        {
            get { return NodeType.NAryOperator; }
        }

        public List<INode> Children
        {
            get
            {
                // Order is the left operand first, then the right operands in list order; for
                // example, left A with right [B, C] gives [A, B, C]. RightOperandList must be
                // assigned before this is read, because AddRange needs a non-null collection.
                List<INode> children = new List<INode> {_leftOperand};
                children.AddRange(_rightOperandNodes);
                return children;
            }
        }

        #endregion

        #region Internal stuff

        public INode LeftOperand
        {
            get { return _leftOperand; }
            set
            {
                _leftOperand = value;
                if (_leftOperand != null)
                {
                    _leftOperand.Parent = this;
                }
            }
        }

        public List<INode> RightOperandList
        {
            get { return _rightOperandNodes; }
            set
            {
                // The setter copies the incoming list, so later changes to the caller's list are
                // not seen here. The getter returns this stored copy itself, so edits made through
                // it do change the node, but items added that way do not get their Parent set.
                _rightOperandNodes = new List<INode>(value);
                foreach (INode right in _rightOperandNodes)
                {
                    right.Parent = this;
                }
            }
        }

        public void AddChild(INode node)
        {
        }

        public void RemoveChild(INode node)
        {
        }

        #endregion

    }

    /// <summary>
    /// Grouping node for a parenthesised subexpression, with the same child-list rules as the
    /// filter node.
    /// </summary>
    public class ParenthesesNode : INode
    {
        private INode _parent;
        private readonly List<INode> _children = new List<INode>();

        public ParenthesesNode(INode parentNode)
        {
            _parent = parentNode;
        }

        public INode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        public NodeType NodeType
        {
            get { return NodeType.Parentheses; }
        }

        public List<INode> Children
        {
            get
            {
                return new List<INode>(_children);
            }
        }

        public void AddChild(INode node)
        {
            if (!_children.Contains(node))
            {
                _children.Add(node);
            }
            node.Parent = this;
        }

        public void RemoveChild(INode node)
        {
            _children.Remove(node);
            node.Parent = null;
        }
    }

}
