using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Prirenor.BusinessEntities.Systems;

namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// node for a Table tree
    /// </summary>
    public class TableNode : ClassTree
    {
        /// <summary>
        /// TableType memeber getter and setter
        /// </summary>
		public TableType TableType { get => _tableType; set => _tableType = value; }

        /// <summary>
        /// IsLinked member getter
        /// </summary>
		public bool IsLinked => _isLinked;

        /// <summary>
        /// Links getter
        /// </summary>
		public Link[] Links => _links.ToArray();

        /// <summary>
        /// Right Link getter and setter
        /// </summary>
		public Link RightLink { get => _rightLink; set => _rightLink = value; }

        /// <summary>
        /// Left link getter and setter
        /// </summary>
		public Link LeftLink { get => _leftLink; set => _leftLink = value; }

        /// <summary>
        /// XmlNode attribute getter and setter
        /// </summary>
		public XmlNode XmlNode { get => _xmlNode; set => _xmlNode = value; }

        /// <summary>
        /// SavedToVariable attribute getter and setter
        /// </summary>
		public bool SavedToVariable { get => _savedToVariable; set => _savedToVariable = value; }

        /// <summary>
        /// Add Select attribute getter and setter. Add select sentence to query
        /// </summary>
		public bool AddSelectValue { get => _addSelectValue; set => _addSelectValue = value; }

        /// <summary>
        /// The left context of this node. If this node has a left context, then that node will have this node as Parent.
        /// </summary>
        public TableNode LeftContext { get => _leftContext; set => _leftContext = value; }

        /// <summary>
        /// Node Type member getter and setter
        /// </summary>
		public NodeType NodeType { get => _nodeType; set => _nodeType = value; }

        /// <summary>
        /// Name Space member getter and setter
        /// </summary>
		public string NameSpace { get => _nameSpace; set => _nameSpace = value; }

        /// <summary>
        /// Nullable member getter and setter
        /// </summary>
		public bool Nullable { get => _nullable; set => _nullable = value; }

        /// <summary>
        /// Value type for the node
        /// </summary>
		public string ValueType { get => _valueType; set => _valueType = value; }

        /// <summary>
        /// Number of attributes inside the tree
        /// </summary>
        public int ChildAttributeCount { get => _serializationAttributeCount; set => _serializationAttributeCount = value; }

        /// <summary>
        /// Record action member getter and setter
        /// </summary>
        public NewRecordAction RecordAction { get => _recordAction; set => _recordAction = value; }

        /// <summary>
        /// Serialization type member getter and setter. If XML, Web services defines a node serialization type as XML .
        /// </summary>
        public SerializationType SerializationType { get => _serializationType; set => _serializationType = value; }

        /// <summary>
        /// Left links count member getter
        /// </summary>
		public int LeftLinksCount => _leftLinksCount;

        /// <summary>
        /// List of links
        /// </summary>
        private readonly List<Link> _links = new List<Link>();

        /// <summary>
        /// Right Link in the graphical interface
        /// </summary>
        private Link _rightLink;

        /// <summary>
        /// Left link in the graphical interface
        /// </summary>
        private Link _leftLink;

        /// <summary>
        /// Table type definition
        /// </summary>
        private TableType _tableType;

        /// <summary>
        /// Defines if node is linked
        /// </summary>
        private bool _isLinked;

        /// <summary>
        /// Xml database node reference
        /// </summary>
        private XmlNode _xmlNode;

        /// <summary>
        /// This node has been saved in a variable that can be reused?
        /// </summary>
        private bool _savedToVariable;

        /// <summary>
        /// Determines if a node is marked with select value
        /// </summary>
        private bool _addSelectValue;

        /// <summary>
        /// The left context of this node. If this node has a left context, then that node will have this node as Parent.
        /// </summary>
        private TableNode _leftContext;

        /// <summary>
        /// Mapping node type
        /// </summary>
        private NodeType _nodeType;

        /// <summary>
        /// Node specific namespace
        /// </summary>
        private string _nameSpace;

        /// <summary>
        /// The variable name that is storing a function's results
        /// </summary>
        private string _functionResultVariableName;

        /// <summary>
        /// Indicates if the node can be nullified / is nullable or not
        /// </summary>
        private bool _nullable;

        /// <summary>
        /// Sets the value type for the node
        /// </summary>
        private string _valueType = "string";

        /// <summary>
        /// Sets/Gets the enlisted operation for a function node
        /// </summary>
        private FunctionOperation _functionOperation;

        /// <summary>
        /// Indicates the links count that use this TableNode like target.
        /// </summary>
        private int _leftLinksCount;

        /// <summary>
        /// Indicates the number of attributes inside the tree.
        /// </summary>
        private int _serializationAttributeCount;

        /// <summary>
        /// Indicates the serialization type for web services.
        /// </summary>
        private SerializationType _serializationType;

        /// <summary>
        /// Indicates the record action
        /// </summary>
        private NewRecordAction _recordAction;

        /// <summary>
        /// Initialize a new instance of a table node.
        /// </summary>
        /// <param name="id">Node id, useful to identify an node</param>
        /// <param name="name">Node Name</param>
        /// <param name="type">Node Type</param>
        public TableNode(int id, string name, TableType type) : base(id, name)
        {
            // A new node starts unlinked; IsLinked becomes true only through AddLink or CopyLinks.
            _isLinked = false;
            _tableType = type;
        }

        /// <summary>
        /// Set a value in the specified node
        /// </summary>
        /// <param name="value">
        /// The subtree to set in a node current position
        /// </param>
        public override void Add(ClassTree value)
        {
            base.Add(value);

            // The child is cast to TableNode, so adding a ClassTree of another type throws
            // InvalidCastException after base.Add has already attached it.
            if (((TableNode)value).SerializationType == SerializationType.Attribute)
            {
                // The count only grows; nothing shown lowers it when a child is removed, and
                // CopyLinks compares it with the child count to tell if every child is an
                // attribute.
                _serializationAttributeCount++;
            }
        }

        /// <summary>
        /// Set a link on the ending node (Driver or Receptor)
        /// </summary>
        /// <param name="link">The link to set</param>
        /// <param name="linkType">
        /// The LinkType enum value, represents if link 
        /// is ending on Receptor or Driver node
        /// </param>
        public void AddLink(Link link, LinkType linkType)
        {
            // A link of type None is still stored and marks the node linked, but sets neither
            // RightLink nor LeftLink.
            _links.Add(link);
            _isLinked = true;

            if (linkType == LinkType.Right)
            {
                // Only the latest right link is kept in RightLink; earlier ones stay in Links but
                // are no longer reachable through it.
                RightLink = link;
            }
            else if (linkType == LinkType.Left)
            {
                // The left count grows on each left link and is never lowered by RemoveLink or
                // RemoveLinks, so after removals it can exceed the actual number of links.
                _leftLinksCount++;
                LeftLink = link;
            }
        }

        /// <summary>
        /// Removes a link from the driver or receptor links node
        /// </summary>
        /// <param name="link">The link to set</param>
        public void RemoveLink(Link link)
        {
            _links.Remove(link);

            // RightLink and LeftLink are not cleared here, so they can still point at a link that
            // has been removed.
            if (_links.Count <= 0)
            {
                _isLinked = false;
            }
        }

        /// <summary>
        /// Removes cleans links and also updates IsLinked member.
        /// </summary>
        public void RemoveLinks()
        {
            // Clears the list and the flag only; RightLink, LeftLink and LeftLinksCount keep their
            // values.
            _links.Clear();
            _isLinked = false;
        }

        /// <summary>
        /// Copies links from one node to a new node
        /// </summary>
        /// <param name="originNode">Origin node to copy links from</param>
        public void CopyLinks(TableNode originNode)
        {
            // Links is a fresh array copy on every access, so each pass copies the origin's list
            // twice; the origin itself is never changed.
            for (int i = 0; i < originNode.Links.Length; i++)
            {
                Link link = originNode.Links[i];
                // The type comes from which slot of the origin holds the link, so a link that is
                // neither its RightLink nor LeftLink is copied as None.
                LinkType linkType = GetLinkType(originNode, link);
                AddLink(link, linkType);

                if (!originNode.HasChildNodes)
                {
                    this.AddSelectValue = true;
                }
                // Select is added when the origin is a leaf or every child is an attribute, e.g. 3
                // children with ChildAttributeCount 3; this test already covers the leaf case
                // above it.
                if (!originNode.HasChildNodes || (originNode.HasChildNodes && originNode.ChildNodes.Length == originNode.ChildAttributeCount))
                {
                    this.AddSelectValue = true;
                }
            }
        }

        /// <summary>
        /// Gets the preivous linked node on the tree
        /// </summary>
        /// <returns></returns>
        public TableNode GetPreviousLinkedNode()
        {
            // Starts at the parent, so this node's own link is never returned; the result is null
            // when no ancestor is linked.
            TableNode node = this.Parent;

            while (node != null && !node.IsLinked)
            {
                node = node.Parent;
            }
            return node;
        }

        /// <summary>
        /// Gets the link type for node
        /// </summary>
        /// <param name="originNode">Origin node</param>
        /// <param name="link">The link</param>
        /// <returns></returns>
        LinkType GetLinkType(TableNode originNode, Link link)
        {
            LinkType linkType = LinkType.None;

            // Links are compared by reference, since Link does not override equality.
            if (originNode.RightLink == link)
            {
                linkType = LinkType.Right;
            }
            else if (originNode.LeftLink == link)
            {
                linkType = LinkType.Left;
            }

            return linkType;
        }



        /// <summary>
        /// Next sibling getter
        /// </summary>
        public TableNode NextSibling => (TableNode)base.NextSibling;

        /// <summary>
        /// Previous sibling getter
        /// </summary>
        public TableNode PreviousSibling => (TableNode)base.PreviousSibling;

        /// <summary>
        /// Parent getter
        /// </summary>
        public TableNode Parent => (TableNode)_parent;

        /// <summary>
        /// Child nodes getter
        /// </summary>
        public TableNode[] ChildNodes
        {
            get
            {
                // Every call builds a new array; the cast throws if a child added to the base list
                // is not a TableNode.
                return _mainList.ConvertAll(ToTableNode).ToArray();
            }
        }

        /// <summary>
        /// the list converter for ClassTree to TableNode operations
        /// </summary>
        /// <param name="classTree">ClassTree object</param>
        /// <returns></returns>
		private static TableNode ToTableNode(ClassTree classTree)
        {
            return (TableNode)classTree;
        }

        /// <summary>
        /// Determines the node's operator condition in case there is one
        /// </summary>
        public FunctionType FunctionType
        {
            get
            {
                // Only these operations have their own type; every other operation, including the
                // default value, maps to CommonOperator.
                switch (_functionOperation)
                {
                    case FunctionOperation.BusinessKey:
                        return FunctionType.SpecialOperation;

                    case FunctionOperation.Constant:
                        return FunctionType.Constant;

                    // Both date operations share the TodayDate function type.
                    case FunctionOperation.TodayDateShort:
                    case FunctionOperation.TodayDateLong:
                        return FunctionType.TodayDate;

                    default:
                        break;
                }
                return FunctionType.CommonOperator;
            }
        }

        /// <summary>
        /// Sets/Gets the enlisted operation for a function node
        /// </summary>
        public FunctionOperation FunctionOperation { get => _functionOperation; set => _functionOperation = value; }

        /// <summary>
        /// Gets/Sets the function result variable name
        /// </summary>
        public string FunctionResultVariableName { get => _functionResultVariableName; set => _functionResultVariableName = value; }
    }
}
