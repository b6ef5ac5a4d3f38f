/*
 * Keeps a tree of named nodes, each holding its children in an ordered list and a link to its
 * parent, along with XML schema details (annotation, XSD type, complexity) for the element it
 * stands for. A parent changes its child list through Add, InsertBeforeMe, Remove, RemoveAt and
 * Clear. The lookups walk Parent links upward or the child list downward. Dotted paths such as
 * A.B.C are built from node names and resolved back by GetNode, while Path and Level are cached
 * per node behind two dirty flags that the mutators reset. When Sorted is set, Add keeps children
 * ordered by DisplayName through CompareTo.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace Prirenor.BusinessEntities.Mapping
{
    /// <summary>
    /// A nested branch / tree.
    /// </summary>
    public class ClassTree : IComparable<ClassTree>
    {
        #region Variables - Protected

        /// <summary>
        /// Defaults to false, so nodes count as non-Prirenor until marked.
        /// </summary>
        protected bool _isPrirenor = false;
        /// <summary>
        /// Set only by the constructors: the name-only constructor stores -1, the parameterless one
        /// leaves 0, and only the (id, name) constructor takes a caller's value; Id has no setter.
        /// </summary>
        protected int _id;
        protected string _branchName;
        protected string _displayName;
        /// <summary>
        /// Snapshot rewritten on each ChildNodes read; edits to the array do not reach _mainList.
        /// </summary>
        protected ClassTree[] _branches;
        protected ClassTree _parent;
        protected int _branchesCount;
        protected string _path;
        protected int _level;
        protected NodeType _type;
        /// <summary>
        /// When true, Add re-sorts _mainList after each append using CompareTo, so children end up
        /// ordered by DisplayName; InsertBeforeMe, Remove, RemoveAt and Clear do not sort.
        /// </summary>
        protected bool _sorted;
        protected string _description;
        protected object _tag = null;
        protected XmlSchemaAnnotation _annotation;
        protected bool _isComplex;
        protected string _xsdDataType;
        /// <summary>
        /// Both flags start true so the first read of Path or Level computes the value, and each
        /// getter clears its own flag once it has computed.
        /// </summary>
        protected bool rebuildPath = true;
        protected bool rebuildLevel = true;

        /// <summary>
        /// The child list itself: ChildNodes, the indexer, HasChildNodes and GetChild read it on
        /// this node, and the sibling lookups read it on the parent.
        /// </summary>
        protected List<ClassTree> _mainList = new List<ClassTree>();

        #endregion

        #region Properties

        /// <summary>
        /// Gets or Sets True if the node belongs to Prirenor and false if it belongs to rules or scripts
        /// </summary>
        public bool IsPrirenor
        {
            get { return _isPrirenor; }
            set { _isPrirenor = value; }
        }

        /// <summary>
        /// The type of the node
        /// </summary>
        public NodeType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Name of the branch
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Falls back to Name when no display name is set or it is empty, so CompareTo and
                // sorting use Name for such nodes.
                if ((_displayName != null) && (_displayName != String.Empty))
                    return _displayName;
                else
                    return _branchName;
            }
            set { _displayName = value; }
        }

        /// <summary>
        /// Gets a path that represents the current node.
        /// </summary>
        public string Path
        {
            get
            {
                // The cache is cleared on this node by Add, Remove, Clear and RemoveAt, and on the
                // added subtree by Add, so a renamed ancestor can leave a stale path.
                if (rebuildPath)
                {
                    rebuildPath = false;

                    // Builds from this node upward, prefixing each ancestor's name with a dot: for
                    // root A, child B and grandchild C, C's path goes C, then B.C, then A.B.C.
                    string path = this.Name;

                    ClassTree parent = this.Parent;
                    while (parent != null)
                    {
                        path = String.Format("{0}.{1}", parent.Name, path);
                        parent = parent.Parent;
                    }

                    _path = path;
                    return path;
                }
                return _path;
            }
        }

        /// <summary>
        /// Gets an array that can be used to navigate the tree/branch.
        /// </summary>
        public string[] PathArray
        {
            get
            {
                // Splits the cached Path on dots, so a node name that itself contains a dot yields
                // extra segments.
                return this.Path.Split('.');
            }
        }

        /// <summary>
        /// Gets the current level in the tree structure for this branch.
        /// </summary>
        public int Level
        {
            get
            {
                if (rebuildLevel)
                {
                    rebuildLevel = false;

                    // Counts ancestors, so a root is level 0 and C in A > B > C is level 2.
                    int currentLevel = 0;
                    ClassTree parentBranch = Parent;
                    while (parentBranch != null)
                    {
                        currentLevel++;
                        parentBranch = parentBranch.Parent;
                    }

                    _level = currentLevel;
                    return currentLevel;
                }
                return _level;
            }
        }

        /// <summary>
        /// The ClassTree at the specified value.
        /// </summary>
        public ClassTree this[int key]
        {
            get
            {
                return _mainList[key]; ;
            }
        }

        /// <summary>
        /// The identification of this branch
        /// </summary>
        public int Id
        {
            get { return _id; }
        }

        /// <summary>
        /// The name of this branch
        /// </summary>
        public string Name
        {
            get { return _branchName; }
            set { _branchName = value; }
        }

        /// <summary>
        /// The Parent of this branch
        /// </summary>
        public virtual ClassTree Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// An array containing all the child branches.
        /// </summary>
        public virtual ClassTree[] ChildNodes
        {
            get
            {
                // Copies the child list on every read, so each call returns a fresh array.
                _branches = _mainList.ToArray();

                return _branches;
            }
        }

        /// <summary>
        /// Determines if this ClassTree has children.
        /// </summary>
        public bool HasChildNodes
        {
            get
            {
                return this._mainList.Count > 0;
            }
        }

        /// <summary>
        /// Obtains the item that is closest to this item in the current branch.
        /// </summary>
        public ClassTree PreviousSibling
        {
            get
            {
                // Expects a parent; this node is located in the parent's list by IndexOf, and the
                // first child gets null.
                ClassTree parentNode = this.Parent;
                int current = parentNode._mainList.IndexOf(this);
                if (current > 0)
                    return parentNode._mainList[current - 1];
                else
                    return null;
            }
        }

        /// <summary>
        /// Obtains the next node in the current branch.
        /// </summary>
        public ClassTree NextSibling
        {
            get
            {
                ClassTree parentNode = this.Parent;
                int current = parentNode._mainList.IndexOf(this);
                // With this node at index i among n children, returns child i+1 when i < n-1, so
                // the last child gets null.
                if (current < parentNode._mainList.Count - 1)
                    return parentNode._mainList[current + 1];
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets the Annotation/Description of the xml element
        /// </summary>
        public XmlSchemaAnnotation Annotation
        {
            get { return _annotation; }
            set { _annotation = value; }
        }

        /// <summary>
        /// Returns if the current element is complex or not
        /// </summary>
        public bool IsComplex
        {
            get { return _isComplex; }
            set { _isComplex = value; }
        }

        /// <summary>
        /// Returns the XML type
        /// </summary>
        public string XsdDataType
        {
            get { return _xsdDataType; }
            set { _xsdDataType = value; }
        }

        /// <summary>
        /// Determines if this ClassTree must be sorted.
        /// </summary>
        public bool Sorted
        {
            get { return _sorted; }
            set { _sorted = value; }
        }

        /// <summary>
        /// Description of the node
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Asociated object
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        #endregion

        #region Constructors

        public ClassTree()
        {
        }

        public ClassTree(string name)
        {
            _id = -1;
            _branchName = name;
        }

        public ClassTree(int id, string name)
        {
            _id = id;
            _branchName = name;
        }

        public ClassTree(XmlSchemaAnnotation annotation, string name)
            : this(name)
        {
            _annotation = annotation;
        }

        public ClassTree(XmlSchemaAnnotation annotation, string name, string xsdDataType)
            : this(annotation, name)
        {
            _xsdDataType = xsdDataType;
        }

        public ClassTree(XmlSchemaAnnotation annotation, string name, bool pIsComplex)
            : this(annotation, name)
        {
            _isComplex = pIsComplex;
        }
        #endregion

        public virtual void Add(ClassTree value)
        {
            // Parent is set and the added subtree's caches are cleared before the node is listed,
            // so any Path or Level read afterwards walks the new parent chain instead of returning
            // values cached under an old position.
            _branchesCount++;
            value.Parent = this;
            InvalidateCache(value);

            _mainList.Add(value);

            rebuildPath = true;
            rebuildLevel = true;

            // Sorting after the append means the new child's index is its sorted position, not the
            // end of the list.
            if (Sorted)
                _mainList.Sort();
        }

        /// <summary>
        /// Recurses through the whole subtree, because every descendant's Path and Level include
        /// the moved node's ancestors.
        /// </summary>
        private static void InvalidateCache(ClassTree node)
        {
            node.rebuildPath = true;
            node.rebuildLevel = true;
            foreach (ClassTree child in node._mainList)
                InvalidateCache(child);
        }

        public virtual bool InsertBeforeMe(ClassTree newBranch)
        {
            // Returns false for a root, which has no parent list to insert into, and also when
            // this node is not found among its parent's children.
            if (Parent == null) return false;

            for (int i = 0; i < Parent.ChildNodes.Length; i++)
            {
                if (Parent.ChildNodes[i] == this)
                {

                    rebuildPath = true;
                    // newBranch sits at this node's depth, so its cached level is copied from
                    // Level; Insert at the loop index i then places it directly ahead of this
                    // node, which moves to i+1.
                    newBranch._level = Level;
                    newBranch.Parent = Parent;

                    Parent._mainList.Insert(i, newBranch);

                    return true;
                }
            }
            return false;
        }

        public virtual void Remove(ClassTree obj)
        {
            // A null argument is ignored, and a node not in the list leaves the list unchanged,
            // since List.Remove then just returns false.
            if (obj != null)
            {
                _branchesCount--;

                _mainList.Remove(obj);

                rebuildPath = true;
                rebuildLevel = true;
            }
        }

        public virtual void Clear()
        {
            _mainList.Clear();

            rebuildPath = true;
            rebuildLevel = true;
        }

        public virtual void RemoveAt(int index)
        {
            _branchesCount--;

            _mainList.RemoveAt(index);

            rebuildPath = true;
            rebuildLevel = true;
        }

        public virtual ClassTree GetAncestorByName(string ancestorName)
        {
            // Starts at the parent, so this node never matches its own name; returns the nearest
            // ancestor with that name, or null once past the root.
            ClassTree ancestorNode = Parent;
            while ((ancestorNode != null) && (ancestorNode.Name != ancestorName))
            {
                ancestorNode = ancestorNode.Parent;
            }
            return ancestorNode;
        }

        public virtual bool IsDescendantOf(ClassTree node)
        {
            bool descendant = false;
            // Starts at the parent, so a node is not its own descendant; with a null argument the
            // walk only ends at the root and the result is false.
            ClassTree descendantNode = Parent;
            while ((descendantNode != null) && (descendantNode != node))
            {
                descendantNode = descendantNode.Parent;
            }

            if (descendantNode != null)
            {
                descendant = true;
            }

            return descendant;
        }

        public virtual ClassTree GetChild(string name)
        {
            if (HasChildNodes)
            {
                // Linear scan in list order: with duplicate names the first match wins, and null
                // means no child has that name.
                foreach (ClassTree child in ChildNodes)
                {
                    if (child.Name == name)
                    {
                        return child;
                    }
                }
            }
            return null;
        }

        public virtual ClassTree GetNode(string searchPath)
        {
            ClassTree currNode = this;
            // Each dot-separated segment equal to this starting node's Name is skipped, and every
            // other segment moves one level down by child name. For root A with child B and
            // grandchild C, A.GetNode("A.B.C") gives C.
            string[] paths = searchPath.Split('.');
            for (int i = 0; i < paths.Length; i++)
            {
                if (this.Name != paths[i])
                {
                    ClassTree child = currNode.GetChild(paths[i]);
                    if (child == null)
                    {
                        // A missing segment ends the search at the deepest node reached, so
                        // A.GetNode("A.B.X") returns B; a partial match is not signalled by null.
                        return currNode;
                    }
                    else
                    {
                        currNode = child;
                    }
                }
            }
            return currNode;
        }

        public virtual string GetPathFromNode(ClassTree rootNode)
        {
            string resultPath = string.Empty;

            // Only proper ancestors of this node qualify as rootNode; for any other node the
            // result is the empty string.
            if (IsDescendantOf(rootNode))
            {
                if (rootNode == this)
                {
                    return this.Name;
                }

                resultPath = this.Name;

                // Prefixes ancestor names until rootNode is reached, leaving rootNode out: in A >
                // B > C, C.GetPathFromNode(A) gives B.C.
                ClassTree parentBranch = this.Parent;
                while ((parentBranch != null) && (parentBranch != rootNode))
                {
                    resultPath = string.Format("{0}.{1}", parentBranch.Name, resultPath);
                    parentBranch = parentBranch.Parent;
                }
            }

            return resultPath;
        }

        public virtual string GetPathFromNodeByName(string name)
        {
            if (name == Name)
            {
                return this.Name;
            }

            string resultPath = this.Name;

            // Prefixes names until an ancestor called name, which is left out; with no such
            // ancestor the whole path from the root comes back. In A > B > C,
            // C.GetPathFromNodeByName("A") gives B.C, and an unknown name gives A.B.C.
            ClassTree parentBranch = this.Parent;
            while ((parentBranch != null) && (parentBranch.Name != name))
            {
                resultPath = string.Format("{0}.{1}", parentBranch.Name, resultPath);
                parentBranch = parentBranch.Parent;
            }

            return resultPath;
        }

        public virtual ClassTree GetCommonAncestor(ClassTree nodeToCheck)
        {
            // Tries this node's ancestors from the nearest upward and, for each one, scans
            // nodeToCheck's ancestors, so the first hit is the nearest shared proper ancestor;
            // neither node itself counts. In A > B > C and A > B > D, C.GetCommonAncestor(D) gives
            // B, while a root or nodes in different trees give null.
            ClassTree ancestorNode = this.Parent;
            ClassTree node = null;
            while (ancestorNode != null)
            {
                node = nodeToCheck.Parent;
                while (node != null)
                {
                    if (ancestorNode == node)
                    {
                        return ancestorNode;
                    }
                    node = node.Parent;
                }
                ancestorNode = ancestorNode.Parent;
            }
            return null;
        }

        public virtual bool IsSibling(ClassTree node)
        {
            // Nodes without a parent are never siblings, while a node compared with itself counts
            // as its own sibling because the parents match.
            if ((node == null) || (node.Parent == null) || (this.Parent == null))
            {
                return false;
            }
            return (this.Parent == node.Parent);
        }

        /// <summary>
        /// Returns the node name.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        public int CompareTo(ClassTree other)
        {
            // Uses string.CompareTo, which compares by the current culture; this is the order
            // List.Sort applies in Add when Sorted is set.
            return this.DisplayName.CompareTo(other.DisplayName);
        }
    }
}
