using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
    /// <summary>
    /// Maps user tasks field by field in both directions. The two methods copy the same fields, so
    /// a field added to one should be added to the other.
    /// </summary>
    internal class UserTaskMapper : IConcreteTaskMapper, IConcreteTaskMapperToBpmn12, IConcreteTaskMapperToBpmn20
    {
        #region Methods
        /// <summary>
        /// Returns a BPMN 2.0 User Task, based on a BPMN 1.2 User Task
        /// </summary>
        /// <param name="bpmn12Task"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException" />
        public BusinessEntities.BPMN20.Task ToBpmn20(BusinessEntities.BPMN.Task bpmn12Task)
        {
            //If the parameter is null
            if (bpmn12Task == null)
            {
                throw new System.ArgumentNullException("bpmn12Task");
            }

            //we obtain the task to be mapped
            BusinessEntities.BPMN.UserTask bpmn12UserTask =
                Commons.UtilCommon.CastTo<BusinessEntities.BPMN.UserTask>(bpmn12Task);

            //we create the new task to persist the information
            UserTask bpmn20UserTask = new UserTask();

            //now we set the information in the task into the output item.
            bpmn20UserTask.BACost = bpmn12UserTask.BACost;
            // These values are assigned directly, so both models must use the same types for these
            // fields.
            bpmn20UserTask.BADuration = bpmn12UserTask.BADuration;
            bpmn20UserTask.BAHelpText = bpmn12UserTask.BAHelpText;
            bpmn20UserTask.BAIsSingleton = bpmn12UserTask.BAIsSingleton;
            // The older model's BAName maps to the newer model's Name; the other direction
            // reverses it.
            bpmn20UserTask.Name = bpmn12UserTask.BAName;
            bpmn20UserTask.BANotify = bpmn12UserTask.BANotify;
            bpmn20UserTask.BAPriority = bpmn12UserTask.BAPriority;
            bpmn20UserTask.BAReassign = bpmn12UserTask.BAReassign;
            bpmn20UserTask.BATimerEventDuration = bpmn12UserTask.BATimerEventDuration;
            bpmn20UserTask.BAUrlHelp = bpmn12UserTask.BAUrlHelp;
            // The implementation enum is translated by a shared helper instead of being copied,
            // because the two models define separate types.
            bpmn20UserTask.Implementation = TaskMapper.GetBpmn20Implementation(bpmn12UserTask.Implementation);

            //the task is complete
            return bpmn20UserTask;
        }

        /// <summary>
        /// Returns a BPMN 1.2 User Task, based on a BPMN 2.0 User Task
        /// </summary>
        /// <param name="bpmn20Task"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException" />
        /// <exception cref="System.ArgumentException" />
        public BusinessEntities.BPMN.Task ToBpmn12(BusinessEntities.BPMN20.Task bpmn20Task)
        {
            //If the parameter is null
            if (bpmn20Task == null)
            {
                // Only null is rejected. A non-UserTask input fails inside CastTo instead.
                throw new System.ArgumentNullException("bpmn20Task");
            }

            //we obtain the task to be mapped
            UserTask bpmn20UserTask =
                Commons.UtilCommon.CastTo<UserTask>(bpmn20Task);

            //we create the new task to persist the information
            BusinessEntities.BPMN.UserTask bpmn12UserTask =
                new BusinessEntities.BPMN.UserTask();

            //now we set the information in the task into the output item.
            bpmn12UserTask.BACost = bpmn20UserTask.BACost;
            // These values are assigned directly, so both models must use the same types for these
            // fields.
            bpmn12UserTask.BADuration = bpmn20UserTask.BADuration;
            bpmn12UserTask.BAHelpText = bpmn20UserTask.BAHelpText;
            bpmn12UserTask.BAIsSingleton = bpmn20UserTask.BAIsSingleton;
            // Name goes back to BAName, mirroring the other direction.
            bpmn12UserTask.BAName = bpmn20UserTask.Name;
            bpmn12UserTask.BANotify = bpmn20UserTask.BANotify;
            bpmn12UserTask.BAPriority = bpmn20UserTask.BAPriority;
            bpmn12UserTask.BAReassign = bpmn20UserTask.BAReassign;
            bpmn12UserTask.BATimerEventDuration = bpmn20UserTask.BATimerEventDuration;
            bpmn12UserTask.BAUrlHelp = bpmn20UserTask.BAUrlHelp;
            // The implementation enum goes back through the matching shared helper.
            bpmn12UserTask.Implementation = TaskMapper.GetBpmn12Implementation(bpmn20UserTask.Implementation);

            //the task is complete
            return bpmn12UserTask;
        }
        #endregion /Methods
    }
}
