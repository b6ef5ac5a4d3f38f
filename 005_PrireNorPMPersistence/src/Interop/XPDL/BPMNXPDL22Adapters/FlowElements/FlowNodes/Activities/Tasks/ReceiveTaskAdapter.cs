/*
 * Maps a BPMN receive task to an XPDL TaskReceive, carrying the implementation kind and the
 * Instantiate flag. Persist turns the BPMN implementation string into an enum value through
 * XpdlTaskReceiveImplementation. Load turns that enum back into text and passes it to
 * TaskAdapter.GetBpmnImplementation.
 */
using System;

using PrireNor.Commons;
using PrireNor.PM.BusinessEntities.BPMN20;
using PrireNor.PM.BusinessEntities.XPDL22;
using PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks.Interfaces;
using TaskReceiveImplementation = PrireNor.PM.BusinessEntities.XPDL.TaskReceiveImplementation;
using Task = PrireNor.PM.BusinessEntities.BPMN20.Task;

namespace PrireNor.PM.Persistence.Interop.XPDL.BPMNXPDL22Adapters.FlowElements.FlowNodes.Activities.Tasks
{
    internal class ReceiveTaskAdapter : IConcreteTaskAdapter
    {
        #region IConcreteTaskAdapter Members

        public object PersistConcreteTaskItem(Task bpmnTask)
        {
            ReceiveTask rt = UtilCommon.CastTo<ReceiveTask>(bpmnTask);
            PrireNor.PM.BusinessEntities.XPDL22.TaskReceive tr = new PrireNor.PM.BusinessEntities.XPDL22.TaskReceive();
            tr.Implementation  = XpdlTaskReceiveImplementation(rt.Implementation);            
            tr.Instantiate = rt.Instantiate;            
            return tr;
        }

        /// <summary>
        /// Matches with string.CompareTo, which is case-sensitive, so "##WebService" gives
        /// WEB_SERVICE while "##webservice" or any other text gives NOT_SPECIFIED; text must be
        /// non-null because CompareTo is called on it.
        /// </summary>
        public static TaskReceiveImplementation XpdlTaskReceiveImplementation(string text)
        {
            if (text.CompareTo("##unspecified") == 0)
            {
                return TaskReceiveImplementation.NOT_SPECIFIED;
            }
            else if (text.CompareTo("##WebService") == 0)
            {
                return TaskReceiveImplementation.WEB_SERVICE;
            }
            else if (text.CompareTo("##Other") == 0)
            {
                return TaskReceiveImplementation.OTHER;
            }

            return TaskReceiveImplementation.NOT_SPECIFIED;
        }

        public Task LoadConcreteTask(object xpdlTaskItem)
        {
            TaskReceive tr = UtilCommon.CastTo<TaskReceive>(xpdlTaskItem);
           
            return new ReceiveTask()
            {
                Implementation = TaskAdapter.GetBpmnImplementation(tr.Implementation.ToString()),
                Instantiate = tr.Instantiate
            };
        }

        #endregion        
    }
}
