using Prirenor.Injection;

namespace Prirenor.EntityManager.Services.Triggers
{
    /// <summary>
    /// Exposes the ServiceLocator for the TriggerManager
    /// </summary>
    public class TriggerManagerServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<ITriggerManager>
    {
    }
}
