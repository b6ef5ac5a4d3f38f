/*
 * Base node for the business policies tree. It stores the page context, parent and image
 * directory, HTML-encodes the label, and renders each node title as a one-row table of toggle
 * image, node icon and label span. GetNodeTitle fixes that layout and calls the virtual
 * GetNodeImage and GetNodeText. Subclasses change the icon or label by setting the protected
 * fields in their constructors or by overriding those two methods.
 */
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz.WPControls;
using System.IO;
using System.Text;
using System.Web;

namespace PrireNor.UI.BusinessPolicies.Node
{
    /// <summary>
    /// 	Base node class for business policies tree
    /// </summary>
    public class CBPGenericNode : WPTreeNode
    {
        #region Attributes

        protected CSite oPageContext;
        protected CBPGenericNode parentNode;
        protected const int iPlusImageSize = 8;
        /// <summary>
        /// Icon path for the middle cell; when it is empty, GetNodeImage writes no icon.
        /// </summary>
        protected string imagePath = "";
        protected string contextMenuId = string.Empty;
        protected string sImageBaseDirectory;
        /// <summary>
        /// JavaScript placed in the label span's onclick attribute. Subclasses overwrite it after
        /// the base constructor has run.
        /// </summary>
        protected string onClickSentence;
        /// <summary>
        /// When non-empty, it is rendered as the label span's id attribute.
        /// </summary>
        protected string sElementID = "";
        /// <summary>
        /// Raw attribute text that draggable nodes append inside their span.
        /// </summary>
        protected string sAdditionalInfo = "";

        #endregion Attributes

        #region Properties

        public string ImageBaseDirectory => sImageBaseDirectory;

        public CBPGenericNode ParentNode => parentNode;

        public CSite PageContext => oPageContext;

        /// <summary>
        /// Exposes the inherited hideChildren flag, which CBPOverridableNode also uses to pick its
        /// plus or minus toggle image.
        /// </summary>
        public bool HideChildren
        {
            get { return hideChildren; }
            set { hideChildren = value; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Normal constructor, onClick Sentence uses standard toogle node method
        /// </summary>
        /// <param name="oPageContext"></param>
        /// <param name="parentNode"></param>
        /// <param name="sDisplayName"></param>
        /// <param name="sImageBaseDirectory"></param>
        public CBPGenericNode(CSite oPageContext, CBPGenericNode parentNode, string sDisplayName, string sImageBaseDirectory)
        {
            this.oPageContext = oPageContext;
            this.parentNode = parentNode;
            this.sImageBaseDirectory = sImageBaseDirectory;
            // The name is stored already encoded, so "A&B" becomes "A&amp;B" and GetNodeText
            // appends it as is. A null name stays null.
            displayName = sDisplayName != null ? HttpUtility.HtmlEncode(sDisplayName) : sDisplayName;
            // The default click hides any floating container and then toggles the node's children.
            this.onClickSentence = "hideFloatingContainer();WPtoggleNode(this);";
        }

        /// <summary>
        /// Advanced constructor with a custom onClick function sentence
        /// </summary>
        /// <param name="oPageContext"></param>
        /// <param name="parentNode"></param>
        /// <param name="sDisplayName"></param>
        /// <param name="sImageBaseDirectory"></param>
        /// <param name="sClickSentence"></param>
        public CBPGenericNode(CSite oPageContext, CBPGenericNode parentNode, string sDisplayName, string sImageBaseDirectory, string sClickSentence)
        {
            this.oPageContext = oPageContext;
            this.parentNode = parentNode;
            this.sImageBaseDirectory = sImageBaseDirectory;
            displayName = sDisplayName != null ? HttpUtility.HtmlEncode(sDisplayName) : sDisplayName;
            // Unlike the first constructor, this one takes the sentence as given, including a
            // null.
            this.onClickSentence = sClickSentence;
        }

        #endregion Constructors

        #region Overrides

        protected override WPTreeNodeStyle GetNodeStyle(int iLevel)
        {
            return new WPTreeNodeStyle() { mainAnchorClass = "WPFolderNodeLN", };
        }

        protected override string GetNodeTitle(string toogleImagePath, WPTreeNodeStyle nodeStyle, int iLevel)
        {
            StringBuilder title = new StringBuilder();
            // This local shadows the imagePath field: it holds the toggle image, while the field
            // holds the node icon used by GetNodeImage.
            string imagePath = Path.Combine(toogleImagePath, "plusE.gif");

            // The id comes from the inherited tree node and is placed straight into the table tag.
            title.AppendFormat("<table {0} cellpadding=\"0\" cellspacing=\"0\">", id);
            title.Append("<tr>\n");

            title.Append("<td class=\"BANode\">\n");
            if (imagePath.Length > 0)
            {
                // The toggle image calls WPtoggleNode itself, and the output of
                // GetAnchorAditionalTags goes last in the tag.
                title.AppendFormat("\t<IMG src='{0}' width=\"16\" height=\"16\" border=\"0\" class=\"{1}\" style=\"cursor:pointer\" onClick='WPtoggleNode(this)' {2} />\n",
                                    imagePath, nodeStyle.imageClass, GetAnchorAditionalTags());
            }

            title.Append("</td>\n");

            title.Append("<td> \n");
            GetNodeImage(nodeStyle, title);
            title.Append("</td>");

            title.Append("<td nowrap>");
            // This is a virtual call, so subclasses such as CBPDraggableNode replace only the
            // label markup and keep the table layout.
            GetNodeText(nodeStyle, title);
            title.Append("</td>");

            title.Append("</tr>");
            title.Append("</table>");

            return title.ToString();
        }

        protected virtual void GetNodeImage(WPTreeNodeStyle nodeStyle, StringBuilder title)
        {
            if (imagePath.Length > 0)
            {
	            title.AppendFormat("\t<IMG src='{0}'  border=\"0\" class=\"{1}\"/>\n", imagePath, nodeStyle.imageClass);
            }
        }

        protected virtual void GetNodeText(WPTreeNodeStyle nodeStyle, StringBuilder title)
        {
	        // An empty sElementID leaves the span without an id attribute.
	        string sIdLine = (sElementID.Length > 0 ? "id=\"" + sElementID + "\"" : "");

	        title.AppendFormat("<SPAN class='{0}' {1} onclick='{2}' >\n", nodeStyle.displayNameClass, sIdLine, onClickSentence);
	        title.Append(displayName);
	        title.Append("</SPAN>\n");
        }

        #endregion Overrides
    }
}
