/*
 * Renders one decision table as an overridable tree node whose click navigates to
 * BusinessDecisionTable.aspx, with the policy, version, parent precondition and item Guids in the
 * query string. GetNodeText overrides the base rendering to add a documentation context menu, bold
 * text for overridden tables and a hidden input that carries the documentation Guid.
 */
using System;
using System.Text;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.MD.BusinessEntities.Policies;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.BusinessPolicies.Node
{
	/// <summary>
	/// Represent the DecisionTable Node
	/// </summary>
	public class CBPDecisionTableNode : CBPOverridableNode
	{
		/// <summary>
		/// Kept for GetNodeText, which reads its Guid and documentation Guid at render time.
		/// </summary>
		DecisionTableVO decisionTable;	

		/// <summary>
		/// Default Constructor
		/// </summary>
		/// <param name="oPageContext">Current page context</param>
		public CBPDecisionTableNode(CSite oPageContext, CBPGenericNode parentNode, DecisionTableVO decisionTable, string sImageBaseDirectory, int levelNode = 0): base(oPageContext, parentNode, decisionTable.DisplayName, sImageBaseDirectory)
		{
			imagePath = sImageBaseDirectory + "DecisionTable.gif";
			onClickSentence = "location.href = \"BusinessDecisionTable.aspx?idPolicy=" + decisionTable.PolicyVersion.GuidPolicy + "&idPolicyVersion=" + decisionTable.PolicyVersion.Guid + "&idParentPrecondition=" + decisionTable.GuidParentPrecondition + "&idPolicyItem=" + decisionTable.Guid + "\"";
			this.decisionTable = decisionTable;
			this.sElementID = decisionTable.Guid.ToString();
			this._objectType = EOverridablePolicyObject.DecisionTable;
			this._inOverride = decisionTable.InOverride;
			this._guidObject = decisionTable.Guid;
			// _idPolicy is set from the policy Guid and _guidPolicyVersion from the version Guid.
			this._idPolicy = decisionTable.PolicyVersion.GuidPolicy.Value;
			this._guidPolicyVersion = decisionTable.PolicyVersion.Guid;
			// levelNode is 0 when the caller omits it.
			this._levelNode = levelNode;
		}


		protected override void GetNodeText(PrireNor.UI.WFBiz.WPControls.WPTreeNodeStyle nodeStyle, StringBuilder title)
		{
			// The constructor always sets sElementID to the Guid string, so this node always gets
			// an id attribute.
			string sID = sElementID.Length > 0 ? "id=\"" + sElementID + "\"" : "";
			string sCntxtMenu = "oncontextmenu=\"return BAShowContextMenu(event, 'popupItemDocumentationMenu',this);\" idCM=\"" + decisionTable.Guid + "\" ";

			// InOverride true makes the span bold; false adds no style attribute.
			string sStyle = (this._inOverride) ? "style='font-weight:bold'" : "";

			title.AppendFormat("<SPAN class='{0}' {1} onclick='{2}' {3} {4}>\n", nodeStyle.displayNameClass, sID, onClickSentence, sCntxtMenu, sStyle);
			title.Append(displayName);
			// The value is read from the stored decision table when the node renders, not when it
			// is built.
			title.AppendFormat("<input type=\"hidden\" id=\"idPolicyDocumentation\" value=\"{0}\">", decisionTable.GuidPolicyDocumentation);
			title.Append("</SPAN>\n");
		}
	}






}
