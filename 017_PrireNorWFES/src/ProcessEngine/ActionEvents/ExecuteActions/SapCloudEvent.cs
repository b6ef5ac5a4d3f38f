/*
 * Runs the SAP Cloud integration the action references, with the work item's scope, the guid of
 * its base entity and the work item id.
 */
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.Web.Interfaces.SapCloud;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    class SapCloudEvent : IActionEvent
    {
        private readonly ISapCloudFacade _sapCloudFacade;

        public SapCloudEvent(ISapCloudFacade sapCloudFacade)
        {
            this._sapCloudFacade = sapCloudFacade;
        }

        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            _sapCloudFacade.ExecuteSapCloud(apiWorkItem.Scope, eventAction.Reference, apiWorkItem.Scope.getBaseEntity(true).getGuidEnt(), apiWorkItem.Id);
        }
    }
}
