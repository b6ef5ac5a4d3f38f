/*
 * Exposes IBusinessEnvironmentService through GlobalLazyComponentForLegacyCode and adds no members
 * of its own.
 */
using Prirenor.Injection.ServiceLocator;

namespace PrireNor.Defs.BAEnvironment
{
    public class BusinessEnvironmentServiceServiceLocator : GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>
    {
    }
}
