/*
 * Overridable tree node for a policy rule. Clicking the label navigates to the rule editor page,
 * with the policy, version, parent precondition and item guids in the query string. The label also
 * offers the item documentation context menu and a hidden documentation guid.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz.WPControls;
using System.Text;

namespace PrireNor.UI.BusinessPolicies.Node
{
    public class CBPPolicyRuleNode : CBPOverridableNode
    {
        private PolicyRuleVO policyRule;
        public CBPPolicyRuleNode(CSite oPageContext, CBPGenericNode parentNode, PolicyRuleVO policyRule, string sImageBaseDirectory)
            : base(oPageContext, parentNode, policyRule.DisplayName, sImageBaseDirectory)
        {
            imagePath = sImageBaseDirectory + "BusinessPolicyRule.gif";
            // Each id is appended in its default string form as the query parameters idPolicy,
            // idPolicyVersion, idParentPrecondition and idPolicyItem, in that order.
            onClickSentence = "location.href = \"BusinessPolicyRule.aspx?idPolicy=" + policyRule.PolicyVersion.GuidPolicy + "&idPolicyVersion=" + policyRule.PolicyVersion.Guid + "&idParentPrecondition=" + policyRule.GuidParentPrecondition + "&idPolicyItem=" + policyRule.Guid + "\"";
            this.policyRule = policyRule;
            // The bare guid, with no prefix, becomes the span id.
            this.sElementID = policyRule.Guid.ToString();

            //Set override options
            _objectType = Prirenor.MD.BusinessEntities.Policies.EOverridablePolicyObject.PolicyRule;
            _inOverride = policyRule.InOverride;
            // _objectType and this guid are what the reset link passes to resetOverride.
            _guidObject = policyRule.Guid;
        }

        protected override void GetNodeText(WPTreeNodeStyle nodeStyle, StringBuilder title)
        {
            string sIdLine = (sElementID.Length > 0 ? "id=\"" + sElementID + "\"" : "");
            // Uses the item documentation menu rather than the policy one, with the rule guid as
            // idCM.
            string sContext = "oncontextmenu=\"return BAShowContextMenu(event, 'popupItemDocumentationMenu',this);\" idCM=\"" + policyRule.Guid + "\" ";
            string style = this._inOverride ? "style=\'font-weight:bold\'" : "";

            title.AppendFormat("<SPAN class='{0}' {1} onclick='{2}' {3} {4}>\n", nodeStyle.displayNameClass, sIdLine, onClickSentence, sContext, style);
            title.Append(displayName);
            // The documentation guid goes into a hidden input inside the label span.
            title.AppendFormat("<input type=\"hidden\" id=\"idPolicyDocumentation\" value=\"{0}\">", policyRule.GuidPolicyDocumentation);
	        title.Append("</SPAN>\n");
        }
    }
}
