using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace PrireNor.BusinessEntities.Mapping
{
    /// <summary>
    /// Class Tree identifies a tree node
    /// </summary>
    public class ClassTree : IComparable<ClassTree>
    {
        #region Fields
        
        protected bool _isPrirenor;
        protected int _id;
        protected string _branchName;
        protected string _displayName;
        protected ClassTree[] _branches;
        protected ClassTree _parent;
        protected int _branchesCount;
        protected string _path;
        protected int _level;
        protected NodeType _type;
        protected bool _sorted;
        protected string _description;
        protected object _tag;
        protected System.Xml.Schema.XmlSchemaAnnotation _annotation;
        protected bool _isComplex;
        protected string _xsdDataType;

        /// <summary>
        /// Flags to rebuild the path and level of a node
        /// </summary>
        protected bool rebuildPath = true;
        /// <summary>
        /// Cache flags for Path and Level; only Add, InsertBeforeMe, Remove, Clear and RemoveAt set
        /// them again, on the node they are called on and, for Add, on the added subtree.
        /// </summary>
        protected bool rebuildLevel = true;

        protected List<ClassTree> _mainList = new List<ClassTree>();
       
        #endregion

        #region Properties

        /// <summary>
        /// Indicates if the node is a prirenor framework preconfigured class
        /// </summary>
        public bool IsPrirenor
        {
            get
            {
                return _isPrirenor;
            }
            set
            {
                _isPrirenor = value;
            }
        }

        /// <summary>
        /// Tree node type
        /// </summary>
        public NodeType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        /// <summary>
        /// Display name for the tree node
        /// </summary>
        public string DisplayName
        {
            // An empty or null display name falls back to Name, so DisplayName can still be null
            // when Name is null.
            get
            {
                // If no display name use name instead
                if (_displayName != null && _displayName != string.Empty)
                    return _displayName;
                else
                    return _branchName;
            }
            set{
                _displayName = value;
            }
        }

        /// <summary>
        /// Gets node's path
        /// </summary>
        public string Path
        {
            // The cached path is rebuilt only when this node's flag is set. Renaming an ancestor
            // does not reset it, so descendants can return a stale path.
            get
            {                
                // Check if it is needed rebuild the path
                if (this.rebuildPath)
                {
                    // Only process once of changes in the tree struture
                    this.rebuildPath = false;

                    // Get node's name
                    string path = this.Name;

                    // Get parent node path
                    ClassTree parent = this.Parent;

                    // Navigate all Parent nodes in order to build the path
                    while (parent != null)
                    {
                        // Names are joined root first with dots; a node "C" under "B" under "A"
                        // gives "A.B.C".
                        path = string.Format("{0}.{1}", parent.Name, path);
                        parent = parent.Parent;
                    }

                    _path = path;

                    return path;
                }
                else
                {
                    return _path;
                }
            }
        }

        /// <summary>
        /// Path as array of string de nodes
        /// </summary>
        public string[] PathArray
        {
            get
            {
                // A name that contains a dot splits into extra parts, so the array no longer
                // matches the depth.
                return Path.Split('.');
            }
        }

        /// <summary>
        /// Gets node level
        /// </summary>
        public int Level
        {
            // Same caching rule as Path; the root is level 0 and its child is level 1.
            get
            {
                // Check if it is needed recalculate the level
                if (this.rebuildLevel)
                {
                    // Only process once of changes in the tree struture
                    this.rebuildLevel = false;

                    // Initialize level
                    int level = 0;

                    // Get parent node
                    ClassTree parent = Parent;

                    // Navigate all Parent nodes in order to calculate the level
                    while (parent != null)
                    {
                        // Increate level
                        level++;

                        // Get next node
                        parent = parent.Parent;
                    }

                    _level = level;

                    return level;
                }
                else
                {
                    return _level;
                }
            }
        }

        /// <summary>
        /// Gets instance of node a position i
        /// </summary>
        public ClassTree this[int key]
        {
            get
            {
                // Throws ArgumentOutOfRangeException when key is outside 0 to Count - 1.
                return _mainList[key];
            }
        }
   
        /// <summary>
        /// Identifier of a node
        /// </summary>
        public int Id
        {
            // Id is -1 when the node is built by name only, and 0 with the parameterless
            // constructor.
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Name of a node
        /// </summary>
        public string Name
        {
            set {
                 _branchName = value;
            }
            get
            {
                return _branchName;
            }
        }

        /// <summary>
        /// Parent of the node
        /// </summary>
        public virtual ClassTree Parent
        {
            set {
                _parent = value;
            }
            get
            {
                return _parent;
            }

        }

        /// <summary>
        /// Children nodes
        /// </summary>
        public virtual ClassTree[] ChildNodes
        {
            get
            {
                // Copies the list on every read, so changes to the returned array do not change
                // the tree.
                _branches = _mainList.ToArray() ;
                return _branches;
            }
        }

        /// <summary>
        /// Indicates if node has children
        /// </summary>
        public bool HasChildNodes
        {
            get
            {
                return _mainList.Count > 0;
            }
        }

        /// <summary>
        /// Previous sibling of the this node
        /// </summary>
        public ClassTree PreviousSibling
        {
            get
            {
                // Throws NullReferenceException on a root node because Parent is null.
                int selfPos = Parent._mainList.IndexOf(this);

                // Returns null for the first child.
                if (selfPos > 0)
                {
                    return Parent._mainList[selfPos - 1];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Next sibling of the node
        /// </summary>
        public ClassTree NextSibling
        {
            get
            {
                int selfPos = Parent._mainList.IndexOf(this);

                // Returns null for the last child; a node not found in its parent gives IndexOf
                // -1, so this returns the first child.
                if (selfPos < Parent._mainList.Count - 1)
                {
                    return Parent._mainList[selfPos + 1];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Property to describe an Annotation condition of XSD class
        /// </summary>
        public XmlSchemaAnnotation Annotation
        {
            get
            {
                return _annotation;
            }
            set
            {
                _annotation = value;
            }
        }

        /// <summary>
        /// Checks if this class is complex or simple
        /// </summary>
        public bool IsComplex
        {
            get
            {
                return _isComplex;
            }
            set
            {
                _isComplex = value;
            }
        }

        /// <summary>
        /// Gets and sets the XSD datatType
        /// </summary>
        public string XsdDataType
        {
            get
            {
                return _xsdDataType;
            }
            set
            {
                _xsdDataType = value;
            }
        }

        /// <summary>
        /// Indicates if node must be sorted when are added new childs
        /// </summary>
        public bool Sorted
        {
            get
            {
                return _sorted;
            }
            set
            {
                _sorted = value;
            }
        }

        /// <summary>
        /// Node description
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        /// <summary>
        /// Tag information that a node can have
        /// </summary>
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }
 
        #endregion

        #region Constructors

        /// <summary>
        /// Class Constructor
        /// </summary>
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

        public ClassTree(System.Xml.Schema.XmlSchemaAnnotation annotation, string name)
            : this(name)
        {
            _annotation = annotation;
        }
        
        public ClassTree(System.Xml.Schema.XmlSchemaAnnotation annotation, string name, string xsdDataType)
            : this(annotation, name)
        {
            _xsdDataType = xsdDataType;
        }

        public ClassTree(System.Xml.Schema.XmlSchemaAnnotation annotation, string name, bool pIsComplex)
            : this(annotation, name)
        {
            _isComplex = pIsComplex;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Add a children node
        /// </summary>
        /// <param name="value">node instance to be added</param>
        public virtual void Add(ClassTree value)
        {
            // _branchesCount is tracked by hand and Clear does not reset it, so it can drift from
            // the real number of children.
            _branchesCount++;

            // Set current instance as a parent for node added
            value.Parent = this;
            InvalidateCache(value);
            _mainList.Add(value);

            // Set flags to rebuild path and level
            this.rebuildPath = true;
            this.rebuildLevel = true;

            // Sort lista when is setted
            if (this.Sorted) _mainList.Sort();
        }

        private static void InvalidateCache(ClassTree node)
        {
            node.rebuildPath = true;
            node.rebuildLevel = true;
            foreach (ClassTree child in node._mainList)
                InvalidateCache(child);
        }

        /// <summary>
        /// Insert a children node before of me, to myself
        /// </summary>
        /// <param name="newBranch">node instance to be added</param>
        /// <returns>Boolean value indicating operation results</returns>
        public virtual bool InsertBeforeMe(ClassTree newBranch)
        {
            // A root node has no siblings, so the method returns false and nothing is inserted.
            if (this.Parent != null)
                for (int i = 0; i < Parent.ChildNodes.Length; i++)
                {
                    // Matches by reference, not by name, so a sibling with the same name is not
                    // mistaken for this node.
                    if ((object)Parent.ChildNodes[i] == (object)this)
                    {
                        // Set flag to rebuild path and copy level
                        this.rebuildPath = true;
                        // Copies the level, but newBranch keeps its own rebuildLevel flag, so
                        // Level on it can still be worked out again from its parents.
                        newBranch._level = this.Level;

                        newBranch.Parent = Parent;
                        // Inserts at this node's position, pushing this node one place later; the
                        // parent's Sorted setting is not applied here.
                        Parent._mainList.Insert(i, newBranch);
                        return true;
                    }
                }
            return false;
        }

        /// <summary>
        /// Remove specific object instance from children untree structure
        /// </summary>
        /// <param name="obj">object instance to be removed</param>
        public virtual void Remove(ClassTree obj)
        {
            // A null argument does nothing; a node that is not a child still lowers
            // _branchesCount.
            if (obj != null)
            {
                _branchesCount--;
                // The removed node keeps its Parent reference.
                _mainList.Remove(obj);

                // Set flags to rebuild path and level
                this.rebuildPath = true;
                this.rebuildLevel = true;
            }
        }

        /// <summary>
        /// Clears the list
        /// </summary>
        public virtual void Clear()
        {
            _mainList.Clear();

            // Set flags to rebuild path and level
            this.rebuildPath = true;
            this.rebuildLevel = true;
        }

        /// <summary>
        /// Remove an object instance from children untree structure at "i" position
        /// </summary>
        /// <param name="index">index position to be removed</param>
        public virtual void RemoveAt(int index)
        {
            // An index out of range throws after the count has already been lowered.
            _branchesCount--;

            // Remove node
            _mainList.RemoveAt(index);

            // Set flags to rebuild path and level
            this.rebuildPath = true;
            this.rebuildLevel = true;
        }

        /// <summary>
        /// Gets a ancestor node identified by its name
        /// </summary>
        /// <param name="ancestorName">Ancestor name</param>
        /// <returns>Ancestor node when he exists; otherwise null</returns>
        public virtual ClassTree GetAncestorByName(string ancestorName)
        {
            // Set Parent first node to begin search
            ClassTree ancestor = this.Parent;

            // Searching starts at the parent, so the node itself is never returned; null comes
            // back when no ancestor has that name.
            while (ancestor != null && ancestor.Name != ancestorName)
            {
                // Move to next ancestor node
                ancestor = ancestor.Parent;
            }

            return ancestor;
        }

        /// <summary>
        /// Check if a node supplied is an ancestor of current node
        /// </summary>
        /// <param name="node">Node to verify</param>
        /// <returns>True when current node is a descendant of the node supplied</returns>
        public virtual bool IsDescendantOf(ClassTree node)
        {
            // Initialize as false
            bool isDescendant = false;

            // Set current parent to verify
            ClassTree descendant = this.Parent;

            // Compares by reference; a node is not its own descendant, and a null argument returns
            // true for any node that has a parent.
            while (descendant != null && (object)descendant != (object)node)
            {
                // Set next parent to verify
                descendant = descendant.Parent;
            }

            if (descendant != null)
            {
                isDescendant = true;
            }

            return isDescendant;
        }

        /// <summary>
        /// Gets the child with name = nodeName. Lookup is case sensitive
        /// </summary>
        /// <param name="name">Name of node to be looked for</param>
        /// <returns>Child node id found. Otherwise, null is returned</returns>
        public virtual ClassTree GetChild(string name)
        {
            // Name comparison is ordinal and case sensitive; the first child that matches wins
            // when names repeat.
            if (this.HasChildNodes)
                foreach (ClassTree item in this.ChildNodes)
                    if (item.Name == name) return item;

            return null;
        }

        /// <summary>
        /// Locate Node by traversing a dotted path. If a path does not exist, returns last node identified
        /// </summary>
        /// <param name="searchPath">Dotted path to a specific node. Parts named as current node name are skipped.</param>
        /// <returns>A node identified by path or last node</returns>
        public virtual ClassTree GetNode(string searchPath)
        {
            // Initialize variables
            ClassTree currentNode = this;
            // Every part equal to this node's Name is skipped, at any depth, so a child that
            // shares the root's name can never be reached. A missing part stops the walk: with
            // root "A", "A.B.X" returns node B.
            string[] branches = searchPath.Split('.');

            // Look for every node
            for (int i = 0; i < branches.Length; i++)
            {
                // Skip parts named as current node
                if (Name == branches[i]) continue;

                // Get child node by name
                ClassTree childNode = currentNode.GetChild(branches[i]);

                // Return last node identified when child node does not exist
                if (childNode == null)
                    return currentNode;

                currentNode = childNode;
            }

            return currentNode;
        }

        /// <summary>
        /// Gets path from a rootNode. Excludes rootNode name in returned path
        /// </summary>
        /// <param name="rootNode"></param>
        /// <returns></returns>
        public virtual string GetPathFromNode(ClassTree rootNode)
        {
            string path = string.Empty;

            // Checks if rootNode is ancestor of current node
            if (this.IsDescendantOf(rootNode))
            {
                // Never true here, because IsDescendantOf is false when rootNode is this node, so
                // an empty string is returned in that case.
                if ((object)rootNode == (object)this)
                {
                    return this.Name;
                }

                // Get node's name
                path = this.Name;

                // Get parent node path
                ClassTree parent = this.Parent;

                // Navigate all Parent nodes in order to build the path
                while (parent != null && (object)parent != (object)rootNode)
                {
                    // rootNode's own name is left out; for A.B.C with rootNode A this gives "B.C".
                    path = string.Format("{0}.{1}", parent.Name, path);
                    parent = parent.Parent;
                }
            }

            // Empty when rootNode is not an ancestor.
            return path;
        }

        /// <summary>
        /// Gets path from a node by its name. Excludes node searched name in returned path
        /// </summary>
        /// <param name="name">Node name to path</param>
        /// <returns>Path between current node and name node</returns>
        public virtual string GetPathFromNodeByName(string name)
        {
            // When no ancestor has that name, the whole path up to the root is returned.
            if (name == this.Name)
            {
                return this.Name;
            }

            // Get node's name
            string path = this.Name;

            // Get parent node path
            ClassTree parent = this.Parent;

            // Navigate all Parent nodes in order to build the path
            while (parent != null && parent.Name != name)
            {
                path = string.Format("{0}.{1}", parent.Name, path);
                parent = parent.Parent;
            }

            return path;
        }

        /// <summary>
        /// Gets the Common Ancestor between this and nodeToCheck.
        /// Common Ancestor is the first ancestor shared between two nodes. If no ancestor is shared, null is returned.
        /// Nodes must be in the same tree
        /// </summary>
        /// <param name="nodeToCheck">A node in the same tree</param>
        /// <returns>Ancestor Node</returns>
        public virtual ClassTree GetCommonAncestor(ClassTree nodeToCheck)
        {
            // Checks each ancestor of this node against every ancestor of nodeToCheck, nearest
            // first. The parents are compared, not the nodes themselves, so a node that is itself
            // an ancestor of the other is not returned.
            ClassTree ancestor = this.Parent;
            ClassTree ancestorToCheck = null;

            while (ancestor != null)
            {
                ancestorToCheck = nodeToCheck.Parent;
                while (ancestorToCheck != null)
                {
                    if ((object) ancestor == (object) ancestorToCheck)
                    {
                        return ancestor;
                    }
                    ancestorToCheck = ancestorToCheck.Parent;
                }

                ancestor = ancestor.Parent;
            }

            return null;
        }

        /// <summary>
        /// Check if node supplied is sibling of current node
        /// </summary>
        /// <param name="node">Node to check</param>
        /// <returns>True if node are siblings</returns>
        public virtual bool IsSibling(ClassTree node)
        {
            // Root nodes and a null argument are never siblings; a node counts as its own sibling.
            if (node == null || node.Parent == null || this.Parent == null)
            {
                return false;
            }

            return ((object)this.Parent == (object)node.Parent);
        }

        
        #endregion

        /// <summary>
        /// Returns the node name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #region IComparable<ClassTree> Members

        public int CompareTo(ClassTree other)
        {
            // Uses culture-sensitive string comparison; a null DisplayName on this node throws.
            return this.DisplayName.CompareTo(other.DisplayName);
        }

        #endregion
    }
}
