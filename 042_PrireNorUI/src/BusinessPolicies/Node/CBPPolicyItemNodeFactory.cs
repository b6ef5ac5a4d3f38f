using Prirenor.BusinessEntities.Rules.Policies;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.BusinessPolicies.Node
{
	/// <summary>
	/// Maps a policy item value object to the matching tree node type.
	/// </summary>
	public class CBPPolicyItemNodeFactory
	{
        /// <summary>
        /// 	Creates a new policy item Node according to the type found at policyitem ValueObject.
        /// </summary>
        /// <param name="oPageContext"></param>
        /// <param name="parentNode"></param>
        /// <param name="policyitem"></param>
        /// <param name="sBaseImageDirectory"></param>
        /// <param name="levelNode"></param>
        /// <returns>the new node</returns>
        public static CBPGenericNode createNode(CSite oPageContext, CBPGenericNode parentNode, PolicyItemVO policyitem, string sBaseImageDirectory, int levelNode = 0)
        {
            // Set Display name accordin current language
			policyitem.DisplayName = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Defs.AppDomains.Interfaces.IResourceCatalog>.Service.GetStringMetadata(policyitem.Guid, "DisplayName", policyitem.DisplayName);

	        // The order of these checks matters if one value object type derives from another,
	        // because the first match wins.
	        if (policyitem is PolicyRuleVO)
                return new CBPPolicyRuleNode(oPageContext, parentNode, (PolicyRuleVO)policyitem, sBaseImageDirectory);
            else if (policyitem is DecisionTableVO)
                return new CBPDecisionTableNode(oPageContext, parentNode, (DecisionTableVO)policyitem, sBaseImageDirectory);
            else if (policyitem is PolicyRuleTableVO)
                return new CBPPolicyRuleTableNode(oPageContext, parentNode, (PolicyRuleTableVO)policyitem, sBaseImageDirectory);
            else if (policyitem is PreconditionVO)
                return new CBPPreconditionNode(oPageContext, parentNode, (PreconditionVO)policyitem, sBaseImageDirectory, levelNode);

            // Unknown item types give null, so callers must check the result before adding it.
            return null;
        }
	}
}
