/*
 * Extends ClassTree with per-node mapping state: the links attached to a node, its table, node and
 * function kinds, and several flags, each held in a private field behind a property. AddLink,
 * RemoveLink and RemoveLinks keep the link list and IsLinked in step. AddLink also records the
 * last right or left link and counts left links. CopyLinks replays another node's links,
 * recovering each link's kind from that node's RightLink and LeftLink. AddToList copies the branch
 * from this node down to a given descendant into a list of detached root trees: GetDeeperNode
 * looks for an existing root, and AddToRootNode clones the path beneath it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace PrireNor.PL.Entities.Util.Mapping
{
    public class TableNode : ClassTree
    {
        #region Properties
        /// <summary>
        /// Get the table type
        /// </summary>
        TableType _tableType;
        private Link _rightLink;
        private Link _leftLink;
        /// <summary>
        /// Holds every link added, of any kind; while links change only through AddLink, RemoveLink
        /// and RemoveLinks, IsLinked is true exactly while this list is non-empty.
        /// </summary>
        private List<Link> _links = new List<Link>();
        private bool _isLinked;
        private XmlNode _xmlNode;
        private bool _savedToVariable;
        private bool _addSelectValue;
        private TableNode _leftContext;
        private NodeType _nodeType;
        private string _nameSpace;
        private string _functionResultVariableName;
        private bool _nullable;
        private FunctionOperation _functionOperation;
        /// <summary>
        /// Counts AddLink calls made with LinkType.Left; RemoveLink and RemoveLinks never lower it.
        /// </summary>
        private int _leftLinksCount;
        public int LeftLinksCount
        {
            get
            {
                return _leftLinksCount;
            }
        }
        public bool Nullable
        {
            get
            {
                return _nullable;
            }
            set
            {
                _nullable = value;
            }
        }
        public string NameSpace
        {
            get
            {
                return _nameSpace;
            }
            set
            {
                _nameSpace = value;
            }
        }
        public NodeType NodeType
        {
            get
            {
                return _nodeType;
            }
            set
            {
                _nodeType = value;
            }
        }
        public TableNode LeftContext
        {
            get
            {
                return _leftContext;
            }
            set
            {
                _leftContext = value;
            }
        }
        public bool AddSelectValue
        {
            get
            {
                return _addSelectValue;
            }
            set
            {
                _addSelectValue = value;
            }
        }
        public bool SavedToVariable
        {
            get
            {
                return _savedToVariable;
            }
            set
            {
                _savedToVariable = value;
            }
        }
        public XmlNode XmlNode
        {
            get
            {
                return _xmlNode;
            }
            set
            {
                _xmlNode = value;
            }
        }
        
        /// <summary>
        /// Returns a fresh array copy on every read, so changing the array does not touch the
        /// node's links, and each read allocates.
        /// </summary>
        public Link[] Links
        {
            get
            {
                return _links.ToArray();
            }
        }
        public Link RightLink
        {
            get
            {
                return _rightLink;
            }
            set
            {
                _rightLink = value;
            }
        }
        public Link LeftLink
        {
            get
            {
                return _leftLink;
            }
            set
            {
                _leftLink = value;
            }
        }
        public TableType TableType
        {
            get
            {
                return _tableType;
            }
            set
            {
                _tableType = value;
            }
        }

        public bool IsLinked
        {
            get
            {
                return _isLinked;
            }
        }

        /// <summary>
        /// Derived from FunctionOperation: the two constant operations give Constant, BusinessKey
        /// gives SpecialOperation, and any other value, including an unset field's zero value,
        /// gives CommonOperator.
        /// </summary>
        public FunctionType FunctionType
        {
            get
            {
                switch (_functionOperation)
                {
                    case FunctionOperation.ConstantNumber:
                    case FunctionOperation.ConstantString:
                        return FunctionType.Constant;

                    case FunctionOperation.BusinessKey:
                        return FunctionType.SpecialOperation;

                    default:
                        return FunctionType.CommonOperator;
                }
            }
        }
        public FunctionOperation FunctionOperation
        {
            get
            {
                return _functionOperation;
            }
            set
            {
                _functionOperation = value;
            }
        }
        public string FunctionResultVariableName
        {
            get
            {
                return _functionResultVariableName;
            }
            set
            {
                _functionResultVariableName = value;
            }
        }

        public new TableNode PreviousSibling
        {
            get
            {
                return (TableNode)base.PreviousSibling;
            }
        }

        public new TableNode NextSibling
        {
            get
            {
                return (TableNode)base.NextSibling;
            }
        }

        public new TableNode Parent
        {
            get
            {
                return (TableNode)_parent;
            }
        }

        /// <summary>
        /// Casts each child in the base list to TableNode, so a child of another ClassTree type
        /// raises InvalidCastException; a new array is built on every read.
        /// </summary>
        public new TableNode[] ChildNodes
        {
            get
            {
                Converter<ClassTree, TableNode> converter = new Converter<ClassTree, TableNode>(
                    ToTableNode);
                List<TableNode> list = _mainList.ConvertAll<TableNode>(converter);
                return list.ToArray();
            }
        }
        #endregion

        #region Constructors 
        public TableNode(int id, string name, TableType type)
            : base(id, name)
        {
            _isLinked = false;
            _tableType = type;
        }
        #endregion

        /// <summary>
        /// The link is always stored and marks the node linked. A Right link also becomes RightLink
        /// and returns early. A Left link becomes LeftLink and raises LeftLinksCount. Any other
        /// kind only enters the list. Repeated Left links leave LeftLink on the last one added.
        /// </summary>
        public void AddLink(Link link, LinkType linkType)
        {
            _links.Add(link);
            _isLinked = true;

            if (linkType == LinkType.Right)
            {
                RightLink = link;
                return;
            }
            if (linkType == LinkType.Left)
            {
                _leftLinksCount++;
                LeftLink = link;
            }
        }
        /// <summary>
        /// Clears IsLinked once the last link is gone, but RightLink, LeftLink and LeftLinksCount
        /// keep their values even when the removed link is one of them.
        /// </summary>
        public void RemoveLink(Link link)
        {
            _links.Remove(link);
            if (_links.Count <= 0)
            {
                _isLinked = false;
            }
        }
        public void RemoveLinks()
        {
            _links.Clear();
            _isLinked = false;
        }
        /// <summary>
        /// Adds each link of originNode here, in order, with its kind recovered by GetLinkType.
        /// AddSelectValue is set only when originNode has no children and at least one link, so an
        /// origin without links leaves it untouched.
        /// </summary>
        public void CopyLinks(TableNode originNode)
        {            
            for (int i=0; i < originNode.Links.Length; i++)
            {
                Link link = originNode.Links[i];
                LinkType linkType = GetLinkType(originNode, link);
                AddLink(link,linkType);
                if (!originNode.HasChildNodes)
                {
                    AddSelectValue = true;
                }
            }
        }


        /// <summary>
        /// Gets the nearest ancestor that is linked.
        /// </summary>
        /// <returns></returns>
        public TableNode GetPreviousLinkedNode()
        {
            // The search starts at Parent, not at this node, and climbs until it finds a linked
            // ancestor; null means no ancestor is linked, which includes the case of a root node.
            TableNode node = Parent;
            while(node != null && !node.IsLinked)
            {
                node = node.Parent;
            }
            return node;
        }

        public void AddToList(TableNode nodeToAdd, List<TableNode> lstNodes)
        {
            // Looks in lstNodes for an existing copy to extend. When none fits, a cleared clone of
            // this node becomes a new root in the list, so each call adds at most one entry.
            TableNode rootNode = GetDeeperNode(this, lstNodes);
            if (rootNode == null)
            {
                rootNode = Clone();
                rootNode.Clear();
                lstNodes.Add(rootNode);
            }
            AddToRootNode(nodeToAdd, rootNode, this);
        }

        /// <summary>
        /// Copies only identity and descriptive values; this method carries over no links, flags,
        /// XmlNode, LeftContext, FunctionOperation or children, and callers here follow it with
        /// Clear before attaching the copy.
        /// </summary>
        public TableNode Clone()
        {
            TableNode newNode = new TableNode(Id, Name, TableType);
            newNode.XsdDataType = XsdDataType;
            newNode.Annotation = Annotation;
            newNode.IsPrirenor = IsPrirenor;
            newNode.NameSpace = NameSpace;
            newNode.Nullable = Nullable;
            newNode.NodeType = NodeType;
            newNode.IsComplex = IsComplex;
            return newNode;
        }
        #region Private Methods

        private TableNode GetDeeperNode(TableNode rootNode, List<TableNode> lstNodes)
        {
            // Returns null when the base class does not count this node as a descendant of
            // rootNode.
            if (!IsDescendantOf(rootNode))
            {
                return null;
            }
            string fullPath = GetPathFromNode(rootNode);

            // The path is dot-separated. Its first segment selects the root in lstNodes by Name,
            // and when several entries share that name the last one wins.
            string[] strParts = fullPath.Split('.');
            if (strParts.Length == 0)
            {
                return null;
            }
            TableNode future = null;
            foreach(TableNode node in lstNodes)
            {
                if (node.Name == strParts[0])
                {
                    future = node;
                }
            }
            if (future == null)
            {
                return null;
            }
            // future is not advanced in this loop, so every segment is looked up as a direct child
            // of the matched root: the root is returned at the first segment it lacks, and null is
            // returned when it has a child for each segment.
            for(int i=0; i < strParts.Length; i++)
            {
                TableNode futureChild = (TableNode) future.GetChild(strParts[i]);
                if (futureChild == null)
                {
                    return future;
                }
            }
            return null;
        }

        private static void AddToRootNode(TableNode nodeToAdd, TableNode rootNode,
            TableNode checkNode)
        {
            // Nothing is added unless nodeToAdd lies below checkNode.
            if (!nodeToAdd.IsDescendantOf(checkNode))
            {
                return;
            }
            string fullPath = nodeToAdd.GetPathFromNode(checkNode);
            string[] strParts = fullPath.Split('.');
            TableNode future = rootNode;
            TableNode currentNode = checkNode;
            
            // Walks the real tree from checkNode along each path segment while building a parallel
            // chain of cleared clones under rootNode. Example: path B.C adds a clone of B under
            // rootNode and a clone of C under that; if B has no child C, only the B clone stays. A
            // new clone is added at each level even when rootNode already has a child with that
            // name.
            for(int i=0; i < strParts.Length; i++)
            {
                TableNode futureChild = (TableNode) currentNode.GetChild(strParts[i]);
                if (futureChild == null)
                {
                    return;
                }
                currentNode = futureChild;
                futureChild = futureChild.Clone();
                futureChild.Clear();
                future.Add(futureChild);
                future = futureChild;
            }            
        }

        private LinkType GetLinkType(TableNode originNode, Link link)
        {    
         // Compares with == against originNode's RightLink first, so a link that is both right and
         // left comes back as Right. A link that is neither comes back as None, which AddLink
         // stores without setting either side.
         LinkType linkType = LinkType.None;                  
            if (originNode.RightLink == link)
            {
                linkType = LinkType.Right;
            } else if (originNode.LeftLink == link)
            {
                linkType = LinkType.Left;
            }
            return linkType;
        }

        /// <summary>
        /// Serves as the Converter for ChildNodes; the cast throws for any ClassTree that is not a
        /// TableNode.
        /// </summary>
        private new static TableNode ToTableNode(ClassTree classTree)
        {
            return (TableNode) classTree;
        }
        #endregion
    }
}
