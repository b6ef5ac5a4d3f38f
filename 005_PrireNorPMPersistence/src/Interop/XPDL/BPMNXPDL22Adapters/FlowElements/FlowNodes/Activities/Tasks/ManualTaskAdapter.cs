/*
 * Maps a BPMN manual task to an empty XPDL TaskManual and back; neither direction copies any
 * property, so only the kind of task survives a round trip.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks.Interfaces;
using Task = PrireNor.PM.BusinessEntities.BPMN20.Task;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks
{
    internal class ManualTaskAdapter : IConcreteTaskAdapter
    {
        #region IConcreteTaskAdapter Members

        public object PersistConcreteTaskItem(Task bpmnTask)
        {
            // The CastTo result is discarded, and a fresh TaskManual is built whatever the task
            // holds.
            UtilCommon.CastTo<ManualTask>(bpmnTask);
            TaskManual manual = new TaskManual();            
            return manual;
        }

        public Task LoadConcreteTask(object xpdlTaskItem)
        {
            UtilCommon.CastTo<TaskManual>(xpdlTaskItem);            
            return new ManualTask();
        }
        #endregion        
    }
}
