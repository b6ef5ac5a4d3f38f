using PrireNor.PM.BusinessEntities.BPMN;
using PrireNor.PM.BusinessEntities.BPMN20;

namespace PrireNor.PM.Persistence.Providers.Bpmn20Bpmn12Mapping.FlowElements.FlowNodes.Activities.Tasks
{
    /// <summary>
    /// Maps in one direction only: an older-model reference task becomes a plain newer-model Task.
    /// </summary>
    internal class ReferenceTaskMapper : IConcreteTaskMapperToBpmn20
    {
        #region Methods
        /// <summary>
        /// Returns a BPMN 2.0 Task, based on a BPMN 1.2 reference task
        /// </summary>
        /// <param name="bpmn12Task"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException" />
        public BusinessEntities.BPMN20.Task ToBpmn20(BusinessEntities.BPMN.Task bpmn12Task)
        {
            //If the parameter is null
            if (bpmn12Task == null)
            {
                // Only null is rejected; a task of another kind fails inside CastTo.
                throw new System.ArgumentNullException("bpmn12Task");
            }

            //we obtain the task to be mapped
            BusinessEntities.BPMN.ReferenceTask bpmn12ReferenceTask =
                Commons.UtilCommon.CastTo<BusinessEntities.BPMN.ReferenceTask>(bpmn12Task);

            //we create the new task to persist the information
            BusinessEntities.BPMN20.Task bpmn20SubProcess = new BusinessEntities.BPMN20.Task();

            //the task is complete
            return bpmn20SubProcess;
        }

        #endregion /Methods
    }
}
