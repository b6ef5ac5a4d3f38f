/*
 * Converts the implementation setting of a service task between the BPMN 2.0 model and the XPDL
 * 2.2 TaskService element. Saving casts the BPMN task and maps its implementation string to the
 * XPDL enum. Loading passes the enum's member name back through TaskAdapter to get a BPMN
 * implementation.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks.Interfaces;
using TaskServiceImplementation = PrireNor.PM.BusinessEntities.XPDL.TaskServiceImplementation;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks
{
    internal class ServiceTaskAdapter : IConcreteTaskAdapter
    {
        #region IConcreteTaskAdapter Members

        public object PersistConcreteTaskItem(PrireNor.PM.BusinessEntities.BPMN20.Task bpmnTask)
        {
            //Cast to handle the polimorphysm from Bpmn2.0
            ServiceTask serviceTask = bpmnTask.CastTo<ServiceTask>();
            
            //Persist the task to update it
            TaskService taskService = new TaskService()
            {
                Implementation = XpdlTaskServiceImplementation(serviceTask.Implementation)
            };

            return taskService;
        }

        /// <summary>
        /// Matching is exact and case-sensitive: "##unspecified", "##WebService" and "##Other" map
        /// to their members, and any other text, such as "##webservice", falls to Unspecified. A
        /// null text throws NullReferenceException, because CompareTo is called on it.
        /// </summary>
        public static TaskServiceImplementation XpdlTaskServiceImplementation(string text)
        {
            if (text.CompareTo("##unspecified") == 0)
            {
                return TaskServiceImplementation.Unspecified;
            }
            else if (text.CompareTo("##WebService") == 0)
            {
                return TaskServiceImplementation.WebService;
            }
            else if (text.CompareTo("##Other") == 0)
            {
                return TaskServiceImplementation.Other;
            }
            else
            {
                return TaskServiceImplementation.Unspecified;
            }
        }

        public PrireNor.PM.BusinessEntities.BPMN20.Task LoadConcreteTask(object xpdlTaskItem)
        {
            TaskService taskService = xpdlTaskItem.CastTo<TaskService>();

            // TaskAdapter.GetBpmnImplementation receives the enum's member name, such as
            // "WebService", not the "##" form. Only Implementation is set on the new task.
            var serviceTask = new ServiceTask()
            {
                Implementation = TaskAdapter.GetBpmnImplementation(
                    taskService.Implementation.ToString()),
            };

            return serviceTask;
        }

        #endregion IConcreteTaskAdapter Members
    }
}
