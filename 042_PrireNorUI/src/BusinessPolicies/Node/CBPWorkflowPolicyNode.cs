/*
 * Shows one policy under a workflow, along with its override state and a documentation context
 * menu. The constructor resolves the display name and sets the element id and override data for
 * the overridable base. It then looks up the policy versions once to choose the click action: a
 * subtree request when there are several versions, or opening the items directly when there is
 * exactly one. getPolicyVersions later adds version nodes on demand, and GetNodeText writes the
 * label markup that carries the click script.
 */
namespace PrireNor.UI.BusinessPolicies.Node
{
    using System.Collections;
    using System.Text;
    using System.Web;
    using PrireNor.Defs;
    using PrireNor.Defs.AppDomains.Interfaces;
    using PrireNor.UI.WFBase;
    using PrireNor.UI.WFBiz.WPControls;
    using Prirenor.BusinessEntities.Rules.Policies;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;
    using Prirenor.MD.BusinessEntities.Policies;
    using Prirenor.Settings;

    /// <summary>
    /// Business policies tree node for a policy of a workflow
    /// </summary>
    public class CBPWorkflowPolicyNode : CBPOverridableNode
    {
        /// <summary>
        /// Read once per type. Only the value "1" selects the GUID-based name lookup.
        /// </summary>
        private static bool MULTILANGUAGE = CSettingsFactory.Settings["prirenor.override.languageActivation"] == "1";

        private PolicyVO policy;
        private PolicyVersionVO defaultPolicyVersion;
        private PolicyVersionVO ctorPoliciyVersion;

        /// <summary>
        /// Gets the policy of the node
        /// </summary>
        public PolicyVO ValueObject
        {
            get
            {
                return policy;
            }
        }

        public CBPWorkflowPolicyNode(CSite oPageContext, CBPGenericNode parentNode, PolicyVO policy, string sImageBaseDirectory)
            : base(oPageContext, parentNode, policy.DisplayName, sImageBaseDirectory)
        {
            displayName = MULTILANGUAGE
                ? ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(policy.Guid, "DisplayName", policy.DisplayName)
                : ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service.GetStringMetadata(eMetadataType.BAPOLICY, "policyDisplayName", (long)policy.Id, policy.DisplayName);
            displayName = displayName != null ? HttpUtility.HtmlEncode(displayName) : displayName;
            this.policy = policy;
            imagePath = sImageBaseDirectory + "BusinessPolicy.gif";
            // The prefix BP- plus the policy GUID becomes the span id in GetNodeText.
            sElementID = "BP-" + policy.Guid.ToString();
            // Override data for CBPOverridableNode; InOverride also makes the label bold in
            // GetNodeText.
            _inOverride = policy.InOverride;
            _objectType = EOverridablePolicyObject.Policy;
            _guidObject = policy.Guid;

            // The first returned version is kept. An empty list leaves no version, and the click
            // stays as inherited.
            ArrayList policyVersions = GetPolicyVersions(false);
            // The as cast yields null for an element that is not a PolicyVersionVO, which is why
            // the single-version branch checks for null.
            ctorPoliciyVersion = policyVersions.Count > 0 ? policyVersions[0] as PolicyVersionVO : null;
            if (policyVersions.Count > 1)
            {
                // Several versions: the click asks the client for the WorkflowPolicy subtree,
                // keyed by the policy GUID.
                onClickSentence = onClickSentence + "GetElementTree(this, \"WorkflowPolicy\",\"" + policy.Guid + "\");";
            }
            else if (policyVersions.Count == 1 && ctorPoliciyVersion != null)
            {
                // One version: the inherited script is replaced, so the click opens that version's
                // items directly.
                onClickSentence = "getPolicyItems(this, \"" + policy.Guid + "\", \"" + ctorPoliciyVersion.Guid + "\")";
            }
        }

        /// <summary>
        /// Adds the versions of the policy as child nodes
        /// </summary>
        public void getPolicyVersions(PolicyVO policyVO)
        {
            // Replaces the node's policy before loading, so the versions come from the GUID of the
            // policy passed in.
            policy = policyVO;
            // Loads with the flag set to true, whereas the constructor's lookup passed false.
            foreach (PolicyVersionVO policyVersion in GetPolicyVersions(true))
            {
                childNodes.Add(new CBPPolicyVersionNode(oPageContext, this, policyVersion, sImageBaseDirectory));
            }
        }

        private ArrayList GetPolicyVersions(bool isNeccesaryLoadAllPolicies = true)
        {
            return oPageContext.oBLBusinessPolicy.getPolicyVersions(policy.Guid, isNeccesaryLoadAllPolicies);
        }

        protected override void GetNodeText(WPTreeNodeStyle nodeStyle, StringBuilder title)
        {
            // The id attribute is left out when sElementID is empty.
            string elementId = sElementID.Length > 0 ? "id=\"" + sElementID + "\"" : "";
            string contextMenu = "oncontextmenu=\"return BAShowContextMenu(event, 'popupPolicyDocumentationMenu',this);\" idCM=\"" + policy.Guid + "\" ";
            string style = _inOverride ? "style='font-weight:bold'" : "";
            // The onclick value is single-quoted because the click scripts built in the
            // constructor contain double quotes.
            title.AppendFormat("<SPAN class='{0}' {1} onclick='{2}' {3} {4}>\n", nodeStyle.displayNameClass, elementId, onClickSentence, contextMenu, style);
            title.Append(displayName);
            // A hidden input inside the span carries the documentation GUID under the fixed id
            // idPolicyDocumentation.
            title.AppendFormat("<input type=\"hidden\" id=\"idPolicyDocumentation\" value=\"{0}\">", policy.GuidPolicyDocumentation);
            title.Append("</SPAN>\n");
        }
    }
}
