/*
 * Starts the RPA bot the action references, passing the work item's scope, the guid of its base
 * entity and the work item id. The factory binds Finalize actions to this class.
 */
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.Web.Interfaces.Rpa;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    class RpaEvent : IActionEvent
    {
        private readonly IRpaFacade _rpaFacade;

        public RpaEvent(IRpaFacade rpaFacade)
        {
            this._rpaFacade = rpaFacade;
        }

        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            _rpaFacade.ExecuteRpaBot(apiWorkItem.Scope, eventAction.Reference, apiWorkItem.Scope.getBaseEntity(true).getGuidEnt(), apiWorkItem.Id);
        }
    }
}
