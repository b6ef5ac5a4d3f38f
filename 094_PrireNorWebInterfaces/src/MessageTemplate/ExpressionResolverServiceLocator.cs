/*
 * Closes the generic GlobalLazyComponentForLegacyCode base over IExpressionResolver, adding no
 * members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.MessageTemplate
{
    public class ExpressionResolverServiceLocator : GlobalLazyComponentForLegacyCode<IExpressionResolver>
    {
    }
}
