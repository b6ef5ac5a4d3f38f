/*
 * Closes the generic GlobalLazyComponentForLegacyCode base over IOperationFacade, adding no
 * members.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Interfaces.Operations
{
    public class OperationFacadeServiceLocator : GlobalLazyComponentForLegacyCode<IOperationFacade>
    {
    }
}
