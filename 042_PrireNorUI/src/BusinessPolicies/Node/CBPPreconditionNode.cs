/*
 * Overridable tree node for a precondition, the one node type here whose children are loaded on
 * demand. It starts collapsed and fills the policy, version and level fields that the toggle's
 * getPolicyItemsOnDemand call needs. Clicking its label navigates to the precondition page, and
 * GetPolicyItems fetches its child items from the business layer.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.MD.BusinessEntities.Policies;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz.WPControls;
using System;
using System.Collections;
using System.Text;

namespace PrireNor.UI.BusinessPolicies.Node
{
    public class CBPPreconditionNode : CBPOverridableNode
    {
        private PreconditionVO precondition;
        public CBPPreconditionNode(CSite oPageContext, CBPGenericNode parentNode, PreconditionVO precondition, string sImageBaseDirectory, int levelNode = 0)
            : base(oPageContext, parentNode, precondition.DisplayName, sImageBaseDirectory)
        {
            imagePath = sImageBaseDirectory + "Precondition.gif";
            onClickSentence = "location.href = \"BusinessPolicyPrecondition.aspx?idPolicy=" + precondition.PolicyVersion.GuidPolicy + "&idPolicyVersion=" + precondition.PolicyVersion.Guid + "&idParentPrecondition=" + precondition.GuidParentPrecondition + "&idPolicyItem=" + precondition.Guid + "\"";
            this.precondition = precondition;
            // Starting collapsed makes the toggle show plus.gif first.
            hideChildren = true;
            this.sElementID = precondition.Guid.ToString();
            //Set override options
            _objectType = EOverridablePolicyObject.Precondition;
            _inOverride = precondition.InOverride;
            _guidObject = precondition.Guid;
            // Reading .Value needs GuidPolicy to hold a value when the node is constructed.
            _idPolicy = precondition.PolicyVersion.GuidPolicy.Value;
            _guidPolicyVersion = precondition.PolicyVersion.Guid;
            // The level is written unquoted into the toggle call and defaults to 0.
            _levelNode = levelNode;
            _isPrecondition = true;
        }

        public ArrayList GetPolicyItems()
        {
            // Without a policy guid, this returns an empty list instead of calling the business
            // layer.
            if (precondition.PolicyVersion.GuidPolicy != null)
            {
                // Items are requested with the current user's credential, scoped to this
                // precondition within its policy version.
                return oPageContext.oBLBusinessPolicy.getPolicyItems(precondition.PolicyVersion.GuidPolicy.Value, precondition.PolicyVersion.Guid, precondition.Guid, oPageContext.oUser.Credential);
            }
            else
            {
                return new ArrayList();
            }
        }

        protected override void GetNodeText(WPTreeNodeStyle nodeStyle, StringBuilder title)
        {
            string sIdLine = (sElementID.Length > 0 ? "id=\"" + sElementID + "\"" : "");
            string sContext = "";

            // Only editable preconditions get the precondition context menu; others render with an
            // empty attribute slot.
            if (precondition.Editable)
            {
                sContext = "oncontextmenu=\"return BAShowContextMenu(event, 'popupPreconditionMenu',this);\" idCM=\"" + precondition.Guid + "\" ";
            }

            string style = this._inOverride ? "style=\'font-weight:bold\'" : "";
            
            title.AppendFormat("<SPAN class='{0}' {1} onclick='{2}' {3} {4}>\n", nodeStyle.displayNameClass, sIdLine, onClickSentence, sContext, style);
            title.Append(displayName);
            // Two hidden inputs carry the precondition guid and its documentation guid inside the
            // label span.
            title.AppendFormat("<input type=\"hidden\" id=\"idPrecondition\" value=\"{0}\">", precondition.Guid);
            title.AppendFormat("<input type=\"hidden\" id=\"idPolicyDocumentation\" value=\"{0}\">", precondition.GuidPolicyDocumentation);
	        title.Append("</SPAN>\n");
        }
    }
}
