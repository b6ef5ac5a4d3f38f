using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.ComponentModel;

namespace PrireNor.PL.Entities.Util.Mapping
{
	/// <summary>
	/// Tree node used to map fields. Children are held in _mainList, and each child points back
	/// through Parent. Path and Level are cached and are recomputed only when the rebuild flags are
	/// set.
	/// </summary>
	public class ClassTree : IComparable<ClassTree>
	{
		#region  Attributes 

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
		protected XmlSchemaAnnotation _annotation;
	 	/// <summary>
	 	/// These flags start true so the first read of Path or Level computes the value. Add,
	 	/// Remove, RemoveAt and Clear set them on this node, and Add also on the added subtree.
	 	/// </summary>
	 	protected bool rebuildPath = true;
	 	protected bool rebuildLevel = true;
		#endregion 
		
		#region sub-classes

		/// <summary>
		/// Class to manage the list of the branches.
		/// </summary>
        protected List<ClassTree> _mainList = new List<ClassTree>();

		#endregion

		#region Extended Properties

		#endregion
		
		#region Properties 

		public bool IsPrirenor
		{
			get { return _isPrirenor; }
			set { _isPrirenor = value; }
		}

		public NodeType Type
		{
			get { return _type; }
			set { _type = value; }
		}

        public string DisplayName
        {
            get
            {
                // An empty or null display name falls back to the branch name, so CompareTo never
                // sees a null unless Name is also null.
                if (_displayName != null && _displayName != string.Empty)
                {
                    return _displayName;
                }
                else
                {
                    return _branchName;
                }
            }
            set
            {
                _displayName = value;
            }
        }

		/// <summary>
		/// Gets the complete path from the root to the the "tree" with "."
		/// separator.
		/// </summary>
        public string Path
        {
            get
            {
                // The cached path is not invalidated when Parent or Name changes directly. Only
                // changes to its own child list, or adding it or an ancestor, reset the flag.
                if (rebuildPath)
                {
                    rebuildPath = false;

                    // rebuild path and save it for next calls
                    string path = Name;
                    ClassTree currentParent = Parent;
                    while (currentParent != null)
                    {
                        // The path is built by prepending each ancestor. For example, a node "c"
                        // under "b" under root "a" gives "a.b.c".
                        path = string.Format("{0}.{1}", currentParent.Name, path);
                        currentParent = currentParent.Parent;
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
		/// Gets an string of array that contains the path.
		/// </summary>
		/// <value>The path array.</value>
		public string[] PathArray
		{
			get
            {
                // A name that contains '.' will split into extra segments, so PathArray and
                // GetNode expect names without dots.
                return this.Path.Split('.');
			}
		}

		/// <summary>
		/// Gets the level of the tree starting with 0 for the root.
		/// </summary>
		public int Level {
			get {
                // The level counts ancestors, so the root is 0 and a grandchild is 2. The cached
                // value goes stale if the node is moved by setting Parent.
                if (rebuildLevel)
                {
                    rebuildLevel = false;

                    // rebuild the level and save it
                    int levelCount = 0;
                    ClassTree currentParent = Parent;
                    while (currentParent != null)
                    {
                        levelCount++;
                        currentParent = currentParent.Parent;
                    }
                    _level = levelCount;


                    return levelCount;
                }
                else
                {
                    return _level;
                }
			}
		}

		/// <summary>
		/// Gets the <typeparamref>ClassTree</typeparamref> at the specified index.
		/// </summary>
        public ClassTree this[int key]
        {
			get { return (ClassTree)_mainList[key]; }
		}

		/// <summary>
		/// Gets the unique identifier of the current node.
		/// </summary>
		/// <value>The id.</value>
		public int Id
        {
			get { return _id; }
		}

		public string Name
        {
			get { return _branchName; }
            set { _branchName = value; }
		}

		/// <summary>
		/// Indica y devuelve el objeto padre(parent) del objeto actual.
		/// </summary>
        public virtual ClassTree Parent
        {
			get { return _parent; }
			set { _parent = value; }
		}

		/// <summary>
		/// Gets the the nodes that belong to the current node.
		/// </summary>
        public virtual ClassTree[] ChildNodes
		{
			get { 
				// Each read copies the list into a new array. Changing the returned array does not
				// change the tree.
				_branches = _mainList.ToArray();
				return _branches; 
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current <typeparamref>ClassTree</typeparamref>
		/// node has any child nodes.
		/// </summary>
		public bool HasChildNodes
        {
			get { return (this._mainList.Count>0); }
		}

		/// <summary>
		/// Returns the previous sibling when the parent property is set on this objects, 
		/// otherwise returns null.
		/// </summary>
        public ClassTree PreviousSibling
        {
            get
            {
                if (this.Parent == null)
                    return null;

                // Get hte index where is located the sibling
                int nIndex = this.Parent._mainList.IndexOf(this);

                // Gets the sibling located at index-1, if it does not exist return null
                if (nIndex > 0)
                    return this.Parent._mainList[(nIndex - 1)];
                else
                    return null;
            }
		}

		/// <summary>
		/// Returns the next sibling when the parent property is set on this objects, 
		/// otherwise returns null.
		/// </summary>
        public ClassTree NextSibling
        {
            get
            {
                if (this.Parent == null)
                    return null;

                // Get hte index where is located the sibling
                int nIndex = this.Parent._mainList.IndexOf(this);

                // Gets the sibling located at index+1, if it does not exist return null
                if (nIndex < (this.Parent._mainList.Count - 1))
                    return this.Parent._mainList[(nIndex + 1)];
                else
                    return null;
            }
		}

        public XmlSchemaAnnotation Annotation
        {
			get { return _annotation; }
			set { _annotation = value; }
		}
        private bool _isComplex;

        public bool IsComplex
        {
            get { return _isComplex; }
            set { _isComplex = value; }
        }

		#endregion

        private string _xsdDataType;
        public string XsdDataType
        {
            get { return _xsdDataType; }
            set { _xsdDataType = value; }
        }

        /// <summary>
		/// Gets or sets a value indicating whether to sort values. The Sorted property is set to true, any new objects will be add are placed in their sorted positions.
		/// </summary>
		public bool Sorted
		{
			get { return this._sorted; }
			set
			{
				this._sorted = value;
			}
		}

		#region Constructor 

		public ClassTree()
		{
		}

		/// <summary>
		/// Name-only nodes get an id of -1. The parameterless constructor leaves the id at 0.
		/// </summary>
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

		public ClassTree(XmlSchemaAnnotation annotation, string name) : this(name)
		{
			_annotation = annotation;
		}

        public ClassTree(XmlSchemaAnnotation annotation, string name, string xsdDataType) : this(annotation, name)
        {
            _xsdDataType = xsdDataType;
        }
        public ClassTree(XmlSchemaAnnotation annotation, string name, bool pIsComplex)
            : this(annotation, name)
        {
            _isComplex = pIsComplex;
        }
		#endregion

		#region Methods 

        /// <summary>
        /// Add a new item in the list.
        /// </summary>
        /// <param name="value">The object to add.</param>
        public virtual void Add(ClassTree value)
        {
			// The counter goes up by one on every Add. It is kept apart from _mainList.Count, and
			// Clear does not reset it.
			_branchesCount ++;
            // The parent is set before sorting so the child is fully linked whatever position Sort
            // puts it in.
            value.Parent = this;
            InvalidateCache(value);
            _mainList.Add(value);
		 	rebuildPath = true;
		 	rebuildLevel = true;
			// re-sort values if Sorted is set to true
			if (this.Sorted)
			{
				// The whole list is sorted on each insert by DisplayName through CompareTo. A null
				// DisplayName will throw during the sort.
				_mainList.Sort();
			}
		}

		private static void InvalidateCache(ClassTree node)
		{
			node.rebuildPath = true;
			node.rebuildLevel = true;
			foreach (ClassTree child in node._mainList)
				InvalidateCache(child);
		}

		/// <summary>
		/// Remove an element of the list.
		/// </summary>
		/// <param name="obj">Object to remove.</param>
		public virtual void Remove(ClassTree obj)
		{
			// The counter goes down even when obj was not in the list, so it can drift below the
			// real child count.
			_branchesCount --;
			_mainList.Remove(obj);
		 	rebuildPath = true;
		 	rebuildLevel = true;
		}

		/// <summary>
		/// Remove all the objects of the list.
		/// </summary>
		public virtual void Clear()
		{
			_mainList.Clear();
		 	rebuildPath = true;
		 	rebuildLevel = true;
		}

		/// <summary>
		/// Remove the object at the specified index.
		/// </summary>
		public virtual void RemoveAt(int index)
		{
			_branchesCount --;
            _mainList.RemoveAt(index);
		 	rebuildPath = true;
		 	rebuildLevel = true;
		}

		/// <summary>
		/// Get the ancestor of a node.
		/// </summary>
		/// <param name="ancestorName">The name of the ancestor to search.</param>
        public virtual ClassTree GetAncestorByName(string ancestorName)
        {
            ClassTree nodeToCheck = this.Parent;
            while (nodeToCheck != null)
            {
                // Only ancestors are searched; the node itself is never matched. The result is
                // null when no ancestor has that name.
                if (nodeToCheck.Name == ancestorName)
                    break;
                nodeToCheck = nodeToCheck.Parent;
            }
            return nodeToCheck;
        }

		/// <summary>
		/// Returns a value indicating whether the current node is a descendant
		/// of the specified node.
		/// </summary>
		/// <param name="node">The node to compare.</param>
        public virtual bool IsDescendantOf(ClassTree node)
        {
			// A node counts as a descendant of itself, and GetPathFromNode depends on that.
			if (this == node)
				return true;			

        	bool bIsDescendant = false;
            ClassTree nodeToCheck = this.Parent;
            while (nodeToCheck != null && nodeToCheck != node)
                nodeToCheck = nodeToCheck.Parent;
            
			// Having a null value for nodeToCheck means that the comparision
			// node was not found (isn't an ancestor)
            if (nodeToCheck!=null)
				bIsDescendant = true;
			return bIsDescendant;
        }

		/// <summary>
		/// Get a child, finding it by its name.
		/// </summary>
		/// <param name="name">The name of the child.</param>
		/// <returns>Return the child found, otherwise return null.</returns>
        public virtual ClassTree GetChild(string name)
        {
            // If the current node has childs
            if (HasChildNodes)
            {
                // For each child node
                foreach (ClassTree childNode in ChildNodes)
                {
                    // If currenct node name equals searched one then return it
                    if (childNode.Name == name)
                        return childNode;
                }
            }
            // If there are no childs, then returns null
            return null;

		}

        /// <summary>
        /// Gets a node locating it by its path.
        /// </summary>
        /// <param name="searchPath">The path of the node to be searched.</param>
        /// <returns>The found node.</returns>
        public virtual ClassTree GetNode(string searchPath)
        {
            ClassTree resultNode = this;
            
            // split navigation path
            string[] pathItems = searchPath.Split('.');
            // Any segment equal to this node's own name is skipped, so a leading root name in the
            // path is ignored. Searching stops at the first segment that does not match, and the
            // deepest node found so far is returned rather than null.
            for (int j = 0; j < pathItems.Length; j++)
            {
                if (this.Name != pathItems[j])
                {
                    // If the part of the path is not equals to the current node,
                    // the child tree must be searched until find the child named
                    // as the path indicates
                    ClassTree resultChild = resultNode.GetChild(pathItems[j]);

                    // still searching
                    if (resultChild == null)
                    {
                        // break the loop
                        break;
                    }
                    else
                    {
                        // if was found, set the result node to the found node
                        resultNode = resultChild;
                    }
                }
            }
            return resultNode;
        }

        /// <summary>
        /// Gets the path from the specified ascendant.
        /// </summary>
        /// <param name="rootNode">The ascendant node to reach.</param>
        /// <returns>The routh expressed in ".".</returns>
        public virtual string  GetPathFromNode(ClassTree rootNode)
        {
        	string route = string.Empty;

			// if the current node is descendant of the specified root node
            if (this.IsDescendantOf(rootNode))
            {
				// if there is no difference between the nodes
            	if (rootNode == this)
            		return this.Name;

				// The route does not include rootNode's own name. For example, for c under b under
				// root a, GetPathFromNode(a) returns "b.c". A node that is not a descendant gives
				// an empty string.
				route = this.Name;
				ClassTree tmpNode = this.Parent;
				while (tmpNode != null && tmpNode != rootNode)
				{
					route = string.Format("{0}.{1}", tmpNode.Name, route);
					tmpNode = tmpNode.Parent;
				}
			}
			return route;
        }

		/// <summary>
		/// Gets the path from the specified ascendant.
		/// </summary>
		/// <param name="name">The ascendant node to reach.</param>
		/// <returns>The routh expressed in ".".</returns>
		public virtual string GetPathFromNodeByName(string name)
		{
			if (name == this.Name)
			{
				return this.Name;
			}

			string route = this.Name;
			ClassTree tmpNode = this.Parent;
			// If no ancestor has that name, the walk reaches the root and returns the full path,
			// including the root's name.
			while (tmpNode != null && tmpNode.Name != name)
			{
				route = string.Format("{0}.{1}", tmpNode.Name, route);
				tmpNode = tmpNode.Parent;
			}
			
			return route;
		}

		/// <summary>
		/// Gets the common ascendant between the current node and the node received as parameter.
		/// </summary>
		/// <param name="nodeToCheck">The node to check to find the first ascendant common </param>
		public virtual ClassTree GetCommonAncestor( ClassTree nodeToCheck )
		{
			ClassTree parent = Parent;
        	ClassTree child;
			
			// Each ancestor of this node is compared with every ancestor of nodeToCheck, starting
			// from the parents, so neither node can be returned itself. The cost grows with the
			// product of the two depths.
			while(parent != null)
			{
				child = nodeToCheck.Parent;
				while(child != null)
				{
					if (parent == child)
						return parent;

					child = child.Parent;
				}
				parent = parent.Parent;
        	}
			return null;
		}

		/// <summary>
		/// Returns a value indicating whether the current node is sibling of the node received as parameter.
        /// Sibling: Hermano (son de mi mismo padre)
        /// </summary>
        /// <param name="node">The node to compare</param>
		public virtual bool IsSibling(ClassTree node)
		{
			// Two root nodes are never siblings, even though both have a null Parent.
			if (node == null || node.Parent == null || Parent == null )
				return false;

			return Parent == node.Parent;
		}

        /// <summary>
        /// Returns a string representation of the current node 
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Implement the method defined in the interface IComparable that allows
        /// to sort a List of ClassTree items
        /// </summary>
        public int CompareTo(ClassTree other)
        {
            // Ordering uses the ordinal rules of the current culture, and a null DisplayName on
            // this node throws.
            return this.DisplayName.CompareTo(other.DisplayName);
        }

		#endregion
	}
}
