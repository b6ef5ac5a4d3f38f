using Prirenor.Injection;

namespace Prirenor.EntityManager.Services.Triggers
{
    /// <summary>
    /// Gives legacy code lazy access to the registered ITriggerService.
    /// </summary>
    public class TriggerServiceServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<ITriggerService>
    {
    }
}
