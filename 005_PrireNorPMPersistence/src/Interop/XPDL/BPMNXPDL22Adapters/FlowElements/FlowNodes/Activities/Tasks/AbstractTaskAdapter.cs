/*
 * Acts as the concrete-task adapter for plain BPMN tasks that have no specialised subtype, and
 * carries no XPDL data in either direction: persisting returns null and loading returns an empty
 * Task.
 */
using System;

using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.BusinessEntities.Util;

using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks.Interfaces;
using Task = PrireNor.PM.BusinessEntities.BPMN20.Task;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks
{
    /// <summary>
    /// Adapter between BPMN 2.0 abstract tasks and XPDL 2.2
    /// </summary>
    internal class AbstractTaskAdapter : IConcreteTaskAdapter
    {
        #region Methods

        public object PersistConcreteTaskItem(Task bpmnTask)
        {
            // This is an exact type check, so subclasses such as BusinessRuleTask throw here and
            // only a plain Task gets through.
            if (bpmnTask.GetType() != typeof(Task))
            {
                throw new ArgumentException();
            }

            object xpdlTask = null;

            return xpdlTask;
        }

        public Task LoadConcreteTask(object xpdlTaskItem)
        {
            // Only a null XPDL item is accepted; any object passed in throws ArgumentException.
            if (xpdlTaskItem != null)
            {
                throw new ArgumentException();
            }

            var task = new Task();

            return task;
        }

        #endregion
    }
}
