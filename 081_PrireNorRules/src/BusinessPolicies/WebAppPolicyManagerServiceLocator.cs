/*
 * Exposes IWebAppPolicyManager through the lazy global component base class and declares no
 * members of its own.
 */
namespace PrireNor.Rules.BusinessPolicies
{
    public class WebAppPolicyManagerServiceLocator : Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>
    {
    }
}
