/*
 * Overridable tree node for a policy rule table. It renders like the rule node but navigates to
 * the rule table page and marks itself as a PolicyRuleTable override target.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz.WPControls;
using System.Text;

namespace PrireNor.UI.BusinessPolicies.Node
{
    public class CBPPolicyRuleTableNode : CBPOverridableNode
    {
        private PolicyRuleTableVO policyRuleTable;
        public CBPPolicyRuleTableNode(CSite oPageContext, CBPGenericNode parentNode, PolicyRuleTableVO policyRuleTable, string sImageBaseDirectory)
            : base(oPageContext, parentNode, policyRuleTable.DisplayName, sImageBaseDirectory)
        {
            imagePath = sImageBaseDirectory + "BusinessRuleTable.gif";
            // The query string carries idPolicy, idPolicyVersion, idParentPrecondition and
            // idPolicyItem, in that order, each taken from the table or its version.
            onClickSentence = "location.href = \"BusinessPolicyRuleTable.aspx?idPolicy=" + policyRuleTable.PolicyVersion.GuidPolicy + "&idPolicyVersion=" + policyRuleTable.PolicyVersion.Guid + "&idParentPrecondition=" + policyRuleTable.GuidParentPrecondition + "&idPolicyItem=" + policyRuleTable.Guid + "\"";
            this.policyRuleTable = policyRuleTable;
            // The span id is the plain table guid, with no prefix.
            this.sElementID = policyRuleTable.Guid.ToString();
            //Set override options
            _objectType = Prirenor.MD.BusinessEntities.Policies.EOverridablePolicyObject.PolicyRuleTable;
            // Override state comes from the value object. _objectType and _guidObject then
            // identify the table to resetOverride.
            _inOverride = policyRuleTable.InOverride;
            _guidObject = policyRuleTable.Guid;
        }

        protected override void GetNodeText(WPTreeNodeStyle nodeStyle, StringBuilder title)
        {
            string sIdLine = (sElementID.Length > 0 ? "id=\"" + sElementID + "\"" : "");
            // The item documentation menu is used here, with the table guid as idCM.
            string sContext = "oncontextmenu=\"return BAShowContextMenu(event, 'popupItemDocumentationMenu',this);\" idCM=\"" + policyRuleTable.Guid + "\" ";
            string style = this._inOverride ? "style=\'font-weight:bold\'" : "";
            
            title.AppendFormat("<SPAN class='{0}' {1} onclick='{2}' {3} {4}>\n", nodeStyle.displayNameClass, sIdLine, onClickSentence, sContext, style);
            title.Append(displayName);
            // The documentation guid goes into a hidden input inside the label span.
            title.AppendFormat("<input type=\"hidden\" id=\"idPolicyDocumentation\" value=\"{0}\">", policyRuleTable.GuidPolicyDocumentation);
            title.Append("</SPAN>\n");
        }
    }
}
