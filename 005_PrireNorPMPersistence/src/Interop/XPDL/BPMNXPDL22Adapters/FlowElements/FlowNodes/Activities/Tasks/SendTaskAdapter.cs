/*
 * Maps a BPMN send task to an XPDL TaskSend and back, carrying only the implementation value. On
 * persist, the BPMN implementation string becomes a TaskSendImplementation enum value; on load,
 * the enum's name is passed to TaskAdapter.GetBpmnImplementation to get the BPMN string.
 */
using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.Util;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks.Interfaces;
using TaskSendImplementation = PrireNor.PM.BusinessEntities.XPDL.TaskSendImplementation;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks
{
    internal class SendTaskAdapter : IConcreteTaskAdapter
    {
        public object PersistConcreteTaskItem(PrireNor.PM.BusinessEntities.BPMN20.Task bpmnTask)
        {
            var bpmnSendTask = UtilCommon.CastTo<SendTask>(bpmnTask);

            var xpdlSendTask = new TaskSend
            {
                Implementation = XpdlTaskSendImplementation(bpmnSendTask.Implementation)
            };

            return xpdlSendTask;
        }

        /// <summary>
        /// Xpdls the task send implementation.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static TaskSendImplementation XpdlTaskSendImplementation(string text)
        {
            // The comparisons are exact and case-sensitive, and a null text throws
            // NullReferenceException; for example, "##WebService" gives WebService, while
            // "##webservice" falls through to Unspecified.
            if (text.CompareTo("##unspecified") == 0)
            {
                return TaskSendImplementation.Unspecified;
            }
            else if (text.CompareTo("##WebService") == 0)
            {
                return TaskSendImplementation.WebService;
            }
            else if (text.CompareTo("##Other") == 0)
            {
                return TaskSendImplementation.Other;
            }
            // Any other string, including an empty one, maps to Unspecified.
            return TaskSendImplementation.Unspecified;
        }

        /// <summary>
        /// Loads the concrete task.
        /// </summary>
        /// <param name="xpdlTaskItem">The XPDL task item.</param>
        /// <returns></returns>
        public PrireNor.PM.BusinessEntities.BPMN20.Task LoadConcreteTask(object xpdlTaskItem)
        {
            var xpdlSendTask = UtilCommon.CastTo<TaskSend>(xpdlTaskItem);

            // The enum's member name, such as "WebService", is what GetBpmnImplementation
            // receives.
            return new SendTask()
                {
                    Implementation =
                        TaskAdapter.GetBpmnImplementation(xpdlSendTask.Implementation.ToString()),
                };
        }
    }
}
