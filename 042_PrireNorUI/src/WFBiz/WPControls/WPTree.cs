/*
 * Builds a nested HTML tree from composite nodes. WPTree holds the root nodes and renders them at
 * level 0 inside a ContentTree DIV, after an optional title. Each WPTreeNode renders an anchor
 * holding its title, then a DIV containing its children rendered recursively one level deeper.
 * WPTreeNodeStyle supplies the CSS class names, with one shared default instance for plain nodes.
 * Nodes must be added to rootNodes, or to a parent through Add, before GetHTML runs, since
 * rendering reads the lists as they stand.
 */
#region Using

using System.Collections;
using System.Text;
using System.Threading;

#endregion

namespace PrireNor.UI.WFBiz.WPControls
{
	public class WPTree
	{
        /// <summary>
        /// Image path passed unchanged to every root node's GetHTML and on down the tree.
        /// </summary>
        protected string toggleImage = string.Empty; 
		
		/// <summary>
		/// Top-level nodes, rendered in insertion order; callers add nodes to this list directly.
		/// </summary>
		public ArrayList rootNodes = new ArrayList();

        /// <summary>
        /// Top margin in pixels of the ContentTree DIV; 0 unless set.
        /// </summary>
        public int topMargin;

		protected string title = string.Empty;

		public WPTree(string toggleImage)
		{
			this.toggleImage = toggleImage;
		}

        public WPTree(string toggleImage, string title)
		{
			this.toggleImage = toggleImage;
			this.title = title;
		}
		
		public string GetHTML()
		{
            StringBuilder sBuilder = new StringBuilder();

            sBuilder.AppendFormat("<DIV id=\"ContentTree\" style=\"margin-top:{0}px\">", topMargin);

            // The title is written only when non-empty, and as given, without HTML encoding.
            if (title.Length > 0)
                sBuilder.Append(this.GetTitleHTML());

            foreach(WPTreeNode node in rootNodes)
			{
                sBuilder.Append(node.GetHTML(toggleImage, 0));
			}

            sBuilder.Append("</DIV>");
			
			return sBuilder.ToString();
		}

        protected string GetTitleHTML() 
		{
            StringBuilder sBuilder = new StringBuilder();

            sBuilder.AppendFormat("<SPAN class=\"WPTreeTitle\">");
            sBuilder.Append(title);
            sBuilder.Append("</SPAN>");

            return sBuilder.ToString();
		}
	}

    /// <summary>
    /// Abstract class to represent general properties of any tree component: nodes or leaves
    /// </summary>
    public abstract class WPTreeComponent 
    {
        /// <summary>
        /// Written into node anchors as idFolder; the two-argument constructor sets it to "-1"
        /// until SetId replaces it.
        /// </summary>
        protected string id;

        protected string idParent;

        protected string displayName;

        abstract public string GetHTML(string toogleImage, int iLevel);

        abstract public string GetHTMLGlobal(string toogleImage, int iLevel);

        abstract public void Add(WPTreeComponent treecomponent);

        abstract protected string GetNodeTitle(string toogleImage, WPTreeNodeStyle nodeStyle, int iLevel);

        public WPTreeComponent()
        {

        }

        public WPTreeComponent(string id, string idParent, string displayName)
        {
            this.id = id;
            this.idParent = idParent;
            // Display names are HTML-encoded once here, so GetNodeTitle appends them as they are;
            // a null name stays null.
            this.displayName = displayName != null ? System.Web.HttpUtility.HtmlEncode(displayName) : displayName;
        }

        public WPTreeComponent(string idParent, string displayName)
        {
            this.id = "-1";
            this.idParent = idParent;
            this.displayName = displayName != null ? System.Web.HttpUtility.HtmlEncode(displayName) : displayName;
        }

        /// <summary>
        /// Sets id
        /// </summary>
        public void SetId(string id)
        {
            this.id = id;
        }

    }

    /// <summary>
    /// Tree component represeting node, has collections of leaves and nodes
    /// </summary>
    public class WPTreeNode : WPTreeComponent
    {
        //attribute use to hide children when initiliasing tree
        protected bool hideChildren;

        /// <summary>
        /// Children, both nodes and leaves, rendered in the order they were added.
        /// </summary>
        protected ArrayList childNodes = new ArrayList();

        protected int iImageWidth = 16;

        public WPTreeNode(string id, string idParent, string displayName) : base (id, idParent, displayName)
        {
        }

        public WPTreeNode( string idParent, string displayName) : base (idParent, displayName)
        {

        }

        /// <summary>
        /// Passes "-1" as the parent id, and the two-argument base constructor also sets id to
        /// "-1".
        /// </summary>
        public WPTreeNode(string displayName)  : base ("-1", displayName)
        {
        }

        public WPTreeNode()
        {

        }

        override public void Add(WPTreeComponent component)
        {
            childNodes.Add(component);
        }

        /// <summary>
        /// GetNodeTitle method get main node anchor title, it uses displayname
        /// </summary>
        protected override  string GetNodeTitle(string toogleImage, WPTreeNodeStyle nodeStyle, int iLevel)
        {
            StringBuilder result = new StringBuilder();

            // The 8x8 toggle image is written only when an image path is given; otherwise only the
            // name span is emitted.
            if (toogleImage.Length > 0)
                result.AppendFormat("<SPAN class=\"{0}\"><IMG src='{1}'  width=\"8\" height=\"8\" border=\"0\" onClick='WPtoggleNode(this)' class=\"{2}\"/></SPAN>", nodeStyle.tooggleSpanClass, toogleImage, nodeStyle.imageClass);

            result.AppendFormat("<SPAN class=\"{0}\">{1}</SPAN>", nodeStyle.displayNameClass, this.displayName);

            return result.ToString();
        }

        /// <summary>
        /// Get WPTreeNodeStyle, dependes on Level, and node style
        /// </summary>
        protected virtual  WPTreeNodeStyle GetNodeStyle(int iLevel)
        {
            return WPTreeNodeStyle.getBasicStyle();
        }

        protected virtual string GetAnchorAditionalTags()
        {
            return "idFolder=\"" + this.id  + "\""; 
        }

        /// <summary>
        /// Gets node html depending on tree level
        /// </summary>
        override public string GetHTML(string toogleImage, int iLevel)
        {
            WPTreeNodeStyle nodeStyle = this.GetNodeStyle(iLevel);

            StringBuilder theResult = new StringBuilder();
            // Margin is level * 16 - 6 px, e.g. level 1 gives 10 px.
            theResult.AppendFormat("<A href=\"javascript: void(0);\" class=\"{0}\" style=\"margin-left: {1}px;\" onMouseOver=\"this.focus(); this.blur();\"", nodeStyle.mainAnchorClass, ( iLevel * 16 - 6));

            theResult.Append(GetAnchorAditionalTags());
            theResult.Append(">\n");

            theResult.Append(GetNodeTitle(toogleImage, nodeStyle, iLevel));

            theResult.Append("</A>");
            // Children start hidden when setHideChildren(true) was called before rendering.
            theResult.AppendFormat("<DIV style=\"display:{0}\">", this.hideChildren ? "none" : "block");

            foreach (WPTreeComponent node in this.childNodes)
            {
                theResult.Append(node.GetHTML(toogleImage, iLevel + 1));
            }

            theResult.Append("</DIV>");
            theResult.Append("\n");

            return theResult.ToString(); 
        }



        /// <summary>
        /// Renders only the children, at the given level rather than one deeper, inside an
        /// always-visible DIV; the node's own anchor and title are left out.
        /// </summary>
        override public string GetHTMLGlobal(string toogleImage, int iLevel)
        {
            StringBuilder result = new StringBuilder();
            result.Append("<DIV style=\"display:block\">"); //set display block

            foreach (WPTreeComponent node in this.childNodes)
            {
                result.Append(node.GetHTML(toogleImage, iLevel));
            }

            result.Append("</DIV>");

            result.Append("\n");
            return result.ToString();
        }

        public void setHideChildren(bool hideChildren)
        {
            this.hideChildren = hideChildren;
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller alter what GetHTML renders.
        /// </summary>
        public ArrayList getChildNodes()
        {
            return this.childNodes;
        }
    }

    /// <summary>
    /// CSS class names for a node's anchor, toggle span, images and label. A new instance starts
    /// with these defaults, and any field can be replaced per instance, as WPAnalysisQueryNode does
    /// with an initializer.
    /// </summary>
    public class WPTreeNodeStyle
    {
        public string mainAnchorClass = "WPFolderNodeLN";
        public string tooggleSpanClass = "BANode";
        public string imageClass = "iconImg";
        public string displayNameClass = "BANodeDisplayName";
        private static WPTreeNodeStyle singleton = null;
        protected static Mutex mutex = new Mutex();

        /// <summary>
        /// Returns one shared instance, created on the first call. The outer null check skips the
        /// mutex once the instance exists. The inner check inside the mutex stops two threads that
        /// both saw null from each creating one. Changing a field on the returned object changes it
        /// for every node that uses the basic style.
        /// </summary>
        public static WPTreeNodeStyle getBasicStyle()
        {
            if (singleton == null)
            {
                try
                {
                    mutex.WaitOne();
                    if (singleton == null)
                    {
                        singleton = new WPTreeNodeStyle();
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
            return singleton;
        }
    }
    
}
