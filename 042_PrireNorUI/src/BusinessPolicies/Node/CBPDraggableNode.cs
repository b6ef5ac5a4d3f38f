/*
 * Adds drag support on top of the generic node. It keeps the generic table layout but adds a label
 * style class. It writes the label span with a BADraggable attribute and the subclass's
 * sAdditionalInfo, which is how definition, function and operator nodes mark themselves as
 * draggable items of a given type.
 */
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz.WPControls;
using System.Text;

namespace PrireNor.UI.BusinessPolicies.Node
{
    /// <summary>
    /// 	Business policies tree node
    /// </summary>
    public class CBPDraggableNode : CBPGenericNode
    {
        #region Constructors

        /// <summary>
        /// Node constructor by display name
        /// </summary>
        /// <param name="oPageContext"></param>
        /// <param name="parentNode"></param>
        /// <param name="sDisplayName"></param>
        /// <param name="sImageBaseDirectory"></param>
        public CBPDraggableNode(CSite oPageContext, CBPGenericNode parentNode, string sDisplayName, string sImageBaseDirectory)
            : base(oPageContext, parentNode, sDisplayName, sImageBaseDirectory)
        {

        }

        #endregion Constructors

        #region Overrides

        /// <summary>
        /// Unlike the generic style, this also sets displayNameClass, so the span below gets class
        /// BANodeDisplayName.
        /// </summary>
        protected override WPTreeNodeStyle GetNodeStyle(int iLevel)
        {
            return new WPTreeNodeStyle()
            {
                mainAnchorClass = "WPFolderNodeLN",
                displayNameClass = "BANodeDisplayName"
            };
        }

        protected override void GetNodeText(WPTreeNodeStyle nodeStyle, StringBuilder title)
        {
            string sIdLine = (sElementID.Length > 0 ? "id=\"" + sElementID + "\"" : "");

            // sAdditionalInfo is written as raw attribute text, for example BANodeType="fun". An
            // empty sElementID drops the id attribute entirely.
            title.AppendFormat("<SPAN BADraggable=\"true\" class='{0}' {1} {2} onclick='{3}' >\n",
                nodeStyle.displayNameClass, sIdLine, sAdditionalInfo, onClickSentence);
            title.Append(displayName);
            title.Append("</SPAN>\n");
        }

        #endregion Overrides
    }
}
