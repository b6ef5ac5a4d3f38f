/*
 * Runs a SAP connector instance for the work item by filling a connector data model and handing it
 * to the connector manager.
 */
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.WFES.Connectors.DataServices;
using PrireNor.WFES.Connectors.Model;
using PrireNor.WFES.Interfaces.Model;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    class SAPEvent : IActionEvent
    {
        private readonly ISapConnectorManager _sapConnector;
        public SAPEvent(ISapConnectorManager sapConnector)
        {
            _sapConnector = sapConnector;
        }

        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            // The entity id comes from getIdEnt rather than the guid the other connector events
            // pass, and the caller is marked as a task event.
            var dataModel = new ConnectorDataModel
            {
                GuidConnectorInstance = eventAction.Reference,
                Caller = InterfaceManagerDataModel.InterfaceCaller.TaskEvent,
                Scopeable = apiWorkItem.Scope,
                ApplicationEntityId = apiWorkItem.Scope.getBaseEntity(true).getIdEnt(),
                RadicationNumber = apiWorkItem.Case.RadicationNumber
            };

            _sapConnector.Execute(dataModel);
        }
    }
}
