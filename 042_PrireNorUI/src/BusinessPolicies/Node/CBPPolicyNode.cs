/*
 * Tree node for a whole policy. It resolves a display name and marks the node as a Policy override
 * target. At construction it loads the policy's versions from the business layer and adds one
 * CBPPolicyVersionNode child per version. Its label carries a documentation context menu and a
 * hidden input holding the policy's documentation guid.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.MD.BusinessEntities.Policies;
using PrireNor.UI.WFBase;
using PrireNor.UI.WFBiz.WPControls;
using System.Collections;
using System.Text;
using System.Web;

namespace PrireNor.UI.BusinessPolicies.Node
{
    /// <summary>
    /// 	Business policies tree node
    /// </summary>
    public class CBPPolicyNode : CBPOverridableNode
    {
        #region Atributes

        PolicyVO policy;
        PolicyVersionVO defaultPolicyVersion;
        /// <summary>
        /// Read once, when the type is first used, and only the exact setting value "1" turns it
        /// on. Later changes to the setting are not seen by this static.
        /// </summary>
        static bool MULTILANGUAGE = Prirenor.Settings.CSettingsFactory.Settings["prirenor.override.languageActivation"] == "1";

        #endregion Atributes

        #region Properties

        public PolicyVO ValueObject => policy;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Node constructor by policy object
        /// </summary>
        /// <param name="oPageContext"></param>
        /// <param name="parentNode"></param>
        /// <param name="policy"></param>
        /// <param name="sImageBaseDirectory"></param>
        public CBPPolicyNode(CSite oPageContext, CBPGenericNode parentNode, PolicyVO policy, string sImageBaseDirectory)
            : base(oPageContext, parentNode, policy.DisplayName, sImageBaseDirectory)
        {
			// With MULTILANGUAGE on, the name is looked up by the policy Guid under "DisplayName".
			// Otherwise it is looked up by policy Id under the BAPOLICY metadata type and
			// "policyDisplayName". Either way it replaces the name the base constructor encoded.
			displayName = MULTILANGUAGE ? Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(policy.Guid, "DisplayName", policy.DisplayName) : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(PrireNor.Defs.eMetadataType.BAPOLICY, "policyDisplayName", policy.Id, policy.DisplayName);

            // The looked-up name arrives unencoded, so it is encoded here; a null result stays
            // null.
            displayName = displayName != null ? HttpUtility.HtmlEncode(displayName) : displayName;
            this.policy = policy;
            imagePath = sImageBaseDirectory + "BusinessPolicy.gif";
            sElementID = "BP-" + policy.Guid.ToString();
            this._inOverride = policy.InOverride;
            this._objectType = EOverridablePolicyObject.Policy;
            this._guidObject = policy.Guid;
            // Children are built during construction, so every new policy node already holds its
            // version nodes.
            getPolicyVersions(this.policy);
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// Replaces the stored policy and adds one child per returned version. Existing children
        /// are not removed, so calling this again on the same node adds the versions a second time.
        /// </summary>
        public void getPolicyVersions(PolicyVO policyVO)
        {
            //Set the policy VO
            policy = policyVO;

			// Refresh policy versions
	        foreach (PolicyVersionVO policyVersion in GetPolicyVersions())
	        {
		        childNodes.Add(new CBPPolicyVersionNode(oPageContext, this, policyVersion, sImageBaseDirectory));
	        }
        }

		private ArrayList GetPolicyVersions()
		{
			// Call bl for retrieving active versions for displaying in the UI
			return oPageContext.oBLBusinessPolicy.getPolicyVersions(policy.Guid, true);
		}
        #endregion Methods

        #region Overrides

        protected override void GetNodeText(WPTreeNodeStyle nodeStyle, StringBuilder title)
        {
            string sIdLine = (sElementID.Length > 0 ? "id=\"" + sElementID + "\"" : "");
            // idCM carries the policy guid for the context menu handler.
            string sContext = "oncontextmenu=\"return BAShowContextMenu(event, 'popupPolicyDocumentationMenu',this);\" idCM=\"" + policy.Guid + "\" ";
            string style = this._inOverride ? "style=\'font-weight:bold\'" : "";

            title.AppendFormat("<SPAN class='{0}' {1} onclick='{2}' {3} {4}>\n", nodeStyle.displayNameClass, sIdLine, onClickSentence, sContext, style);
            title.Append(displayName);

	        // The hidden input is written inside the span, so the documentation guid sits within
	        // the label element.
	        title.AppendFormat(
		        "<input type=\"hidden\" id=\"idPolicyDocumentation\" value=\"{0}\">",
		        policy.GuidPolicyDocumentation);

            title.Append("</SPAN>\n");
        }

        #endregion Overrides
    }
}
