using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace Prirenor.EntityManager.Services.Triggers
{
    /// <summary>
    /// Exposes the ServiceLocator for the TriggerManager
    /// </summary>
    public class TriggerManagerServiceLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<ITriggerManager>
    {
    }
}
