/*
 * Invokes an interface through the legacy interface manager, building its input model from the
 * work item. The action's reference guid is resolved to an integer interface instance id. The
 * other fields come from the underlying work item when one is available.
 */
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.WFES.Interfaces.DataServices;
using PrireNor.WFES.Interfaces.Model;
using Prirenor.MD.Services.Metadata;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    /// <summary>
    /// Temporal InterfaceEvent until do not migrate all code to work with Interface3.0
    /// </summary>

    class InterfaceOldEvent : IActionEvent
    {
        private readonly IInterfaceManagerLegacy _interfaceManager;
        private readonly IMetadataRelationalFacade _metadataRelationalFacade;

        public InterfaceOldEvent(IInterfaceManagerLegacy interfaceManager, IMetadataRelationalFacade metadataRelational)
        {
            _interfaceManager = interfaceManager;
            _metadataRelationalFacade = metadataRelational;
        }

        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            // Looks up idInterfaceInstance in BAINTERFACEINSTANCE, matching the guid column to the
            // action reference.
            int id = _metadataRelationalFacade.GetIdObject("BAINTERFACEINSTANCE", "idInterfaceInstance", "guidBAInterfaceInstance", eventAction.Reference);

            // If the work item is not a CAPIWorkItem, oldCapi and workItem are null, and each
            // work-item field below falls back to an empty string, false or null.
            var oldCapi = apiWorkItem as CAPIWorkItem;
            var workItem = oldCapi?.workItem ?? null;
            var oldCapiContext = oldCapi?.Context as CAPIScopeContext;

            // TaskName prefers the task's display name and falls back to its name. Scopeable
            // prefers the work item's scope and falls back to the wrapper's scope.
            var iprops = new InterfaceManagerDataModel
            {
                IdInterfaceInstance = id,
                TaskName = workItem == null ? string.Empty : workItem.Task == null ? string.Empty : !string.IsNullOrEmpty(workItem.Task.DisplayName) ? workItem.Task.DisplayName : workItem.Task.Name,
                AppEntityName = workItem != null && workItem.Process != null ? workItem.Process.ProcessDefinition.Category.Application.Name : string.Empty,
                WorkItemId = workItem != null ? workItem.Id.ToString() : string.Empty,
                SupportScopes = workItem != null && workItem.Process != null ? workItem.Process.ProcessDefinition.SupportsScopes : false,
                Caller = InterfaceManagerDataModel.InterfaceCaller.TaskEvent,
                ContextEntity = workItem != null && workItem.Process != null ? workItem.Process.ApplicationEntity : null,
                ContextXPath = oldCapiContext != null ? oldCapiContext.getXPathContext() : string.Empty,
                Scopeable = workItem != null ? workItem.Scope : (oldCapi != null ? oldCapi.Scope : null)
            };

            _interfaceManager.Invoke(iprops);
        }
    }
}
