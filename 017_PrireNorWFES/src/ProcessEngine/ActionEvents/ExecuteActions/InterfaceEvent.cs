/*
 * Turns an interface-type event action into an InterfaceManagerDataModel and hands it to the
 * interface manager. The model combines the action's reference GUID with task, application, work
 * item, scope and radication data read from the work item, using empty values when the concrete
 * work item is absent.
 */
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using PrireNor.WFES.Interfaces.DataServices;
using PrireNor.WFES.Interfaces.Model;

namespace PrireNor.WFES.ProcessEngine.ActionEvents.ExecuteActions
{
    internal class InterfaceEvent : IActionEvent
    {
        private readonly IInterfaceManager _interfaceManager;

        public InterfaceEvent(IInterfaceManager interfaceManager)
        {
            _interfaceManager = interfaceManager;
        }

        /// <summary>
        /// Executes the specified eventAction.
        /// </summary>
        /// <param name="eventAction">The eventAction.</param>
        /// <param name="apiWorkItem">The Workitem.</param>
        public void Execute(EventAction eventAction, ICAPIWorkItem apiWorkItem)
        {
            // The as cast gives null for any other ICAPIWorkItem implementation, and the task
            // name, application name and work item id below then fall back to empty strings, with
            // SupportScopes false.
            var workItem = apiWorkItem as CAPIWorkItem;
            #region Get RadicationNumber

            // Stays empty when the case or its radication number is null.
            var numRadicationNumber = string.Empty;
            if (apiWorkItem.Case != null && apiWorkItem.Case.RadicationNumber != null)

            { numRadicationNumber = apiWorkItem.Case.RadicationNumber; }

            #endregion
            // Prefers the task's DisplayName and uses Name when it is null or empty; for example
            // DisplayName "" and Name "Review" give "Review".
            var taskName = workItem == null ? string.Empty : workItem.Task == null ? string.Empty :
            !string.IsNullOrEmpty(workItem.Task.DisplayName) ? workItem.Task.DisplayName : workItem.Task.Name;
            var interfaceInstance = new InterfaceManagerDataModel
            {
                GuidInterfaceInstance = eventAction.Reference.ToString(),
                IdInterfaceInstance = -1, // To search it
                TaskName = taskName,
                AppEntityName = workItem != null && workItem.process != null ? workItem.process.ProcessDefinition.Category.Application.Name : string.Empty,
                WorkItemId = workItem != null ? workItem.Id.ToString() : string.Empty,
                SupportScopes = workItem != null && workItem.process != null && workItem.process.ProcessDefinition.SupportsScopes,
                Caller = InterfaceManagerDataModel.InterfaceCaller.TaskEvent,
                Scopeable = apiWorkItem.Scope,
                ContextXPath = "",
                RadicationNumber = numRadicationNumber
            };

          
            _interfaceManager.Invoke(interfaceInstance);
        }
    }
}
