/*
 * Gives callers the registered ITriggerService through the GlobalLazyComponentForLegacyCode base
 * and adds no members.
 */
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.EntityManager.Services.Triggers
{
    public class TriggerServiceServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<ITriggerService>
    {
    }
}
