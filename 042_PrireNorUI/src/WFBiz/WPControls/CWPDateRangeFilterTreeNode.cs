/*
 * Renders a folder tree node as HTML in which the table, toggle image, icon and label all carry an
 * idNode attribute holding the value set through setNodeId, so client script can find the node by
 * that value. GetHTML wraps the title from GetNodeTitle in an anchor indented by tree level. It
 * then emits a children DIV, hidden or shown by hideChildren, holding each child's HTML at the
 * next level. setNodeId must be called before rendering, or the idNode attributes come out empty.
 */
#region Using

using System;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using PrireNor.UI.WFBiz.WorkPortal;
using System.IO;

#endregion

namespace PrireNor.UI.WFBiz.WPControls
{
    public class CWPDateRangeFilterTreeNode : WPFolderTreeNode
    {
        /// <summary>
        /// Client-side node id written into every idNode attribute and, when non-empty, used as the
        /// id of the children DIV.
        /// </summary>
        string sNodeId;

        public CWPDateRangeFilterTreeNode(string displayName, string HRef, string imagePath, string location)
            : base(displayName, HRef, imagePath, location)
        {
        }

        public string getNodeId()
        {
            return sNodeId;
        }

        public void setNodeId(string sNodeId)
        {
            this.sNodeId = sNodeId;
        }

        protected override string GetNodeTitle(string toogleImagePath, WPTreeNodeStyle nodeStyle, int iLevel)
        {
            StringBuilder result = new StringBuilder();
            string toogleImage = String.Empty;
            string oncontextmenu = string.Empty;

            if (this.contextMenuId.Length > 0)
                oncontextmenu = String.Format(" oncontextmenu=\"return BAShowContextMenu(event,'{0}',this);\" ", contextMenuId);

            // A plus or minus toggle image appears only when a toggle path is given and the node
            // has children: plus.gif while children are hidden, minus.gif while shown. For
            // example, "../../img/separador/" with hidden children gives
            // "../../img/separador/plus.gif". Otherwise empty.gif fills the cell, and Path.Combine
            // with an empty path returns just the file name, so toogleImage is never empty here.
            if (toogleImagePath.Length > 0 && this.getChildNodes().Count > 0)
                toogleImage = Path.Combine(toogleImagePath, hideChildren ? "plus.gif" : "minus.gif");
            else
                toogleImage = Path.Combine(toogleImagePath, "empty.gif");


            // idCM carries the component id and idNode the node id; the context menu handler is
            // written only when a context menu id is set.
            result.AppendFormat("<table {0} idCM=\"{1}\" idNode=\"{2}\" cellpadding=\"0\" cellspacing=\"0\">", oncontextmenu, id, sNodeId);
            result.Append("<tr>\n");
            result.Append("<td class=\"BANode\">\n");

            if (toogleImage.Length > 0)
                result.AppendFormat(
                    "\t\t<IMG src='{0}' width=\"16\" height=\"16\" border=\"0\" class=\"{1}\" idNode=\"{2}\" style=\"cursor:pointer\" onClick='WPtoggleNode(this);selectNode(this);'/>\n",
                    toogleImage, nodeStyle.imageClass, sNodeId);

            result.Append("</td>\n");
            result.Append("<td>\n");

            if (imagePath.Length > 0)
                result.AppendFormat("\t\t<IMG src='{0}'  border=\"0\" idNode=\"{2}\" class=\"{1}\" onClick='selectNode(this);'/>\n", imagePath,
                    nodeStyle.imageClass, sNodeId);

            result.Append("</td>");
            result.Append("<td nowrap>");
            // The label toggles and selects the node on click only when the node has an HRef;
            // otherwise it has no click handler.
            result.AppendFormat("\t\t<SPAN class='{0}' idNode=\"{2}\" {1} >\n", nodeStyle.displayNameClass,
                (this.HRef.Length > 0) ? "onclick=\"WPtoggleNode(this);selectNode(this);\"" : string.Empty, sNodeId);
            result.Append(displayName);
            result.Append("\t\t</SPAN>\n");
            result.Append("</td>");
            result.Append("</tr>");
            result.Append("</table>");

            return result.ToString();
        }

        public override string GetHTML(string toogleImage, int iLevel)
        {
            WPTreeNodeStyle nodeStyle = this.GetNodeStyle(iLevel);

            StringBuilder theResult = new StringBuilder();
            // Indent is 16 px per level minus 6, so level 0 sits at -6 px and level 2 at 26 px.
            theResult.AppendFormat("<A href=\"javascript: void(0);\" class=\"{0}\" style=\"margin-left: {1}px;\" ", nodeStyle.mainAnchorClass, (iLevel * 16 - 6));

            theResult.Append(GetAnchorAditionalTags());
            theResult.Append(">\n");

            theResult.Append(GetNodeTitle(toogleImage, nodeStyle, iLevel));

            theResult.Append("</A>");

            // Only a non-empty node id becomes the DIV id, so script can show or hide this node's
            // children by it.
            if (sNodeId != null && sNodeId.Length > 0)
                theResult.AppendFormat("<DIV style=\"display:{0}\" id=\"{1}\">", hideChildren ? "none" : "block", sNodeId);
            else
                theResult.AppendFormat("<DIV style=\"display:{0}\">", hideChildren ? "none" : "block");

            // Children render recursively one level deeper, each level adding 16 px of indent.
            foreach (WPTreeComponent objet in this.getChildNodes())
            {
                theResult.Append(objet.GetHTML(toogleImage, iLevel + 1));
            }

            theResult.Append("</DIV>");
            theResult.Append("\n");

            return theResult.ToString();
        }
    }
}
