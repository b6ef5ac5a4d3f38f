/*
 * Tree node for one version of a policy. It is labelled with the version number and loads that
 * version's items when clicked, and it is marked as a PolicyVersion override target.
 */
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.MD.BusinessEntities.Policies;
using PrireNor.UI.WFBase;
using System;

namespace PrireNor.UI.BusinessPolicies.Node
{
    /// <summary>
    /// 	Business policies tree node
    /// </summary>
    public class CBPPolicyVersionNode : CBPOverridableNode
    {

        PolicyVersionVO policyVersion;

        public PolicyVersionVO ValueObject => policyVersion;

        /// <summary>
        /// The label is the version plus ".0", so version 3 shows as "3.0".
        /// </summary>
        public CBPPolicyVersionNode(CSite oPageContext, CBPGenericNode parentNode, PolicyVersionVO policyVersion, string sImageBaseDirectory)
            : base(oPageContext, parentNode, policyVersion.Version + ".0", sImageBaseDirectory)
        {
            this.policyVersion = policyVersion;
            imagePath = sImageBaseDirectory + "BusinessPolicyVersion.gif";
            // Clicking passes the policy and version guids to getPolicyItems. No sElementID is
            // set, so the label span has no id.
            onClickSentence = "getPolicyItems(this, \"" + policyVersion.GuidPolicy + "\", \"" + policyVersion.Guid + "\")";

            //Set override options
            this._inOverride = policyVersion.InOverride;
            this._objectType = EOverridablePolicyObject.PolicyVersion;
            this._guidObject = policyVersion.Guid;
        }
    }
}
