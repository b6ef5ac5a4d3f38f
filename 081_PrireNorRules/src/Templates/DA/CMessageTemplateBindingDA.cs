/*
 * Looks up the base entity id for a workflow by delegating to the policy manager from the service
 * locator, the same lookup CLetterBindingDA performs.
 */
using PrireNor.Defs.Templates;
using Prirenor.DA.Defs;
using Prirenor.DA.AppTablesSchema;
using PrireNor.Commons;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Rules.Templates.DA
{
    public class CMessageTemplateBindingDA
    {
        public static int GetIdBaseEntityForWorkflow(int idWorkflow)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Rules.BusinessPolicies.IWebAppPolicyManager>.Service.PolicyManager.GetIdBaseEntityForWorkflow(idWorkflow);
        }
    }
}
