/*
 * Runs the connector action named by the action's reference, for both ConnectorsLib and
 * AdaptiveConnectors actions. It passes the work item's scope, the guid of its base entity, the
 * case radication number, the working credential's UI culture and the work item id.
 */
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.Web.Interfaces.Connectors;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    class ConnectorsActionsEvent : IActionEvent
    {
        private readonly IConnectorsActionsFacade _connectorsFacade;

        public ConnectorsActionsEvent(IConnectorsActionsFacade connectorsFacade)
        {
            _connectorsFacade = connectorsFacade;
        }

        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            // An empty string fills the third argument.
            _connectorsFacade.ExecuteConnectorAction
            (
                apiWorkItem.Scope,
                eventAction.Reference,
                string.Empty,
                apiWorkItem.Scope.getBaseEntity(true).getGuidEnt(),
                apiWorkItem.Case.RadicationNumber,
                apiWorkItem.WorkingCredential.CurrentUiCulture,
                apiWorkItem.Id
            );

        }
    }
}
