/*
 * Binds IFunctionManager to the GlobalLazyComponentForLegacyCode base and adds no members.
 */
using Prirenor.Injection.ServiceLocator;

namespace Prirenor.Interfaces.Rules
{
    public class FunctionManagerServiceLocator : GlobalLazyComponentForLegacyCode<IFunctionManager>
    {}
}
