using Prirenor.Injection.Factories;
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions;

namespace PrireNor.WFES.ProcessEngine.ActionEvents
{
    /// <summary>
    /// Resolves the IActionEvent that runs an action type.
    /// </summary>
    public interface IActionEventsFactory : IFactory<ActionType, IActionEvent>
    {
    }
}
