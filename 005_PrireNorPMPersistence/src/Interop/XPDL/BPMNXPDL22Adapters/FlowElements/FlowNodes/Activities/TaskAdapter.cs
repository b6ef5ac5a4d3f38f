/*
 * Converts BPMN 2.0 tasks to and from XPDL 2.2 task implementations, handing the part that depends
 * on the task type to a concrete adapter chosen by the injected factory. On persist, the BPMN
 * task's type selects the adapter, whose item is wrapped in an XPDL task inside an Implementation
 * and set as the activity item. On load, the same wrapping is unpacked and the factory picks the
 * adapter from the stored item.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Interfaces;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Interfaces;
using Task = PrireNor.PM.BusinessEntities.BPMN20.Task;
using XpdlTask = PrireNor.PM.BusinessEntities.XPDL22.Task;
using XpdlImplementation = PrireNor.PM.BusinessEntities.XPDL.Implementation;
using BpmnImplementation = PrireNor.PM.BusinessEntities.BPMN20.Implementation;
using System.Collections.Generic;
using System;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks.Interfaces;
using PrireNor.PM.BusinessEntities.Util;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities
{
    internal class TaskAdapter : IConcreteActivityAdapter
    {
        private readonly ConcreteTaskAdapterFactory _concreteTaskAdapterFactory;

        public TaskAdapter(ConcreteTaskAdapterFactory concreteTaskAdapterFactory)
        {
            _concreteTaskAdapterFactory = concreteTaskAdapterFactory;
        }

        public void PersistConcreteActivityProperties(Activity bpmnActivity, XpdlPersistedActivity persistedActivity, FlowElementAdapter flowElementAdapter)
        {
            var bpmnTask = bpmnActivity.CastTo<Task>();
            var xpdlTask = new XpdlTask();

            // The adapter is chosen by the BPMN task type, and the item it returns is what the
            // load path later uses to pick the matching adapter.
            var concreteTaskAdapter = _concreteTaskAdapterFactory.GetAdapterFromBpmn(bpmnTask.TaskType);
            xpdlTask.Item = concreteTaskAdapter.PersistConcreteTaskItem(bpmnTask);

            var xpdlImplementation = new XpdlImplementation { Type = xpdlTask };
            persistedActivity.XpdlActivity.ActivityItem = xpdlImplementation;
        }

        public Activity LoadConcreteActivity(XpdlPersistedActivity persistedActivity, XpdlPersistedActivityCollection allElements, FlowElementAdapter flowElementAdapter, Guid diagramId)
        {
            // The as-cast gives null when the activity item is not an Implementation, so such
            // activities reach the null return instead of throwing.
            var xpdlImplementation = persistedActivity.XpdlActivity.ActivityItem as XpdlImplementation;            
            // Test if not null and of a concrete XPDL task
            if (xpdlImplementation != null && xpdlImplementation.Type is XpdlTask)
            {
                var xpdlTask = (XpdlTask)xpdlImplementation.Type;
                var concreteTaskAdapter = _concreteTaskAdapterFactory.GetAdapterFromXpdl(xpdlTask.Item);
                var bpmnTask = concreteTaskAdapter.LoadConcreteTask(xpdlTask.Item);
                return bpmnTask;
            }
            // A null result means this activity does not hold an XPDL task and nothing was loaded.
            return null;
        }

        /// <summary>
        /// Does nothing, so no flow elements are linked for tasks.
        /// </summary>
        public void AssociateElements(List<FlowElement> flowElements)
        {            
        }

        public static string GetBpmnImplementation(String xpdlImplementation)
        {
            // Enum.Parse is case-sensitive here and throws when the text matches no member or is
            // null.
            var bpmnImplementation = (BpmnImplementation)Enum.Parse(typeof(BpmnImplementation), xpdlImplementation);
            return BPMN20ModelUtil.GetImplementationTextFromImplementation(bpmnImplementation);
        }
    }
}
