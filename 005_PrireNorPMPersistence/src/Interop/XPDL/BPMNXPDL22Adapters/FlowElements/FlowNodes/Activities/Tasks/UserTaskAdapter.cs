/*
 * Converts the implementation setting of a user task between the BPMN 2.0 model and the XPDL 2.2
 * TaskUser element. Saving maps the BPMN implementation string to the XPDL enum, and loading hands
 * the enum's member name to TaskAdapter.GetBpmnImplementation.
 */
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks.Interfaces;
using TaskUserImplementation = PrireNor.PM.BusinessEntities.XPDL.TaskUserImplementation;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks
{
    internal class UserTaskAdapter : IConcreteTaskAdapter
    {
        #region IConcreteTaskAdapter Members

        public object PersistConcreteTaskItem(PrireNor.PM.BusinessEntities.BPMN20.Task bpmnTask)
        {
            //Cast to handle the polimorphysm from Bpmn2.0
            UserTask userTask = bpmnTask.CastTo<UserTask>();
            
            //Persist the task to update it
            TaskUser taskUser = new TaskUser()
            { 
                Implementation = XpdlTaskUserImplementation(userTask.Implementation)
            };

            return taskUser;
        }

        /// <summary>
        /// Only the exact, case-sensitive strings "##unspecified", "##WebService" and "##Other" are
        /// recognised, and unknown text gives Unspecified. A null text throws
        /// NullReferenceException from CompareTo.
        /// </summary>
        public static TaskUserImplementation XpdlTaskUserImplementation(string text)
        {
            if (text.CompareTo("##unspecified") == 0)
            {
                return TaskUserImplementation.Unspecified;
            }
            else if (text.CompareTo("##WebService") == 0)
            {
                return TaskUserImplementation.WebService;
            }
            else if (text.CompareTo("##Other") == 0)
            {
                return TaskUserImplementation.Other;
            }
            else
            {
                return TaskUserImplementation.Unspecified;
            }
        }

        public PrireNor.PM.BusinessEntities.BPMN20.Task LoadConcreteTask(object xpdlTaskItem)
        {
            TaskUser taskUser = xpdlTaskItem.CastTo<TaskUser>();

            // The member name, such as "Other", is passed on, not the "##" form. The new UserTask
            // gets only Implementation from the XPDL item here.
            var userTask = new UserTask()
            {
                Implementation = TaskAdapter.GetBpmnImplementation(
                    taskUser.Implementation.ToString()),
            };

            return userTask;
        }

        #endregion IConcreteTaskAdapter Members
    }
}
